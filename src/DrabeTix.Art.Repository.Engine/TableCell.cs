/*
 * Holds one table cell's repository field together with its table name, row index and column name.
 * Cells sort by those three keys in that order: table names first, then row indexes numerically,
 * then column names. Sorting a list of cells therefore groups them by table and keeps each row's
 * columns together.
 */
using System.Drawing.Imaging;
using System;

using DrabeTix.Data.Xml;

using Document = DrabeTix.Data.Xml.Document;
using Field = DrabeTix.Data.Xml.Field;
using Table = DrabeTix.Data.Xml.Table;
using DrabeTix.Art.Repository.Engine;

namespace DrabeTix.Art.Repository.Engine {
  public class TableCell : IComparable<TableCell> {
    /// <summary>
    /// Defaults to an empty string so CompareTo can run on cells built with the parameterless
    /// constructor.
    /// </summary>
    private string tableName = "";
    private int rowIndex;
    private string columnName = "";
    private FieldV3_2 repoField;

    #region public TableCell()
    public TableCell() {
    }
    #endregion
    #region public TableCell(string tableName, int rowIndex, string columnName, FieldV3_2 repoField)
    public TableCell(string tableName, int rowIndex, string columnName, FieldV3_2 repoField) {
      this.tableName = tableName;
      this.rowIndex = rowIndex;
      this.columnName = columnName;
      this.repoField = repoField;
    }
    #endregion

    #region public string TableName
    public string TableName {
      get { return tableName; }
      set { tableName = value; }
    }
    #endregion
    #region public int RowIndex
    public int RowIndex {
      get { return rowIndex; }
      set { rowIndex = value; }
    }
    #endregion
    #region public string ColumnName
    public string ColumnName {
      get { return columnName; }
      set { columnName = value; }
    }
    #endregion
    #region public FieldV3_2 RepoField
    public FieldV3_2 RepoField {
      get { return repoField; }
      set { repoField = value; }
    }
    #endregion

    #region IComparable<TableCell> Members

    public int CompareTo(TableCell other) {
      // String.CompareTo is culture-sensitive, so table and column order follows the current
      // culture rather than ordinal character order.
      int retVal = this.tableName.CompareTo(other.TableName);
      if (retVal == 0) {
        retVal = this.rowIndex.CompareTo(other.RowIndex);
        if (retVal == 0) {
          retVal = this.columnName.CompareTo(other.ColumnName);
        }
      }
      return retVal;
    }

    #endregion
  }
}
