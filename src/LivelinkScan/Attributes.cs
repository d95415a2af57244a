/*
 * Holds the settings that the launcher and the remoting receiver share, plus the data types that
 * carry a launch request to the scan application. RemotingParams works out the first remoting port
 * to try and names the remoting object path and the application mutex. ExecuteEventArgs is the
 * immutable bundle that Receiver builds and passes to its event handler. Attributes and Attribute
 * hold the list of system attributes, each with an init script, that the Launcher collects and
 * sends with every Execute call.
 */
using System;
using System.Xml.Serialization;
using System.Security;

namespace LivelinkScan
{
  /// <summary>
  /// Constants and the lazily computed base port, used by both the client side (Launcher) and the
  /// server side (Receiver).
  /// </summary>
  public class RemotingParams
  {
    //first port to try
    static int m_port = -1;
    /// <summary>
    /// Receiver.RegisterHttpChannel starts its port search from this value. The value is computed
    /// once and cached in m_port for the life of the process.
    /// </summary>
    public static int BasePort
    {
      get
      {
        // -1 is the "not yet resolved" sentinel. Once a port has been found or defaulted, the
        // registry is never read again.
        if (m_port == -1)
        {
          try
          {
            Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\LivelinkBrowserIntegration");
            if (subKey != null)
            {
              Object value = subKey.GetValue("Port");
              if (value != null)
              {
                // A value that is not a boxed int throws InvalidCastException before the
                // assignment, so m_port stays -1 and the next source is tried.
                m_port = (int)value; //port found in registry
              }
            }
          }
          catch (Exception)
          {
          }
          // The current-user value wins; the local-machine key is read only when the current-user
          // key gave nothing usable.
          if (m_port == -1)
          {
            try
            {
              Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\LivelinkBrowserIntegration");
              if (subKey != null)
              {
                Object value = subKey.GetValue("Port");
                if (value != null)
                {
                  m_port = (int)value; //port found in registry
                }
              }
            }
            catch (Exception)
            {
            }
            if (m_port == -1)
            {
              // If both registry lookups fail or are missing, this fixed port becomes the base, so
              // the receiver searches 11990 through 12490.
              m_port = 11990; //as default otherwise
            }
          }
        }
        return m_port;
      }
    }

    public const string objectPath = "LivelinkBrowserCall.rem";
    /// <summary>
    /// Name of the named mutex that Launcher.StartApplication checks to decide whether to start the
    /// executable and to detect that it has come up.
    /// </summary>
    public const string APPLICATION_MUTEX = "LivelinkScanRunning";
  }
}

namespace LivelinkScan
{
  /// <summary>args sended to scan app</summary>
  public class ExecuteEventArgs
  {
    /// <summary>launch protocol</summary>
    public readonly Protocol protocol;
    /// <summary>http/https server host name</summary>
    public readonly String server;
    /// <summary>http/https port</summary>
    public readonly Int16 port;
    /// <summary>http http access likn.exe</summary>
    public readonly String cgiScript;
    /// <summary>http authentification cookie</summary>
    public readonly String cookie;
    /// <summary>http termporary authentification cookie (same as cookie)</summary>
    public readonly String tptcookie;
    /// <summary>tcp authentification user</summary>
    public readonly String userName;
    /// <summary>tcp authentification password</summary>
    public readonly SecureString password;
    /// <summary>https connect only if the SSL certificate path is either empty, or is not empty and the certificate was loaded as trusted by the key storage</summary>
    public readonly Boolean verifyServerCert;
    /// <summary>https path to hcert store</summary>
    public readonly String certPath;
    /// <summary>folderID to archive</summary>
    public readonly Int64 folderID;
    /// <summary>folder volume id to archive</summary>
    public readonly Int64 folderVolID;
    /// <summary>document name script.</summary>
    public readonly String nameScript;
    /// <summary>http authentification user</summary>
    public readonly String httpUsername;
    /// <summary>http authentification password</summary>
    public readonly SecureString httpPassword;
    /// <summary>systemattributes</summary>
    public readonly Attribute[] attributes;

    /// <summary>default constructor</summary>
    public ExecuteEventArgs(
      Protocol a_protocol,
      String a_server,
      Int16 a_port,
      String a_cgiScript,
      String a_cookie,
      String a_tptcookie,
      String a_userName,
      SecureString a_password,
      Boolean a_verifyServerCert,
      String a_certPath,
      Int64 a_folderID,
      Int64 a_folderVolID,
      String a_nameScript,
      String a_httpUsername,
      SecureString a_httpPassword,
      Attribute[] a_attributes)
    {
      // Every field is readonly and only copied here. Receiver passes null or empty values for the
      // fields that do not apply to the chosen protocol.
      protocol = a_protocol;
      server = a_server;
      port = a_port;
      cgiScript = a_cgiScript;
      cookie = a_cookie;
      tptcookie = a_tptcookie;
      userName = a_userName;
      password = a_password;
      verifyServerCert = a_verifyServerCert;
      certPath = a_certPath;
      folderID = a_folderID;
      folderVolID = a_folderVolID;
      nameScript = a_nameScript;
      httpUsername = a_httpUsername;
      httpPassword = a_httpPassword;
      attributes = a_attributes;
    }
  }

  /// <summary>container, holding the systemattributes</summary>
  [Serializable]
  public class Attributes
  {
    /// <summary>
    /// Tells XmlSerializer that the untyped ArrayList items are Attribute values, so the list can
    /// be written and read as XML.
    /// </summary>
    [XmlArrayItem(typeof(Attribute))]
    public System.Collections.ArrayList attributeArrayList = new System.Collections.ArrayList();
  }

  /// <summary>describes one systemattribute</summary>
  [Serializable]
  public struct Attribute
  {
    /// <summary>categoryID to index</summary>
    public Int64 catID;
    /// <summary>attribute name</summary>
    public String name;
    /// <summary>initialization script</summary>
    public String initScript;
    /// <summary>is attribute editable at client</summary>
    public Boolean editable;

    /// <summary>
    /// Launcher.SetAttrInfo builds these. Attributes created from AddSystemAttr get category 0 and
    /// are not editable, while IndexField entries from a launch file are editable.
    /// </summary>
    public Attribute(Int64 a_catID, String a_name, String a_initScript, Boolean a_editable)
    {
      catID = a_catID;
      name = a_name;
      initScript = a_initScript;
      editable = a_editable;
    }
  }
}
