/*
 * Attribute that holds a display name set by its constructor and exposes it read-only; a null
 * argument is stored unchanged.
 */
using System;

namespace DrabeTix.Cluster
{
    public class DisplayNameAttribute : Attribute
    {
        private string displayName = string.Empty;

        public DisplayNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }
    }
}
