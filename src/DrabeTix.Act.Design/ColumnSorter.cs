/*
 * Compares two ListView rows by the text of one column: as integers when both cells pass
 * Int32.TryParse, otherwise with String.Compare. The order is reversed when the direction is
 * descending.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace DrabeTix.Act.Design
{
    public class ColumnSorter : IComparer
    {
        private int currentColumn = 0;
        private SortOrder sortOrder = SortOrder.None;

        public SortOrder SortOrder
        {
            get { return this.sortOrder; }
        }

        public int CurrentColumn
        {
            get { return currentColumn; }
            // Choosing the current column again flips between ascending and descending; None
            // counts as not ascending, so the first repeat gives ascending. A different column
            // restarts in ascending order.
            set {
                if (this.currentColumn == value)
                {
                    if(this.sortOrder == SortOrder.Ascending)
                        this.sortOrder = SortOrder.Descending;
                    else
                        this.sortOrder = SortOrder.Ascending;
                }
                else
                {
                    this.currentColumn = value;
                    this.sortOrder = SortOrder.Ascending;
                }               
            }                                        
        }

        public int Compare(Object x, Object y)
        {
            int result;

            ListViewItem item1 = (ListViewItem)x;
            ListViewItem item2 = (ListViewItem)y;
                                                                            
            int i1 = 0;
            int i2 = 0;

            // Mixed cells such as "12" and "True" fall back to string comparison. The integer
            // result is inverted here and inverted again on return, so ascending order puts 9
            // before 10.
            if (Int32.TryParse(item1.SubItems[this.currentColumn].Text, out i1) && Int32.TryParse(item2.SubItems[this.currentColumn].Text, out i2))
            {
                if (i1 == i2)
                    result = 0;
                else
                    result = i1 < i2 ? 1 : -1;
            }
            else
            {
                result = -String.Compare(item1.SubItems[this.currentColumn].Text, item2.SubItems[this.currentColumn].Text);
            }

            return this.SortOrder != SortOrder.Descending ? -result : result;


        }
    }
}
