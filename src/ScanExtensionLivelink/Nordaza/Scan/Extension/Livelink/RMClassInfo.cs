/*
 * Plain data holder for one node: its ID, name, file number, child flag, type and selectable flag.
 * The three-argument constructor sets only ID, name and Selectable, and leaves the rest at their
 * defaults.
 */
using System;

namespace Nordaza.Scan.Extension.Livelink
{
    public class RMClassInfo
    {
        public long NodeID { get; set; }
        public string Name { get; set; }
        public string FileNumber { get; set; }
        public bool HasChildren { get; set; }
        public string Type { get; set; }
        public Boolean Selectable { get; set; }

        public RMClassInfo() { }

        public RMClassInfo(long NodeID, string Name, Boolean Selectable)
        {
            this.NodeID = NodeID;
            this.Name = Name;
            this.Selectable = Selectable;
        }
    }
}
