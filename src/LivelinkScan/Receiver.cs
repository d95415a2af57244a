/*
 * The server side of the launch handoff. RegisterHttpChannel opens an HTTP remoting channel on the
 * loopback address, on the first free port from RemotingParams.BasePort, and publishes that port
 * in the session memory-mapped file for Launcher.GetUrl. Launcher calls ExecuteTCP, ExecuteHTTP or
 * ExecuteHTTPS through a proxy. Each method turns its arguments into an ExecuteEventArgs, decodes
 * HTTP Basic credentials where given, and raises ExecuteEventHandler. The handler may set the
 * window handle, which goes back to the caller.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using Nordaza.Clients.CommonLibrary;
using System.Text;
using LivelinkScan;
using System.Security;
using Nordaza.Scan.App;

namespace LivelinkScan
{
  /// <summary>
  /// Remoting object that passes launch requests on to the scan application.
  /// </summary>
  public class Receiver : MarshalByRefObject
  {
    /// <summary>
    /// Tries up to 501 ports, from BasePort to BasePort+500 inclusive, and keeps the first one that
    /// registers. With a base of 11990 the range is 11990 through 12490.
    /// </summary>
    public static void RegisterHttpChannel()
    {
      int basePort = RemotingParams.BasePort;
      int maxPort = basePort + 500;
      int port = basePort;
      bool initialized = false;
      for (port = basePort; port <= maxPort; port++)
      {
        try
        {
          IDictionary channelProperties = new Hashtable();
          channelProperties["port"] = port;
          // Binding to the loopback address means that only processes on this machine can reach
          // the channel.
          channelProperties["bindTo"] = IPAddress.Loopback.ToString();
          ChannelServices.RegisterChannel(new HttpChannel(channelProperties, null, null), false);
          initialized = true;
        }
        catch (Exception e)
        {
          Trace.WriteLine(string.Format("LivelinkScan remoting: Skip port {0}. {1}", port.ToString(), e.Message), "6.LOGSEV");
          // A failed registration, for example because the port is taken, is traced and the next
          // port is tried. Success falls through to break, so port keeps the number that worked.
          continue;
        }
        break;
      }
      // initialized is set only after a successful registration. Without it, the post-loop value
      // of port (maxPort+1) would look like a result.
      if (!initialized)
      {
        string msgErr = string.Format(StringTable.GetString("NoAccessiblePort"), basePort, maxPort);
        Trace.WriteLine(msgErr, "2.LOGSEV");
        throw new Exception(msgErr);
      }
      else
      {
        Trace.WriteLine("LivelinkScan remoting: use port " + port.ToString(), "4.LOGSEV");
      }

      try
      {
        // Writing the port is what lets Launcher find the channel. A failure here is only traced,
        // so the channel stays registered, but clients' ReadPort calls will time out.
        LivelinkScanSessionMemoryMappedFile.WritePort(port);
      }
      catch (Exception e)
      {
        Trace.WriteLine("Exception writing OAWD port info. " + e.Message, "2.LOGSEV");
      }
    }

    /// <summary>By overriding InitializeLifetimeService the object can be remotely accessed forever.</summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    /// <summary>This is the event each caller should handle.</summary>
    public event LivelinkExecuteEventHandler ExecuteEventHandler;

    /// <summary>Executes with TCP protocol.</summary>
    /// <param name="a_bstrServer">server.</param>
    /// <param name="a_nPort">port.</param>
    /// <param name="a_bstrUserName">username.</param>
    /// <param name="a_bstrPassword">password.</param>
    /// <param name="a_nFolderID">folderID.</param>
    /// <param name="a_nFolderVolID">folder volumeID.</param>
    /// <param name="a_bstrNameScript">Document Name Script.</param>
    /// <param name="a_attributes">List of system attributes.</param>
    public IntPtr ExecuteTCP(
      string a_bstrServer, Int16 a_nPort,
      string a_bstrUserName, SecureString a_bstrPassword,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript,
      Attributes a_attributes)
    {
      // Stays zero if there is no subscriber or the handler does not set it.
      IntPtr windowHandle = IntPtr.Zero;

      if (ExecuteEventHandler != null)
      {
        // The TCP launch has no cgi script, cookies or certificate, so those are null, and the
        // HTTP credentials are empty. The ArrayList of boxed Attribute values is copied into a
        // typed Attribute[] for the handler.
        ExecuteEventHandler(new ExecuteEventArgs(
          Protocol.TCP,
          a_bstrServer,
          a_nPort,
          null,
          null,
          null,
          a_bstrUserName,
          a_bstrPassword,
          false,
          null,
          a_nFolderID,
          a_nFolderVolID,
          a_bstrNameScript,
          "",
          new SecureString(),
          a_attributes.attributeArrayList.ToArray(typeof(Attribute)) as Attribute[]),
          ref windowHandle);
      }

      return windowHandle;
    }

    /// <summary>Executes with HTTP protocol.</summary>
    /// <param name="a_bstrServer">server.</param>
    /// <param name="a_nPort">port.</param>
    /// <param name="a_bstrCgiScript">path to receiving script.</param>
    /// <param name="a_bstrCookie">dalmemex authentification cookie.</param>
    /// <param name="a_bstrTPTCookie">DALMEMEX browser cookie (same as cookie).</param>
    /// <param name="a_nFolderID">folderID.</param>
    /// <param name="a_nFolderVolID">folder volumeID.</param>
    /// <param name="a_bstrNameScript">Document Name Script.</param>
    /// <param name="a_bstrAuthHash">authentification data (e.g. login.ini content).</param>
    /// <param name="a_attributes">List of system attributes.</param>
    public IntPtr ExecuteHTTP(
      string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash,
      Attributes a_attributes)
    {
      IntPtr windowHandle = IntPtr.Zero;
      String username = "";
      SecureString password = new SecureString();

      // An empty auth hash means no HTTP credentials: the user name stays empty and the password
      // is an empty SecureString.
      if (a_bstrAuthHash.Length > 0)
      {
        // The expected form is "<scheme> <data>". Only the first two space-separated parts are
        // used.
        String[] authHashSplit = a_bstrAuthHash.Split(' ');
        if (authHashSplit[0] == "Basic")
        { // Basic Authentification
          ASCIIEncoding encoder = new ASCIIEncoding();
          // The Base64 data is decoded as ASCII and split at the first colon only, so a password
          // may itself contain colons. For example, "user:a:b" gives user name "user" and password
          // "a:b".
          String[] authSplit = encoder.GetString(Convert.FromBase64String(authHashSplit[1])).Split(new char[] { ':' }, 2);
          username = authSplit[0];
          password = authSplit[1] != null ? SecureStringHelper.CreateSecureString(authSplit[1].ToCharArray()) : null;
        }
        else if (authHashSplit[0] != "Negotiate"
                 && authHashSplit[0] != "NTLM"
                 && authHashSplit[0] != "Oblix")
        { // SSO Authentification
          // Negotiate, NTLM and Oblix are accepted without extracting credentials. Any other
          // scheme aborts the launch before the handler is raised.
          throw new ApplicationException(string.Format(StringTable.GetString("UnsupportedHTTP"), authHashSplit[0]));
        }
      }

      // The handler runs in the process that subscribed to the event. Its windowHandle result
      // comes back to the remote caller as this method's return value.
      if (ExecuteEventHandler != null)
      {
        ExecuteEventHandler(new ExecuteEventArgs(
          Protocol.HTTP,
          a_bstrServer,
          a_nPort,
          a_bstrCgiScript,
          a_bstrCookie,
          a_bstrTPTCookie,
          "",
          new SecureString(),
          false,
          null,
          a_nFolderID,
          a_nFolderVolID,
          a_bstrNameScript,
          username,
          password,
          a_attributes.attributeArrayList.ToArray(typeof(Attribute)) as Attribute[]),
          ref windowHandle);
      }

      return windowHandle;
    }

    /// <summary>Executes with HTTPS protocol.</summary>
    /// <param name="a_bstrServer">server.</param>
    /// <param name="a_nPort">port.</param>
    /// <param name="a_bstrCgiScript">path to receiving script.</param>
    /// <param name="a_bstrCookie">dalmemex authentification cookie.</param>
    /// <param name="a_bstrTPTCookie">DALMEMEX browser cookie (same as cookie).</param>
    /// <param name="a_bVerifyServerCert">RUE if SSL peer authentication should be performed.</param>
    /// <param name="a_bstrCertPath">SSL certificate path.</param>
    /// <param name="a_nFolderID">folderID.</param>
    /// <param name="a_nFolderVolID">folder volumeID.</param>
    /// <param name="a_bstrNameScript">Document Name Script.</param>
    /// <param name="a_bstrAuthHash">authentification data (e.g. login.ini content).</param>
    /// <param name="a_attributes">List of system attributes.</param>
    public IntPtr ExecuteHTTPS(
      string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Boolean a_bVerifyServerCert, String a_bstrCertPath,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash,
      Attributes a_attributes)
    {
      IntPtr windowHandle = IntPtr.Zero;
      String username = "";
      SecureString password = new SecureString();

      if (a_bstrAuthHash.Length > 0)
      {
        String[] authHashSplit = a_bstrAuthHash.Split(' ');
        if (authHashSplit[0] == "Basic")
        { // Basic Authentification
          ASCIIEncoding encoder = new ASCIIEncoding();
          String[] authSplit = encoder.GetString(Convert.FromBase64String(authHashSplit[1])).Split(new char[] { ':' }, 2);
          username = authSplit[0];
          password = authSplit[1] != null ? SecureStringHelper.CreateSecureString(authSplit[1].ToCharArray()) : null;
        }
        else
        {
          // Over HTTPS only Basic is accepted. A non-empty auth hash with any other scheme throws,
          // unlike the HTTP path.
          throw new ApplicationException(string.Format(StringTable.GetString("UnsupportedHTTPBasicOnly"), authHashSplit[0]));
        }
      }

      // The certificate settings are passed through unchanged, and the HTTPS case is the only one
      // that forwards a_bVerifyServerCert and a_bstrCertPath.
      if (ExecuteEventHandler != null)
      {
        ExecuteEventHandler(new ExecuteEventArgs(
          Protocol.HTTPS,
          a_bstrServer,
          a_nPort,
          a_bstrCgiScript,
          a_bstrCookie,
          a_bstrTPTCookie,
          "",
          new SecureString(),
          a_bVerifyServerCert,
          a_bstrCertPath,
          a_nFolderID,
          a_nFolderVolID,
          a_bstrNameScript,
          username,
          password,
          a_attributes.attributeArrayList.ToArray(typeof(Attribute)) as Attribute[]),
          ref windowHandle);
      }

      return windowHandle;
    }
  }
}
