// Stand-in for the bot program's user database: users kept in memory, saved to a plain text file.
using System;
using System.Collections.Generic;
using System.IO;

namespace Asgard3.Core.Database
{
    [Flags]
    public enum DbFlags
    {
        A = 1, B = 1 << 1, C = 1 << 2, D = 1 << 3, E = 1 << 4, F = 1 << 5, G = 1 << 6, H = 1 << 7, I = 1 << 8,
        J = 1 << 9, K = 1 << 10, L = 1 << 11, M = 1 << 12, N = 1 << 13, O = 1 << 14, P = 1 << 15, Q = 1 << 16,
        R = 1 << 17, S = 1 << 18, T = 1 << 19, U = 1 << 20, V = 1 << 21, W = 1 << 22, X = 1 << 23, Y = 1 << 24, Z = 1 << 25
    }

    public class DbUser
    {
        public string Username;
        public string AddedBy;
        public DbFlags Flags;
    }

    public class UserDatabaseList
    {
        public delegate void DelDatabaseHandle(string message);
        public event DelDatabaseHandle HandleDatabaseMessage;

        private readonly Dictionary<string, DbUser> users = new Dictionary<string, DbUser>();
        private readonly string path;

        public UserDatabaseList(string path)
        {
            this.path = path;
        }

        public void AddUser(string username, string addedBy, DbFlags flags)
        {
            users[username] = new DbUser { Username = username, AddedBy = addedBy, Flags = flags };
            Say("Added " + username + ".");
        }

        public DbUser FindUser(string username)
        {
            DbUser user;
            users.TryGetValue(username, out user);
            Say(user == null ? username + " was not found." : "Found " + username + ".");
            return user;
        }

        public void Save()
        {
            using (StreamWriter writer = new StreamWriter(path))
                foreach (DbUser user in users.Values)
                    writer.WriteLine("{0} {1} {2}", user.Username, (int)user.Flags, user.AddedBy);
            Say("Saved " + users.Count + " user(s) to " + path + ".");
        }

        private void Say(string message)
        {
            if (HandleDatabaseMessage != null) HandleDatabaseMessage(message);
        }
    }
}
