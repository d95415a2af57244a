/*
 * Supplies two sort orders: RowComparer2 orders DataGridView rows, and WTComparer orders
 * ExtendedNotation items.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class RowComparer2 : IComparer
    {        
        /// <summary>
        /// Rows whose second cell is "ExclusionPhrases" sort last. Otherwise rows with a true first
        /// cell come before false ones, and ties fall back to String.Compare on the second cell.
        /// Both first cells must hold bools, or the casts throw.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            int i;
            DataGridViewRow row1 = (DataGridViewRow)x;
            DataGridViewRow rom2 = (DataGridViewRow)y;

            if (row1.Cells[1].Value.ToString() == "ExclusionPhrases")
            {
                i = 1;
            }
            else if (rom2.Cells[1].Value.ToString() == "ExclusionPhrases")
            {
                i = -1;
            }
            else if ((bool)row1.Cells[0].Value && !((bool)rom2.Cells[0].Value))
            {
                i = -1;
            }
            else if (!((bool)row1.Cells[0].Value) && ((bool)rom2.Cells[0].Value))
            {
                i = 1;
            }
            else
            {
                i = String.Compare(row1.Cells[1].Value.ToString(), rom2.Cells[1].Value.ToString());
            }
            return i;
        }


    }

    public class WTComparer : IComparer<ExtendedNotation>
    {
        public int Compare(ExtendedNotation x, ExtendedNotation y)
        {
            // Longer notations come first because y is compared to x; equal lengths then order by
            // text and then by ISO. For example, "abc" sorts before "ab", which sorts before "ac".
            int i = y.Notation.Length.CompareTo(x.Notation.Length);
            if (i == 0)
            {
                i = x.Notation.CompareTo(y.Notation);
                if (i == 0)
                {
                    i = x.ISO.CompareTo(y.ISO);
                }
            }
            return i;
        }
    }
}
