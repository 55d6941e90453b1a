using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Asgard3.Core.BattleNetClient;
using Asgard3.Core.Plugin;
using Asgard3.Core.Database;

namespace ExamplePlugin
{
    public class QueueSystem : IQueue//all plugin interfaces of qs must be defined (or declared?), heres an example
    {
        /// <summary>
        /// A Forms timer ticks on the UI thread, so MessageReady is raised there and QueueList is
        /// not touched from other threads here.
        /// </summary>
        private System.Windows.Forms.Timer QueueTimer = new System.Windows.Forms.Timer();//just a timer to trigger the clearing of the packet list

        private List<string> QueueList = new List<string>(); //the current message queue

        private long LastSend = 0; //latest send of a packet
        private long WaitTime = 0; //the amount of time to wait to send the next packet

        /// <summary>
        /// Reading this property has side effects. When it returns true it restarts the clock and
        /// sets the next delay, so read it only when a message will actually be sent.
        /// </summary>
        private bool CanSend //is it safe to send a packet yet?
        {
            get
            {
                // DateTime ticks are 100 ns units. FromTicks turns the gap into milliseconds for
                // the comparison.
                TimeSpan ts = TimeSpan.FromTicks(DateTime.Now.Ticks - LastSend); // find out how much time has passed since the last packet was sent
                // LastSend starts at 0, so the first message goes out at once.
                if (ts.TotalMilliseconds > WaitTime)
                { // can we send a packet yet?
                    LastSend = DateTime.Now.Ticks;
                    WaitTime = 4000;
                    if (QueueList.Count > 0)
                    {
                        // QueueList[0] is the message about to be sent, so the delay after it
                        // depends on its own length. For example, a 61-character line makes the
                        // next send wait 8000 ms, and a 60-character line waits 4000 ms.
                        if (QueueList[0].Length > 60)
                            WaitTime = 8000; // this packet is long, let's allow more time to clear out that packet
                    }
                    return true; // feel safe sending a packet now

                }
                else
                    return false;
            }
        }

        public int QueueCount()
        {
            return QueueList.Count; //returns the current packets in the queue
        }

        public QueueSystem()
        {
            // A 1 ms interval only polls. The real pacing comes from CanSend.
            QueueTimer.Interval = 1; //for the lack in a peek inside the current event queue, set the timer to a lower number to easier trigger off the events
            QueueTimer.Tick += new EventHandler(QueueTimer_Tick);
        }

        private void QueueTimer_Tick(object sender, EventArgs e)
        {
            if (QueueList.Count > 0) //why waste time with an empty list
            {
                if (CanSend) //is it safe to send a packet yet?
                { // can we send a packet yet?
                    // Raise first, then remove. A handler that throws leaves the message at the
                    // head of the queue.
                    MessageReady(QueueList[0]); //send the packet to bnetsocket to parse into raw data, fire the MessageReady event
                    QueueList.RemoveAt(0); //remove the packet from the queue
                }
            }
            else
            {
                // The timer stops only when the queue is empty. Enqueue restarts it.
                QueueTimer.Stop(); //if the list is already empty, why activate the event?
            }
        }

        public void Enqueue(string message) //a packet is ready to be queued, message is a string like this, "/say this is awesome", it is then sent over to bnetsocket to parse into the raw data needed to send it to the server
        {
            // A message identical to one still waiting is dropped silently. The same text can be
            // queued again once it has been sent.
            if (QueueList.Contains(message)) return; //the packets must not be the same?

            if (!QueueTimer.Enabled) QueueTimer.Start(); //if the timer for catching queue events isn't on, turn it on
            QueueList.Add(message); //add the packet to the event queue
            Debug.Print(message);
        }

        public void ClearQueue()
        {
            QueueList.Clear();
        }

        public event QueuedMessageReadyCallback MessageReady;

        #region IQueue Members


        /// <summary>
        /// Raw packets skip the list and the delay entirely and are raised at once.
        /// </summary>
        public void EnqueuePacket(byte[] data) //a already formatted packet is ready to be sent by bnetsocket using the raw data provided
        {
            PacketReady(data); //see above comments
        }

        public event QueuedPacketReadyCallback PacketReady;
        #endregion
    }

}
