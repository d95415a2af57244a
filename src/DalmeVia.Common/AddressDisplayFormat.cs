/*
 * Parses a display template into rows of columns, one row per template line that holds at least
 * one <alias> placeholder. Init must run before Rows or Columns is read, and Columns flattens the
 * parsed rows into alias names in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalmeVia.Common
{
  public class AddressDisplayFormat
  {
    /// <summary>
    /// Each entry is {alias, text before it, text after it}, and only a row's last entry gets
    /// trailing text.
    /// </summary>
    public List<List<string[]>> Rows { get; private set; }
    public string[] Columns
    {
      get
      {
        List<string> result = new List<string>();
        foreach (var row in Rows)
        {
          foreach (var col in row)
          {
            result.Add(col[0]);
          }
        }
        return result.ToArray();
      }
    }

    public string SortingColumn { get; private set; }

    public void Init(string setupString)
    {
      Rows = new List<List<string[]>>();
      List<string[]> row = new List<string[]>();
      foreach (string format in setupString == null ? new string[] { } : setupString.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int beginOfAlias = format.IndexOf('<', 0);
        int lastEndOfAlias = format.LastIndexOf('>');
        int beginOfAdd = 0;
        while (beginOfAlias >= 0)
        {
          string[] col = new string[] { null, null, null };
          if (beginOfAlias > beginOfAdd)
            col[1] = format.Substring(beginOfAdd, beginOfAlias-beginOfAdd);
          int endOfAlias = format.IndexOf('>', beginOfAlias);
          // An unclosed '<' aborts parsing, leaving Rows with only the rows finished so far.
          if (endOfAlias < 0) throw new SystemException("Invalid syntax of display format");
          beginOfAdd = endOfAlias + 1;
          string column = "";
          // Only the first '<*' marker sets the sorting column; on any later marker the '*' stays
          // in the alias.
          if (SortingColumn == null && format[beginOfAlias + 1] == '*')
          {
            column = format.Substring(beginOfAlias+2, endOfAlias - beginOfAlias - 2);
            SortingColumn = column;
          }
          else
          {
            column = format.Substring(beginOfAlias+1, endOfAlias - beginOfAlias - 1);
          }
          col[0] = column;
          row.Add(col);
          // Example: "Street <*Name>, <City>!" yields {Name, "Street ", null} and {City, ", ",
          // "!"} as one row.
          if (lastEndOfAlias == endOfAlias)
          {
            if (lastEndOfAlias < format.Length-1)
              col[2] = format.Substring(lastEndOfAlias+1, format.Length - lastEndOfAlias-1);
            Rows.Add(row);
            row = new List<string[]>();
          }
          beginOfAlias = format.IndexOf('<', endOfAlias);
        }
      }
    }
  }
}
