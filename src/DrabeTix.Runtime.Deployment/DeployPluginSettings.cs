/*
 * Holds the last export and import folders, both defaulting to the user's Personal folder.
 * Assigning an empty string resets a folder to that default; any other value, null included, is
 * stored as given. DeployPlugin loads and saves it through the local user configurator.
 */
using System;

using DrabeTix.Runtime.Configuration;


namespace DrabeTix.Runtime.Deployment 
{
  internal class DeployPluginSettings 
  {
    private string exportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    public string ExportFolder
    {
      get { return exportFolder; }
      set 
      { 
        if (value == String.Empty)
          exportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        else
          exportFolder = value; 
      }
    }

    private string importFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    public string ImportFolder
    {
      get { return importFolder; }
      set 
      { 
        if (value == String.Empty)
          importFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        else
          importFolder = value; 
      }
    }
  }
}
