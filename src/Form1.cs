using System.Windows.Forms;
using Asgard3.Core.BattleNetClient;

namespace ExamplePlugin
{
    public partial class Form1 : Form
    {
        public Form1() //constructor for the test form
        {
            // Builds the form defined in Form1.Designer.cs.
            InitializeComponent(); //build the controls
        }
    }
}
