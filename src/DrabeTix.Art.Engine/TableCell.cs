/*
 * Holds one repository field together with the table, row index and cell name it belongs to, and
 * supplies a comparer that sorts such cells by table, then row, then cell.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Art.Repository;


namespace DrabeTix.Art.Engine
{
    class TableCell
    {
        private string tableName;
        private string cellName;
        private int rowIndex;
        private FieldV3_2 field;


        public TableCell(string _tableName, int _rowIndex, string _cellName, FieldV3_2 _field)
        {
            tableName = _tableName;
            cellName = _cellName;
            rowIndex = _rowIndex;
            field = _field;
        }

        public string CellName
        {
            get { return cellName; }
        }

        public FieldV3_2 Field
        {
            get { return field; }
        }

        public int RowIndex
        {
            get { return rowIndex; }
        }

        public string TableName
        {
            get { return tableName; }
        }

    }


    class TableCellComparer: IComparer<TableCell>
    {

        #region IComparer<TableCell> Members

        public int Compare(TableCell a, TableCell b)
        {
            int result;
            // String CompareTo uses culture-sensitive ordering, while row indices compare
            // numerically, so row 2 sorts before row 10.
            result = a.TableName.CompareTo(b.TableName);
            if (result == 0)
            {
                result = a.RowIndex.CompareTo(b.RowIndex);
                if (result == 0)
                {
                    // Equal table, row and cell names give 0, so the relative order of such cells
                    // after sorting is not fixed by this comparer.
                    result = a.CellName.CompareTo(b.CellName);
                }
            }

            return (result);
        }

       
        #endregion
    }
}
