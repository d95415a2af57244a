/*
 * Represents a node in the tree that FillCheckResult builds from a check table. Each node names
 * one path segment and a row index, may hold newline-joined messages, and links to its Parent and
 * its Subfields.
 */
using System.Collections.Generic;

namespace Lorvidex.Data
{
    public class CheckResult
    {
        public CheckResult()
        {
            Subfields = new List<CheckResult>();
            Path = "";
        }

        public string Field { get; set; }
        public string Path { get; set; }
        public int Index { get; set; }
        public string Message { get; set; }
        public List<CheckResult> Subfields { get; set; }
        public CheckResult Parent { get; set; }

        /// <summary>
        /// Matches on name alone, whatever the index.
        /// </summary>
        public bool ContainsSubField(string fname)
        {
            bool result = false;
            foreach (var subfield in Subfields)
            {
                if (subfield.Field == fname)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first subfield matching both name and Index, or null. ContainsSubField can
        /// therefore be true for a name where this returns null.
        /// </summary>
        public CheckResult GetSubField(string subfield, int row)
        {
            CheckResult result = null;
            foreach (var item in Subfields)
            {
                if (item.Field == subfield && item.Index == row)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }
    }
}
