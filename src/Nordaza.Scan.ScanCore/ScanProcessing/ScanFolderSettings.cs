/*
 * Caches scan folder settings read from the "Folders" subnode of a config node. They load on first
 * use after construction or Reset and are written back after every change, with all access under
 * the instance lock. The explicit IClassificationTargetSettings members forward to Visible and
 * ScanFolders, so classification targets come from the same cached data.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanProcessing
{
  public class ScanFolderSettings : IScanFolderSettings, IClassificationTargetSettings
  {
      private IConfigNode m_machineConfig;

    /// <summary>
    /// Null until CheckInit loads it; Reset sets it back to null so the next access rereads the
    /// config.
    /// </summary>
    private Nordaza.Scan.ScanCore.ScanFolderSettings m_folderSettings;


    public ScanFolderSettings(IConfigNode machineConfig)
    {
      m_machineConfig = machineConfig;
      Reset();
    }


    public void Reset()
    {
      lock (this)
      {
        m_folderSettings = null;
      }
    }


    public bool Visible
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_folderSettings.Visible;
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_folderSettings.Visible = value;
          Save();
        }
      }
    }


    public string[] ScanFolders
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_folderSettings.GetScanFolders();
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_folderSettings.SetScanFolders(value);
          Save();
        }
      }
    }


    /// <summary>
    /// Returns at once once loaded, so the subnode is read only once per Reset. Callers hold the
    /// instance lock.
    /// </summary>
    private void CheckInit()
    {
      if (null != m_folderSettings) 
        return;
      m_folderSettings = new Nordaza.Scan.ScanCore.ScanFolderSettings();
      ConfigNodeOperations.Transform(m_folderSettings, m_machineConfig.GetSubNode("Folders"), false);
    }


    /// <summary>
    /// Writes the whole cached object back, so setting Visible also rewrites the stored folder
    /// list.
    /// </summary>
    private void Save()
    {
      ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("Folders"), m_folderSettings);
    }
    bool IClassificationTargetSettings.TargetsVisible
    {
        get { return Visible; }
    }
    string[] IClassificationTargetSettings.Targets
    {
        get { return ScanFolders; }
    }
  }
}
