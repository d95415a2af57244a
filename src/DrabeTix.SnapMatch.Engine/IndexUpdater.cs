using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.SnapMatch.Engine.Implementation;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// Updates the index of a SnapMatch module of a sitemap from a text file or a SQL Server
  /// query; the module's settings (columns, replace strings, file format) come from the
  /// "settings" element of the module in the sitemap. Each method returns the status codes of
  /// UpdateSnapMatchIndex: 0 success, -3 no parameters from the sitemap module, -4 the index
  /// could not be updated, -5 no data reader, -6 no connection.
  /// </summary>
  public class IndexUpdater
  {
    private readonly ITrace tr;

    public IndexUpdater()
    {
      tr = TraceManager.GetTracer(GetType());
    }

    public int UpdateIndexFromFile(string sitemapFilePath, string moduleName, string textFilePath)
    {
      Parameters parameters = ReadParameters(sitemapFilePath, moduleName);
      if (parameters == null)
        return -3;

      IDataReader reader;
      try
      {
        ImportParameters importParameters = parameters.ImportParameters;
        reader = new FileDataReader(textFilePath, importParameters.CodePage, importParameters.Separator, importParameters.TextDelimiter);
        importParameters.TempImportFilePath = Path.GetFullPath(textFilePath);
      }
      catch (Exception e)
      {
        tr.WriteError(string.Format(CultureInfo.InvariantCulture, "Could not read file {0}", textFilePath), e);
        Console.WriteLine(e.Message);
        return -5;
      }
      return UpdateIndex(parameters, reader);
    }

    public int UpdateIndexFromSQLServer(string sitemapFilePath, string moduleName, string connectionString, string query)
    {
      Parameters parameters = ReadParameters(sitemapFilePath, moduleName);
      if (parameters == null)
        return -3;

      using (SqlConnection connection = new SqlConnection())
      {
        try
        {
          connection.ConnectionString = connectionString;
          connection.Open();
        }
        catch (Exception e)
        {
          tr.WriteError("Could not connect to SQL Server", e);
          Console.WriteLine(e.Message);
          return -6;
        }

        IDataReader reader;
        try
        {
          reader = new SqlCommand(query, connection).ExecuteReader();
        }
        catch (Exception e)
        {
          tr.WriteError(string.Format(CultureInfo.InvariantCulture, "Could not run query {0}", query), e);
          Console.WriteLine(e.Message);
          return -5;
        }
        return UpdateIndex(parameters, reader);
      }
    }

    /// <summary>
    /// The settings of the module, named after the module and placed in the sitemap's folder;
    /// null when the sitemap or the module cannot be read.
    /// </summary>
    private Parameters ReadParameters(string sitemapFilePath, string moduleName)
    {
      try
      {
        Sitemap sitemap = new Sitemap(sitemapFilePath);
        IComponentDescriptor component = sitemap.getComponentDescriptor(moduleName);
        if (component == null)
          throw new SitemapException(string.Format(CultureInfo.InvariantCulture, "The sitemap has no module '{0}'", moduleName));
        XmlNode settings = component.InnerXml.SelectSingleNode("settings/*");
        Parameters parameters = settings == null
          ? new Parameters()
          : (Parameters)new XmlSerializer(typeof(Parameters)).Deserialize(new XmlNodeReader(settings));
        parameters.Initialize(moduleName, sitemap.BasePath);
        return parameters;
      }
      catch (Exception e)
      {
        tr.WriteError(string.Format(CultureInfo.InvariantCulture, "Could not read the parameters of module {0} from {1}", moduleName, sitemapFilePath), e);
        Console.WriteLine(e.Message);
        return null;
      }
    }

    private int UpdateIndex(Parameters parameters, IDataReader reader)
    {
      try
      {
        new ImportDataImplementation(parameters).UpdateIndex(reader);
        tr.WriteInfo(string.Format(CultureInfo.InvariantCulture, "Index {0} updated", parameters.GetLatestCacheFileName()));
        return 0;
      }
      catch (Exception e)
      {
        tr.WriteError("Could not update the SnapMatch Index", e);
        Console.WriteLine(e.Message);
        return -4;
      }
      finally
      {
        reader.Close();
      }
    }
  }
}
