/*
 * Caches scan batch settings read from the "Batches" subnode of a config node. They load on first
 * use after construction or Reset and are written back after every change, with all access under
 * the instance lock. The explicit IClassificationTargetSettings members forward to Visible and
 * ScanBatches, so classification targets come from the same cached data.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanProcessing
{
  public class ScanBatchSettings : IScanBatchSettings, IClassificationTargetSettings
  {
      private IConfigNode m_machineConfig;

    /// <summary>
    /// Null until CheckInit loads it; Reset sets it back to null so the next access rereads the
    /// config.
    /// </summary>
    private Nordaza.Scan.ScanCore.ScanBatchSettings m_batchSettings;


    public ScanBatchSettings(IConfigNode machineConfig)
    {
      m_machineConfig = machineConfig;
      Reset();
    }


    public void Reset()
    {
      lock (this)
      {
        m_batchSettings = null;
      }
    }


    public bool Visible
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_batchSettings.Visible;
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_batchSettings.Visible = value;
          Save();
        }
      }
    }


    public string[] ScanBatches
    {
      get 
      {
        lock (this)
        {
          CheckInit(); 
          return m_batchSettings.GetScanBatches();
        }
      }
      set
      {
        lock (this)
        {
          CheckInit();
          m_batchSettings.SetScanBatches(value);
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
      if (null != m_batchSettings) 
        return;
      m_batchSettings = new Nordaza.Scan.ScanCore.ScanBatchSettings();
      ConfigNodeOperations.Transform(m_batchSettings, m_machineConfig.GetSubNode("Batches"), false);
    }


    /// <summary>
    /// Writes the whole cached object back, so setting Visible also rewrites the stored batch list.
    /// </summary>
    private void Save()
    {
      ConfigNodeOperations.Transform(m_machineConfig.GetSubNode("Batches"), m_batchSettings);
    }


    bool IClassificationTargetSettings.TargetsVisible
    {
        get { return Visible; }
    }
    string[] IClassificationTargetSettings.Targets
    {
        get { return ScanBatches; }
    }
  }
}
