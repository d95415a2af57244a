/*
 * Keeps a TypeCollection of object types. GenerateTypes rebuilds it through TypeGenerator, and
 * OracleObjectCollection hands it out to callers. A private handler logs schema validation errors,
 * and a private helper maps a type name to a sample value string.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using Scan.Indexing.Import.Oracle;

namespace Nordaza.Scan.Indexing.Import.Oracle
{
  /// <summary>
  /// Summary description for Import.
  /// </summary>
  public class OracleImport
  {
    private TypeCollection m_objectCollection = new TypeCollection();

    public OracleImport()
    {
    }

    /// <summary>
    /// Main Event Handler for schema validation.
    /// </summary>
    /// <param name="sender">.</param>
    /// <param name="e">.</param>
    private void schemaSet_ValidationEventHandler(object sender, ValidationEventArgs e)
    {
      // Only the exception text is written, under the "3.LOGSEV" category, so validation goes on
      // after the error.
      Trace.WriteLine(e.Exception.ToString(),"3.LOGSEV");
    }


    /// <summary>Gets the collection of Oracle object types</summary>
    public TypeCollection OracleObjectCollection
    {
      get { return m_objectCollection; }
    }
   
    public void GenerateTypes()
    {
      // Clear empties the old object before it is replaced. A caller that kept the earlier
      // OracleObjectCollection reference will see an empty collection, not the new items.
      m_objectCollection.Clear();
      m_objectCollection = TypeGenerator.GenerateTypes();            
    }

    /// <summary>
    /// Matches on the full type name: "System.Int32" gives "100", "System.Boolean" gives "true",
    /// and any unmatched name gives an empty string.
    /// </summary>
    private string HeleperSetDefaultValues(string PropertyType)
    {
      string str = string.Empty;
      switch (PropertyType)
      {
        case "System.Boolean":
          str = "true";
          break;

        case "System.DateTime":
          // Formatted with the current culture, so the text differs between machines.
          str = DateTime.Today.ToString();
          break;

        case "System.Int32":
          str = 100.ToString();
          break;

        case "System.String":
          str = "String";
          break;

        default:
          str = String.Empty;
          break;
      }

      return str;              
    }   
  }
}
