/*
 * A COM-visible launcher that turns a launch request into a call on the scan application's
 * remoting Receiver. Callers either pass the parameters directly to ExecuteTCP, ExecuteHTTP or
 * ExecuteHTTPS, or hand ExecuteXML a launch file. ExecuteXML clears the attributes, parses the
 * file into LaunchParams, starts the application if needed, and then calls the matching Execute
 * method. System attributes added through ClearSystemAttrs, AddSystemAttr,
 * AddSystemAttrFromScanAttr and SetAttrInfo build up in the instance's m_attributes and go along
 * with the next Execute call. Each Execute call reads the port the running application published
 * in the session memory-mapped file, gets a remoting proxy to the Receiver at that URL, and
 * forwards the call.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using Nordaza.Clients.CommonLibrary;
using System.Security;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using Nordaza.Scan.App;

namespace LivelinkScan
{
  /// <summary>
  /// This object is used in a data exchange file.
  /// </summary>
  public class LaunchParams
  {
    ///<summary>launch protocol</summary>
    public Protocol protocol = Protocol.HTTP;
    ///<summary>http/https server host name</summary>
    public String server = "";
    ///<summary>http/https port</summary>
    public short port = 80;
    ///<summary>
    /// https: connect only if the SSL certificate path is either empty, or is not empty and the certificate
    /// was loaded as trusted by the key storage
    /// </summary>
    public Boolean verifyServerCert = false;
    ///<summary>http http access likn.exe</summary>
    public String cgiscript = "livelink/livelink.exe";
    ///<summary>http authentification cookie</summary>
    public String cookie = "";
    ///<summary>http termporary authentification cookie (same as cookie)</summary>
    public String tptcookie = "";
    ///<summary>tcp authentification user</summary>
    public String username = "";
    ///<summary>tcp authentification password</summary>
    public SecureString password = new SecureString();
    ///<summary>https - path to hcert store</summary>
    public String certPath = "";
    ///<summary>http login.ini authentification cookie</summary>
    public String authHash = "";
    ///<summary>folderID to archive</summary>
    public Int64 folderID = 0;
    ///<summary>folder volume id to archive</summary>
    public Int64 folderVolID = 0;
    /// <summary>document name script.</summary>
    public String namescript = "";
  }

  /// <summary>
  /// This class serves as Moniker to launch the LivelinkScan-application.
  /// </summary>
  [ComVisible(true), Guid("B96610B1-DA59-4329-8CAA-D591A20CBB2E"), ProgId("LivelinkScan.Export")]
  public class Launcher : ILivelinkScanLauncher
  {
    //static c-tor
    static Launcher()
    {
      // The static constructor runs once per process, so the trace listener is added at most once.
      // It is skipped when the custom setting turns client tracing off.
      if (DisableRemotingClientTrace)
      {
        return;
      }
      AddTraceListener();
    }

    private static bool DisableRemotingClientTrace
    {
      get
      {
        // Any missing key, missing value, unparsable text or read error leaves this false, which
        // means tracing stays enabled.
        bool isDisabled = false;
        try
        {
          RegistryKey regLivelinkScanCustomSettings = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
          if (regLivelinkScanCustomSettings != null)
          {
            // The value is cast to string. A value of another registry type throws
            // InvalidCastException, which the outer catch handles by logging and keeping false.
            string customSetting = (string)regLivelinkScanCustomSettings.GetValue("B:DisableRemotingClientTrace");
            if (!string.IsNullOrEmpty(customSetting))
            {
              try
              {
                // bool.Parse accepts "true" or "false" in any letter case, with surrounding
                // whitespace; anything else goes to the FormatException branch.
                isDisabled = bool.Parse(customSetting);
              }
              catch (System.FormatException)
              {
                Trace.WriteLine("Parsing value of 'B:DisableRemotingClientTrace' failed. Value = '" + customSetting + "'", "2.LOGSEV");
              }
            }
            regLivelinkScanCustomSettings.Close();
          }
        }
        catch (Exception)
        {
          Trace.WriteLine("Error while reading B:DisableRemotingClientTrace value from registry.", "2.LOGSEV");
        }
        return isDisabled;
      }
    }

    private static void AddTraceListener()
    {
      CCTraceListener ccTraceListener = new CCTraceListener();
      // Registered on the global Trace.Listeners, so every later Trace.WriteLine in the process
      // also reaches this listener.
      Trace.Listeners.Add(ccTraceListener);

      string displayMsg = "Enterprise Scan Client";

      // Reports the bitness of the running process, not of the OS. A 32-bit host on 64-bit Windows
      // still logs x86.
      string bitArchString = "x86";
      if (Environment.Is64BitProcess)
      {
        bitArchString = "x64";
      }

      try
      {
        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        displayMsg = $"\"{fvi.FileMajorPart}.{fvi.FileMinorPart}.{fvi.FileBuildPart}.{fvi.FilePrivatePart}\" ({bitArchString}) [" + fvi.FileName + "]";
      }
      catch
      {
        // If the version lookup fails, displayMsg keeps its plain default text and only the
        // failure is traced.
        Trace.WriteLine("could not retrieve version info.", "3.LOGSEV");
      }
      Trace.WriteLine("Client TraceListener added: " + displayMsg, "4.LOGSEV");
    }

    static private string GetUrl()
    {
      string port;
      try
      {
        // ReadPort retries for about 30 seconds before it throws, so this call can block while the
        // application is still starting.
        port = LivelinkScanSessionMemoryMappedFile.ReadPort();
        Trace.WriteLine("LivelinkScan-remoting: use port " + port.ToString(), "6.LOGSEV");
      }
      catch (Exception e)
      {
        Trace.WriteLine("Exception retrieving LivelinkScan-remoting port info. " + e.Message, "2.LOGSEV");
        // The exception is logged and rethrown unchanged, so the Execute caller sees the original
        // failure and no remote call is made.
        throw;
      }
      return "http://localhost:" + port + "/" + RemotingParams.objectPath;
    }

    static private Receiver GetReceiver()
    {
      String serverAddress = GetUrl();
      // Activator.GetObject only builds a transparent proxy. The server is first contacted when a
      // method is called on it, so a wrong URL only shows up on that call.
      Receiver receiver = (Receiver)Activator.GetObject(typeof(Receiver), serverAddress);
      return receiver;
    }
    /// <summary>
    /// Per-instance attribute list that grows with each Add or Set call. Only ClearSystemAttrs
    /// empties it, and ExecuteXML calls that, but direct Execute calls do not, so attributes carry
    /// over between launches on the same instance.
    /// </summary>
    private Attributes m_attributes = new Attributes();

    /// <summary>c-tor</summary>
    public Launcher()
    {
    }
    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="a_bstrServer">Livelink/ECM Server hostname.</param>
    /// <param name="a_nPort">Server Port on which the Session-Manager runs.</param>
    /// <param name="a_bstrUserName">UserName used to connect to Livelink/ECM.</param>
    /// <param name="a_bstrPassword">Password used to connect to Livelink/ECM.</param>
    /// <param name="a_nFolderID">FolderID.</param>
    /// <param name="a_nFolderVolID">FolderVolID.</param>
    /// <param name="a_bstrNameScript">DocumentNameScript.</param>
    public void ExecuteTCP(string a_bstrServer, Int16 a_nPort,
      string a_bstrUserName, SecureString a_bstrPassword, Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript)
    {
      // Unlike ExecuteXML, this does not start the application. If it is not running and no port
      // is published, GetReceiver throws.
      Receiver receiver = GetReceiver();
      receiver.ExecuteTCP(a_bstrServer, a_nPort, a_bstrUserName, a_bstrPassword, a_nFolderID, a_nFolderVolID, a_bstrNameScript, m_attributes);
    }

    /// <summary>Clears all system attributes</summary>
    public void ClearSystemAttrs()
    {
      // Only the list is emptied; the Attributes object itself is kept.
      m_attributes.attributeArrayList.Clear();
    }

    /// <summary>Adds a system attribute.</summary>
    /// <param name="a_bstrAttrName">Attribute name.</param>
    /// <param name="a_varAttrValue">Attribute value.</param>
    public void AddSystemAttr(String a_bstrAttrName, Object a_varAttrValue)
    {
      // A null value fails here with NullReferenceException. The type checks below need an exact
      // match, so Int64, Int16 or Double are rejected.
      Type type = a_varAttrValue.GetType();
      if (type == typeof(String))
      {
        // Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        // are not doubled again. For example, the input a"b\c gives Field.Value = "a\"b\\c";.
        this.SetAttrInfo(0L, a_bstrAttrName, "Field.Value = \"" + a_varAttrValue.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\";", false);
      }
      else if (type == typeof(Boolean))
      {
        // Booleans become the literal script keywords true or false.
        this.SetAttrInfo(0L, a_bstrAttrName, ((Boolean)a_varAttrValue) ? "Field.Value = true;" : "Field.Value = false;", false);
      }
      else if (type == typeof(Int32))
      {
        // Integers are written with ToString(), which uses the current culture. For Int32 and
        // UInt32 this only adds a leading minus sign for negatives.
        this.SetAttrInfo(0L, a_bstrAttrName, "Field.Value = " + ((Int32)a_varAttrValue).ToString() + ";", false);
      }
      else if (type == typeof(UInt32))
      {
        this.SetAttrInfo(0L, a_bstrAttrName, "Field.Value = " + ((UInt32)a_varAttrValue).ToString() + ";", false);
      }
      else
      {
        // Any other value type fails the whole call, and nothing is added to the list.
        throw new ApplicationException(StringTable.GetString("ValueStringIntUintBool"));
      }
    }

    /// <summary>Adds a system attribute with the value of the specified scan attribute.</summary>
    /// <param name="a_bstrAttrName">Attribute name.</param>
    /// <param name="a_bstrScanAttrName">scan Attribute name.</param>
    public void AddSystemAttrFromScanAttr(String a_bstrAttrName, String a_bstrScanAttrName)
    {
      // The name match ignores letter case, so "PageCount" and "PAGECOUNT" both map to the
      // page-count script.
      switch (a_bstrScanAttrName.ToLower())
      {
        case "pagecount":
          this.SetAttrInfo(0, a_bstrAttrName, "Field.Value = Document.PageCount;", false);
          break;

        case "index":
          this.SetAttrInfo(0, a_bstrAttrName, "Field.Value = Document[\"Index\"];", false);
          break;

        case "barcode":
          this.SetAttrInfo(0, a_bstrAttrName, "Field.Value = Document[\"Barcode\"];", false);
          break;

        default:
          // Unknown scan attribute names throw, using the same message key that AddSystemAttr uses
          // for unsupported values.
          throw new ApplicationException(StringTable.GetString("ValueStringIntUintBool"));
      }
    }

    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="a_bstrServer">Livelink/ECM Server hostname.</param>
    /// <param name="a_nPort">Server Port on which the Session-Manager runs.</param>
    /// <param name="a_bstrCgiScript">http/s access likn.exe.</param>
    /// <param name="a_bstrCookie">http authentification cookie.</param>
    /// <param name="a_bstrTPTCookie">http termporary authentification cookie (same as cookie).</param>
    /// <param name="a_nFolderID">FolderID.</param>
    /// <param name="a_nFolderVolID">FolderVolID.</param>
    /// <param name="a_bstrNameScript">DocumentNameScript.</param>
    /// <param name="a_bstrAuthHash">HTTP/HTTP login.ini authentification cookie.</param>
    public void ExecuteHTTP(string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash)
    {
      // As in ExecuteTCP, the current m_attributes go with the call and the application is not
      // started here.
      Receiver receiver = GetReceiver();
      receiver.ExecuteHTTP(a_bstrServer, a_nPort, a_bstrCgiScript, a_bstrCookie, a_bstrTPTCookie, a_nFolderID, a_nFolderVolID, a_bstrNameScript, a_bstrAuthHash, m_attributes);
    }

    ///<summary>Sets additional attribute information for a system attribute.</summary>
    public void SetAttrInfo(Int64 a_categoryID, String a_bstrAttrName, String a_initScript, Boolean a_editable)
    {
      // Entries are only appended, so adding the same attribute name twice sends two entries.
      m_attributes.attributeArrayList.Add(new Attribute(a_categoryID, a_bstrAttrName, a_initScript, a_editable));
    }

    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="a_bstrServer">Livelink/ECM Server hostname.</param>
    /// <param name="a_nPort">Server Port on which the Session-Manager runs.</param>
    /// <param name="a_bstrCgiScript">http/s access likn.exe.</param>
    /// <param name="a_bstrCookie">http authentification cookie.</param>
    /// <param name="a_bstrTPTCookie">http termporary authentification cookie (same as cookie).</param>
    /// <param name="a_bVerifyServerCert">TRUE if SSL peer authentication should be performed</param>
    /// <param name="a_bstrCertPath">SSL certificate path</param>
    /// <param name="a_nFolderID">FolderID.</param>
    /// <param name="a_nFolderVolID">FolderVolID.</param>
    /// <param name="a_bstrNameScript">DocumentNameScript.</param>
    /// <param name="a_bstrAuthHash">HTTP/HTTP login.ini authentification cookie.</param>
    public void ExecuteHTTPS(string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Boolean a_bVerifyServerCert, String a_bstrCertPath, Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash)
    {
      Receiver receiver = GetReceiver();
      receiver.ExecuteHTTPS(
        a_bstrServer,
        a_nPort,
        a_bstrCgiScript,
        a_bstrCookie,
        a_bstrTPTCookie,
        a_bVerifyServerCert,
        a_bstrCertPath,
        a_nFolderID,
        a_nFolderVolID,
        a_bstrNameScript,
        a_bstrAuthHash,
        m_attributes);
    }

    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="fileName">Filename of local LSF-file.</param>
    public void ExecuteXML(string fileName)
    {
      // Clearing first keeps attributes from earlier calls on this instance out of the file-driven
      // launch. IndexField entries found during parsing are then added fresh.
      ClearSystemAttrs();
      LaunchParams param = new LaunchParams();

      // HTTP,HTTPS, TCP
      string strPath = fileName;
      // Parsing runs before the application is started, so a missing, empty or malformed file
      // fails without launching anything.
      ParseLaunchFile(strPath, param);

      // The application must be running and listening before the Execute call, because GetUrl
      // reads the port that Receiver.RegisterHttpChannel publishes.
      StartApplication();

      if (param.protocol == Protocol.HTTP)
      {
        ExecuteHTTP(param.server, param.port, param.cgiscript, param.cookie, param.tptcookie, param.folderID, param.folderVolID, param.namescript, param.authHash);
      }
      else if (param.protocol == Protocol.HTTPS)
      {
        ExecuteHTTPS(
          param.server,
          param.port,
          param.cgiscript,
          param.cookie,
          param.tptcookie,
          param.verifyServerCert,
          param.certPath,
          param.folderID,
          param.folderVolID,
          param.namescript,
          param.authHash);
      }
      else
      {
        // Any protocol other than HTTP or HTTPS, which after parsing can only be TCP, goes through
        // the user-name and password path.
        ExecuteTCP(param.server, param.port, param.username, param.password, param.folderID, param.folderVolID, param.namescript);
      }
    }

    /// <summary>
    /// Reads the launch file with a forward-only reader and fills param field by field. Element
    /// names match case-sensitively, unknown elements are skipped, a later duplicate overwrites an
    /// earlier one, and an element with no text leaves the LaunchParams default in place. Number
    /// and boolean text that cannot be parsed throws, for example a Port above 32767.
    /// </summary>
    internal void ParseLaunchFile(string strLocalFileName, LaunchParams param)
    {
      if (!File.Exists(strLocalFileName))
      {
        throw new IOException(StringTable.GetString("FileNotExist"));
      }

      FileStream fs = new FileStream(strLocalFileName, FileMode.Open, FileAccess.Read);
      try
      {
        // An existing but zero-length file gets its own error message instead of an XML parse
        // error.
        if (fs.Length == 0)
        {
          throw new Exception(StringTable.GetString("EmptyLSFFile"));
        }

        XmlReader x = null;
        try
        {
          // DTDs are skipped and no XmlResolver is set, so the reader does not load any external
          // resource the file refers to.
          x = new XmlTextReader(fs) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
          while (x.Read())
          {
            if (x.NodeType == XmlNodeType.Element)
            {
              if (x.Name == "Protocol")
              {
                // Moves from the start tag to its content. An empty element lands on its end tag
                // instead, so the type check below leaves the field unchanged.
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  if (x.Value == "HTTP")
                  {
                    param.protocol = Protocol.HTTP;
                  }
                  else if (x.Value == "HTTPS")
                  {
                    param.protocol = Protocol.HTTPS;
                  }
                  else if (x.Value == "TCP")
                  {
                    param.protocol = Protocol.TCP;
                  }
                  else
                  {
                    // Only the exact upper-case values HTTP, HTTPS and TCP are accepted; anything
                    // else, such as "http", aborts the parse.
                    throw new ApplicationException(StringTable.GetString("ProtocolError"));
                  }
                }
              }
              else if (x.Name == "Server")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.server = x.Value;
                }
              }
              else if (x.Name == "Port")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.port = Int16.Parse(x.Value);
                }
              }
              else if (x.Name == "CGIScript")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.cgiscript = x.Value;
                }
              }
              else if (x.Name == "otcsticket")
              { // webdav ticket
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  // The value is stored in the same cookie field as Cookie, with a prefix, so
                  // whichever of the two elements appears later wins.
                  param.cookie = "otcsticket:" + x.Value;
                }
              }
              else if (x.Name == "Cookie")
              { // DALMEMEX Token
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.cookie = x.Value;
                }
              }
              else if (x.Name == "TPTCookie")
              { // TPT Token
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.tptcookie = x.Value;
                }
              }
              else if (x.Name == "UserName")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.username = x.Value;
                }
              }
              else if (x.Name == "Password")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  // The clear-text value is copied into a SecureString through SecureStringHelper.
                  // Text content always has a value, so the null branch is not reached for Text or
                  // CDATA nodes.
                  param.password = x.Value != null ? SecureStringHelper.CreateSecureString(x.Value.ToCharArray()) : null;
                }
              }
              else if (x.Name == "AuthHash")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.authHash = x.Value;
                }
              }
              else if (x.Name == "VerifyServerCert")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  // Boolean.Parse accepts true or false in any letter case and throws on anything
                  // else, such as 1 or yes.
                  param.verifyServerCert = Boolean.Parse(x.Value);
                }
              }
              else if (x.Name == "CertPath")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.certPath = x.Value;
                }
              }
              else if (x.Name == "FolderID")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.folderID = Int64.Parse(x.Value);
                }
              }
              else if (x.Name == "FolderVolID")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.folderVolID = Int64.Parse(x.Value);
                }
              }
              else if (x.Name == "DocumentNameScript")
              {
                x.Read();
                if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                {
                  param.namescript = x.Value;
                }
              }
              else if (x.Name == "IndexField")
              {
                // These locals are reset for each IndexField, so a field that lacks CategoryID,
                // AttributeName or InitScript is added with 0 or an empty string for the missing
                // part.
                Int64 categoryID = 0;
                String name = "";
                String value = "";
                x.Read();
                // Reads the children until the closing IndexField tag. Reaching the end of the
                // file breaks the loop instead of spinning.
                while (!(x.NodeType == XmlNodeType.EndElement && x.Name == "IndexField"))
                {
                  if (!x.Read())
                  {
                    break;
                  }
                  if (x.NodeType == XmlNodeType.Element)
                  {
                    if (x.Name == "CategoryID")
                    {
                      x.Read();
                      if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                      {
                        categoryID = Int64.Parse(x.Value);
                      }
                    }
                    else if (x.Name == "AttributeName")
                    {
                      x.Read();
                      if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                      {
                        name = x.Value;
                      }
                    }
                    else if (x.Name == "InitScript")
                    {
                      x.Read();
                      if (x.NodeType == XmlNodeType.CDATA || x.NodeType == XmlNodeType.Text)
                      {
                        value = x.Value;
                      }
                    }
                  } //if NodeType==Element
                } //while xml
                // Attributes from a launch file are always marked editable, unlike the ones added
                // through AddSystemAttr.
                SetAttrInfo(categoryID, name, value, true);
              } //if name
            } //if NodeType==Element
          } //while xml
        }
        finally
        {
          // The reader is closed first; the outer finally then closes the stream, even when
          // parsing throws.
          if (x != null)
          {
            x.Close();
          }
        }
      }
      finally
      {
        fs.Close();
      }
    }

    /// <summary>
    /// Makes sure the scan executable is running. The named mutex shows whether it is up: the
    /// method starts the executable only when the mutex did not exist yet, then polls until some
    /// other owner holds it.
    /// </summary>
    void StartApplication()
    {
      Boolean trying;
      // With initiallyOwned true, this thread owns the mutex only when it was just created. If it
      // already existed, trying is false and no launch is attempted.
      Mutex mm = new Mutex(true, RemotingParams.APPLICATION_MUTEX, out trying);

      try
      {
        if (trying)
        {
          // The just-created mutex is released so that the starting application can take it; the
          // polling loop below depends on that.
          mm.ReleaseMutex();
          String pathToApplicationFolder = Path.GetDirectoryName(this.GetType().Assembly.CodeBase);
          // When the directory string starts with "file:\", those six characters are cut so that
          // Process.Start gets a plain file-system path.
          if (pathToApplicationFolder.StartsWith("file:\\")) // UNC share
          {
            pathToApplicationFolder = pathToApplicationFolder.Substring(6); // remove 'file:\', since Process.Start does not work with this.
          }
          pathToApplicationFolder = Path.Combine(pathToApplicationFolder, "LivelinkScan.exe");
          // The executable is expected to sit in the same folder as this assembly.
          Process.Start(pathToApplicationFolder);

          // 1200 polls with a 100 ms sleep give a startup wait of about 120 seconds.
          int maxTry = 1200;
          // WaitOne(0) succeeds while no one holds the mutex; the loop ends as soon as another
          // owner has taken it.
          while (mm.WaitOne(0, false))
          { //2 minutes should be enough...
            mm.ReleaseMutex(); //release what we just locked...
            // The check uses post-decrement, so the timeout is thrown on the 1201st successful
            // poll, after 1200 sleeps.
            if (maxTry-- == 0)
            {
              throw new ApplicationException(StringTable.GetString("TimeOutError"));
            }
            Thread.Sleep(100); //wait for the application to startup and lock the mutex!
          } //faster is not possible since the app might start up after we check the first time...
        }
      }
      finally
      {
        // Closing only drops this process's handle. The mutex object stays alive while the
        // application holds a handle to it.
        mm.Close();
      }
    }
  }
}
