/*
 * Implements IIndexingImport by showing an OracleFileds dialog and, when the user accepts it,
 * letting the form add the generated field types to the caller's list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.XPath;
using System.Xml.Xsl;
using Scan.Indexing.Import.Oracle;

namespace Nordaza.Scan.Indexing.Import.Oracle
{
  public class OracleImportPlugin : IIndexingImport
  {
    public OracleImportPlugin()
    {
    }

    #region IIndexingImport Members

    public bool Import(System.Collections.ArrayList configuredFields, ref System.Collections.ArrayList fields, System.Collections.ArrayList references, ref System.Collections.Hashtable fieldCounts)
    {
      try
      {
        OracleFileds frm = new OracleFileds();

        // Passes the caller's hashtable itself to the form, not a copy, so the form works on the
        // caller's counts.
        frm.m_mapfieldCount = fieldCounts;

        if (frm.ShowDialog() == DialogResult.OK)
        {
          // fields is passed by ref, so the form may replace the caller's list as well as fill it.
          frm.GenerateOracleFieldTypes(ref fields);
          return true;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Exception while reading config mode", "2.LOGSEV");
        Trace.WriteLine(ex.Message, "2.LOGSEV");
        Trace.WriteLine(ex.StackTrace);
      }
      // Returns true on every path, including a cancelled dialog and a caught exception, which is
      // only traced.
      return true;
    }

    public string MenuEntry
    {
      get
      {
        // The menu text is looked up through StringTable.
        return Nordaza.Clients.CommonLibrary.StringTable.GetString("Import from Oracle...");
      }

    }

    #endregion

  }
}
