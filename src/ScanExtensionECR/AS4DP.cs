/*
 * Reads, compares and rewrites host and port entries in a local document pipeline's COMMON.Setup
 * file, keeps per-setting admin flags under HKEY_LOCAL_MACHINE, and restarts the Windows service
 * named "spawner". The setup file path is found lazily: the first call to IsLocalDpInstalled,
 * ConfigFilePath or GetConfigFilePath runs Check4LocalDP, which caches the path and a status flag
 * in the instance. ReadDpConfig fills an AsConfigParams that HasDelta can compare with another,
 * and UpdateDpConfig writes the fields chosen by DpSyncOptions back through a temporary file.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Linq;
using Microsoft.Win32;
using Nordaza.Clients.CommonLibrary;

namespace ScanExtensionECR
{
  #region structs

  /// <summary>
  /// Values are kept as raw trimmed text, ports included, exactly as read from the setup file.
  /// </summary>
  public struct AsConfigParams
  {
    public string sAlHost;
    public string sAlPort;
    public string sNotifHost;
    public string sNotifPort;
  }

  /// <summary>
  /// Each flag selects one AsConfigParams field that UpdateDpConfig may write back.
  /// </summary>
  public struct DpSyncOptions
  {
    public bool bAsHost;
    public bool bAsPort;
    public bool bNotifHost;
    public bool bNotifPort;
  }
  #endregion

  public class AS4DP
  {
    #region members
    private static readonly string sSpawnerName1 = "spawner";

    private static readonly string sRegPath_SyncAS4DP = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\AdminSettings";
    public static readonly string sRegSyncAS4DP       = "B:SyncAS4DP";
    public static readonly string sRegSyncAsHost      = "B:SyncAS4DP_AsHost";
    public static readonly string sRegSyncAsPort      = "B:SyncAS4DP_AsPort";
    public static readonly string sRegSyncAsProto     = "B:SyncAS4DP_AsProto";
    public static readonly string sRegSyncNotifHost   = "B:SyncAS4DP_NotifHost";
    public static readonly string sRegSyncNotifPort   = "B:SyncAS4DP_NotifPort";
    public static readonly string sRegSyncNotifProto  = "B:SyncAS4DP_NotifProto";

    /// <summary>
    /// Only Check4LocalDP sets this past -1, so detection runs at most once per instance and a
    /// pipeline installed later is not seen.
    /// </summary>
    private int                   m_iLocalDpStatus = -1; // -1 = unknown, 0 = has none, 1 = has one
    private string                m_sInternalConfigFilePath = "";
    public string                 ConfigFilePath { get { if (m_iLocalDpStatus < 0) Check4LocalDP(); return m_sInternalConfigFilePath; } private set { m_sInternalConfigFilePath = value; } }

    #endregion
    #region construction

    public AS4DP() { }

    #endregion
    #region public methods

    public bool IsLocalDpInstalled()
    {
      if (m_iLocalDpStatus < 0) Check4LocalDP();

      return (m_iLocalDpStatus > 0);
    }
    #endregion
    #region DP related

    /// <summary>
    /// Requires a local pipeline; otherwise the path is "" and File.OpenText throws. Keys match
    /// case-sensitively at line start, a missing key leaves "", and a repeated key ends with its
    /// last line's value.
    /// </summary>
    internal void ReadDpConfig(out AsConfigParams settingsCurrent)
    {
      settingsCurrent.sAlHost       = "";
      settingsCurrent.sAlPort       = "";
      settingsCurrent.sNotifHost    = "";
      settingsCurrent.sNotifPort    = "";

      var filePath = GetConfigFilePath();
      using (StreamReader sr = File.OpenText(filePath))
      {
        string s = "";
        while ((s = sr.ReadLine()) != null)
        {
          if (s.StartsWith("ALHOST="))     settingsCurrent.sAlHost = s.Replace("ALHOST=", "").Trim();
          if (s.StartsWith("ALPORT="))     settingsCurrent.sAlPort = s.Replace("ALPORT=", "").Trim();
          if (s.StartsWith("NOTIFHOST="))  settingsCurrent.sNotifHost = s.Replace("NOTIFHOST=", "").Trim();
          if (s.StartsWith("NOTIFHTTPPORT=")) settingsCurrent.sNotifPort = s.Replace("NOTIFHTTPPORT=", "").Trim();
        }
      }
    }

    /// <summary>
    /// Comparison ignores case under the current culture, so "Host1" and "HOST1" count as equal
    /// while "8080" and "8081" differ; returns true at the first differing field.
    /// </summary>
    internal bool HasDelta(AsConfigParams configOld, AsConfigParams configNew)
    {
      if (String.Compare(configOld.sAlHost,     configNew.sAlHost, true)    != 0) return true;
      if (String.Compare(configOld.sAlPort,     configNew.sAlPort, true)    != 0) return true;
      if (String.Compare(configOld.sNotifHost,  configNew.sNotifHost, true) != 0) return true;
      if (String.Compare(configOld.sNotifPort,  configNew.sNotifPort, true) != 0) return true;

      return false;
    }

    /// <summary>
    /// When no flag is set the file is left untouched. A key absent from the file is not added.
    /// </summary>
    internal void UpdateDpConfig(AsConfigParams settings, DpSyncOptions options)
    {
      var filePath = GetConfigFilePath();

      if (options.bAsHost || options.bAsPort || options.bNotifHost || options.bNotifPort)
      {
        Trace.WriteLine("trying to update: " + filePath, "7.LOGSEV");
        // The temporary file sits next to the setup file, so File.Replace can swap it in on the
        // same volume.
        var tmpFile = filePath + "_EnterpriseScan_tmp";
        using (StreamReader sr = File.OpenText(filePath))
        {
          using (StreamWriter sw = new StreamWriter(tmpFile))
          {
            string s;
            while ((s = sr.ReadLine()) != null)
            {
              // A matched line is replaced whole, so anything after the value on that line is
              // dropped; all other lines are copied unchanged.
              if (s.StartsWith("ALHOST=") && options.bAsHost)    s = "ALHOST="       + settings.sAlHost;
              if (s.StartsWith("ALPORT=") && options.bAsPort)    s = "ALPORT="       + settings.sAlPort;
              if (s.StartsWith("NOTIFHOST=") && options.bNotifHost)  s = "NOTIFHOST="    + settings.sNotifHost;
              if (s.StartsWith("NOTIFHTTPPORT=") && options.bNotifPort)s = "NOTIFHTTPPORT=" + settings.sNotifPort;

              sw.WriteLine(s);
            }
          }
        }
        // Runs only after both streams are disposed, so the new content is flushed and the source
        // file is no longer held open; no backup copy is kept.
        File.Replace(tmpFile, filePath, null);
      }
    }

    /// <summary>
    /// false stores the text "False"; true deletes the value, because LoadAdminPreference treats a
    /// missing value as true. Registry errors are logged and swallowed.
    /// </summary>
    internal void StoreAdminPreference(string sValue, bool bData)
    {
      try
      {
        if (!bData)
        {
          Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sRegPath_SyncAS4DP, sValue, "False", RegistryValueKind.String);
        }
        else
        {
          using (var key = Registry.LocalMachine.OpenSubKey(sRegPath_SyncAS4DP, true))
          {
            if (key != null)
              key.DeleteValue(sValue, false);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Failed to write to the registry: " + sValue, "2.LOGSEV");
        Trace.WriteLine(ex.ToString(), "7.LOGSEV");
      }
    }

    /// <summary>
    /// A missing or empty value, or any read error, yields true. Text that bool.TryParse rejects
    /// yields false, since TryParse sets its out value to false on failure.
    /// </summary>
    internal bool LoadAdminPreference(string sValue)
    {
      bool sres = true;
      try
      {
        string val = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + sRegPath_SyncAS4DP, sValue, null);
        if (!String.IsNullOrEmpty(val))
          bool.TryParse(val, out sres);
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Failed to load from the registry: " + sValue, "2.LOGSEV");
        Trace.WriteLine(ex.ToString(), "7.LOGSEV");
      }

      return sres;
    }

    /// <summary>
    /// Restarts the service only when it is Running; a stopped service is left stopped and the
    /// method still returns true.
    /// </summary>
    internal bool SpawnerRestart(out string sErrorMessage, int iTimeoutSeconds)
    {
      sErrorMessage = "";
      try
      {
        using (var servicespawnerKF = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == sSpawnerName1))

        {
          if (servicespawnerKF == null)
          {
            Trace.WriteLine("cannot find any windows service with name: " + sSpawnerName1, "2.LOGSEV");
            string sMessage = StringTable.GetString("Message_ServiceNotFound");
            if (String.IsNullOrEmpty(sMessage))
              sMessage = "Could not find any Windows service with name \"{0}\"..";

            sMessage = String.Format(sMessage, sSpawnerName1);
            sErrorMessage = sMessage;
            return false;
          }

          if (servicespawnerKF.Status == ServiceControllerStatus.Running)
          {
            // iTimeoutSeconds is read as whole seconds, e.g. 30 gives a 30-second wait.
            var timeout = new TimeSpan(0, 0, iTimeoutSeconds);
            servicespawnerKF.Stop();
            // If the stop does not finish in time, WaitForStatus throws; the catch below returns
            // false and Start is not called.
            servicespawnerKF.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

            servicespawnerKF.Start();
          }
        }
      }
      catch (System.ArgumentException argEx)
      {
        Trace.WriteLine("Failed to restart the Archive Spawner service", "2.LOGSEV");
        Trace.WriteLine(argEx.ToString(), "7.LOGSEV");
        sErrorMessage = argEx.Message;
        return false;
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Failed to restart the Archive Spawner service", "2.LOGSEV");
        Trace.WriteLine(ex.ToString(), "7.LOGSEV");
        sErrorMessage = ex.Message;
        return false;
      }

      return true;
    }

    public string GetConfigFilePath()
    {
      if (IsLocalDpInstalled())
        return ConfigFilePath;

      return "";
    }

    #endregion
    #region private methods

    /// <summary>
    /// The status is set to 0 first, so each early return leaves a settled negative result. The
    /// file checked is %ECM_DOCUMENT_PIPELINE_CONF%\config\setup\COMMON.Setup.
    /// </summary>
    private void Check4LocalDP()
    {
      ConfigFilePath  = "";
      m_iLocalDpStatus = 0;// = negative result
      string filePath = "";
      var pipelineConfFolder = Environment.GetEnvironmentVariable("ECM_DOCUMENT_PIPELINE_CONF");
      if (String.IsNullOrEmpty(pipelineConfFolder))
      {
        Trace.WriteLine("no local document pipeline found in environment", "7.LOGSEV");
        return;
      }

      filePath = Path.Combine(pipelineConfFolder, "config", "setup", "COMMON.Setup");
      Trace.WriteLine("checking for: " + filePath, "7.LOGSEV");
      if (!File.Exists(filePath))
      {
        Trace.WriteLine("could not find: " + filePath, "3.LOGSEV");
        return;
      }

      ConfigFilePath = filePath;
      m_iLocalDpStatus = 1; // = positive result
    }
    #endregion
  }
}
