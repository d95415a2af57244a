using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// A practice of the user's own extraction project: one per index field of its "Unknown"
    /// document class, named with the user method prefix; TableType for a table field.
    /// </summary>
    [Serializable]
    public class UserPractice : Practice
    {
        public bool TableType { get; set; }

        public UserPractice() : base()
        {
        }

        public UserPractice(string name, string id) : base(name, id)
        {
        }
    }
}
