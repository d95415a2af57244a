/*
 * A user action's base record: a name and time fixed at construction, and a description that is
 * empty unless a subclass overrides it.
 */
using System;

namespace Lorvidex.Data.Events
{
    public class UserAction
    {
        private readonly DateTime time;


        public UserAction(string name, DateTime time)
        {
            Name = name;
            this.time = time;
        }

        public string Name { get; }
        public DateTime Time => time;

        public virtual string Description => string.Empty;

        /// <summary>
        /// Null becomes an empty string; any other string is returned as is.
        /// </summary>
        protected static string SafeString(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            return string.Empty;
        }
    }
}
