/*
 * Caches group settings read from the "Groups" subnode of a config node. They load on first use
 * after construction or Reset and are written back after every change, with all access under the
 * instance lock. The explicit IClassificationTargetSettings members forward to Visible and Groups,
 * so classification targets come from the same cached data.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanProcessing
{
  public class GroupSettings : IGroupSettings, IClassificationTargetSettings
  {
      private IConfigNode m_machineConfig;

    /// <summary>
    /// Null until CheckInit loads it; Reset sets it back to null so the next access rereads the
    /// config.
    /// </summary>
    private ScanCore.GroupSettings m_groupSettings;


    public GroupSettings(IConfigNode machineConfig)
    {
      m_machineConfig = machineConfig;
      Reset();
    }

    public void Reset()
    {
      lock (this)
      {
        m_groupSettings = null;
      }
    }

    public bool Visible
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_groupSettings.Visible;
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_groupSettings.Visible = value;
          Save();
        }
      }
    }


    public string[] Groups
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_groupSettings.GetGroups();
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_groupSettings.SetGroups(value);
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
      if (null != m_groupSettings) 
        return;
      m_groupSettings = new ScanCore.GroupSettings();
        ConfigNodeOperations.Transform(m_groupSettings, m_machineConfig.GetSubNode("Groups"), false);
    }


    /// <summary>
    /// Writes the whole cached object back, so setting Visible also rewrites the stored group list.
    /// </summary>
    private void Save()
    {
      ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("Groups"), m_groupSettings);
    }

    bool IClassificationTargetSettings.TargetsVisible
    {
        get { return Visible; }
    }
    string[] IClassificationTargetSettings.Targets
    {
        get { return Groups; }
    }
  }
}
