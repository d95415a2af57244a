using System;
using System.ComponentModel;
using System.IO;
using System.Text;


namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// a list of Column
  /// </summary>
  [Serializable]
  public class Columns : BindingList<Column>
  {
    /// <summary>
    /// constructor
    /// </summary>
    public Columns()
    {
      this.ListChanged += new ListChangedEventHandler(Columns_ListChanged);
    }

    private void Columns_ListChanged(object sender, ListChangedEventArgs e)
    {
    }

    public override int GetHashCode()
    {
      // Combines the count with each column's hash by XOR. Lists that are equal position by
      // position therefore get equal hashes.
      int hashCode = Count.GetHashCode();
      for ( int index = 0; index < Count; ++index )
        hashCode = hashCode ^ base[index].GetHashCode();
      return hashCode;
    }

    /// <summary>
    /// test if the compared objects are equal
    /// </summary>
    /// <param name="obj">the object to compare</param>
    /// <returns>if the object is equal</returns>
    public override bool Equals( Object obj )
    {
      // A null argument or a non-Columns object returns false.
      Columns columns = obj as Columns;
      if (columns == null || columns.Count != Count)
        return false;
      for ( int index = 0; index < Count; ++index )
      {
        if (!base[index].Equals( columns[index] ) )
          return false;
      }
      return true;
    }

    /// <summary>
    /// sets the TargetColumns to the values of this Columns
    /// </summary>
    /// <param name="other">the TargetColumns to receive the values</param>
    public void CopyTo(Columns other)
    {
			// Makes new Column objects, so later edits to either list do not reach the other.
			// other raises ListChanged for the Clear and for every Add.
			other.Clear();
      foreach( Column column in this )
        other.Add(new Column( column.Name, column.ToMatch, column.PerWord));
    }

    /// <summary>
    /// gets the index of a column by its name
    /// </summary>
    /// <param name="columnName">the name of the column to search for</param>
    /// <returns>the index of the column -1 if not found</returns>
    public int IndexOfColumnName(string columnName)
    {
      // Case-sensitive comparison, and the first match wins.
      for (int ix = 0; ix < Count; ++ix)
        if (this[ix].Name == columnName)
          return ix;

      return -1;
    }

    public override string ToString()
    {
      StringBuilder colName = new StringBuilder();

      for (int j = 0; j < Count; ++ j)
      {
        if (j > 0)
          colName.Append(" ");
        colName.Append(this[j].Name);
      }
      return colName.ToString();
    }

    internal void ReadWrite(Stream stream, bool write)
    {
      int count = Count;
      // The count is written first. On read, the list is rebuilt with that many empty columns, and
      // each column then reads its own fields.
      Persistence.ReadWrite(stream, write, ref count);

      if (!write)
      {
        Clear();
        for (int i = 0; i < count; i++)
        {
          Add( new Column() );
        }
      }
      for (int i = 0; i < count; i++)
      {
        this[i].ReadWrite(stream, write);
      }
    }
  }
}
