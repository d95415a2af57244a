/*
 * Describes one attribute's external key fields, with its name, the name of its set and its row in
 * that set. KeyFields starts as an empty list.
 */
using System.Collections.Generic;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    class AttrExtKeyFields
    {
        public AttrExtKeyFields() {
            KeyFields = new List<string>();
        }

        public string Name { get; set; }
        public string SetName { get; set; }
        public int SetRowIndex { get; set; }

        public List<string> KeyFields { get; set; }
    }
}
