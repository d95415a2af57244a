/*
 * Wraps a table as a list of VoterRow entries built in row order, and records the page and zone
 * bottom of the last row.
 */
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using System.Linq;

namespace DrabeTix.Art.Engine
{
    public class VoterTable
    {
        #region properties
        public Table Field { get; set; }
        public List<VoterRow> Rows { get; set; }
        public int LastPage { get; set; }
        public int TableBottom { get; set; }
        #endregion

        #region constructors
        public VoterTable(Table field)
        {
            Field = field;
            Rows = new List<VoterRow>();
            // Rows must be built first, since LastPage and TableBottom read the last entry.
            InitRows();
            LastPage = -1;
            // Last() throws when there are no rows, so an empty table keeps the -1 defaults.
            if (Rows.Count > 0)
                LastPage = Rows.Last().PageIndex;
            TableBottom = -1;
            if (Rows.Count > 0)
                TableBottom = Rows.Last().Field.Zone.Bottom;
        }
        #endregion  

        #region methods
        public void InitRows()
        {
            // A null table yields no rows, leaving LastPage and TableBottom at -1.
            if (Field!=null)
            {
                // Rows is appended to without being cleared, so each call adds one entry per table
                // row.
                foreach (TableRow tr in Field.Rows)
                {
                    VoterRow vrow = new VoterRow(tr);
                    Rows.Add(vrow);
                }
            }
        }

        #endregion methods
    }
}
