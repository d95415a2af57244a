using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DrabeTix.Modules.Engines.Info;
using RsoApi;

namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// Locations of the module's files and the migration of stored languages.
  /// </summary>
  public static class ImageToPdfHelper
  {
    /// <summary>The full page recognition project that ships beside the module.</summary>
    public const string FprProjectName = "ImageToPdf.rsp";

    public static string GetAssemblyDir()
    {
      return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
    }

    public static string GetProjectPath(string assemblyPath)
    {
      return Path.Combine(assemblyPath, FprProjectName);
    }

    /// <summary>Languages stored under former names get their current ones.</summary>
    public static List<Language> Migrate(List<Language> countries)
    {
      using (OcrEngineConfigurationRecostar configuration = new OcrEngineConfigurationRecostar())
      {
        return configuration.Migrate(countries);
      }
    }
  }
}
