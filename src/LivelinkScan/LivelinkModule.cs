using System;
using System.Runtime.InteropServices;
using System.Security;

namespace LivelinkScan
{
  /// <summary> interface defines the Livelink Module,
  /// a module that can be used to export the scan to the application </summary>
  [Guid("6DC22A65-D743-43E0-A6C3-00AE711627F2"), ComVisible(true)]
  public interface ILivelinkScanLauncher
  {
    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="a_bstrServer">Livelink/ECM Server hostname.</param>
    /// <param name="a_nPort">Server Port on which the Session-Manager runs.</param>
    /// <param name="a_bstrUserName">UserName used to connect to Livelink/ECM.</param>
    /// <param name="a_bstrPassword">Password used to connect to Livelink/ECM.</param>
    /// <param name="a_nFolderID">FolderID.</param>
    /// <param name="a_nFolderVolID">FolderVolID.</param>
    /// <param name="a_bstrNameScript">DocumentNameScript.</param>
    void ExecuteTCP(string a_bstrServer, Int16 a_nPort, string a_bstrUserName, SecureString a_bstrPassword, Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript);

    /// <summary>Clears all system attributes</summary>
    void ClearSystemAttrs();
    /// <summary>Adds a system attribute.</summary>
    /// <param name="a_bstrAttrName">Attribute name.</param>
    /// <param name="a_varAttrValue">Attribute value.</param>
    void AddSystemAttr(String a_bstrAttrName, Object a_varAttrValue);
    /// <summary>Adds a system attribute with the value of the specified scan attribute.</summary>
    /// <param name="a_bstrAttrName">Attribute name.</param>
    /// <param name="a_bstrScanAttrName">scan Attribute name.</param>
    void AddSystemAttrFromScanAttr(String a_bstrAttrName, String a_bstrScanAttrName);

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
    void ExecuteHTTP(string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash);

    /// <summary>Sets additional attribute information for a system attribute.</summary>
    void SetAttrInfo(Int64 a_categoryID, String a_bstrAttrName, String a_initScript, Boolean a_editable);

    /// <summary>Launches the ENTERPRISESCAN Application with the specified service.</summary>
    /// <param name="a_bstrServer">Livelink/ECM Server hostname.</param>
    /// <param name="a_nPort">Server Port on which the Session-Manager runs.</param>
    /// <param name="a_bstrCgiScript">http/s access likn.exe.</param>
    /// <param name="a_bstrCookie">http authentification cookie.</param>
    /// <param name="a_bstrTPTCookie">http termporary authentification cookie (same as cookie).</param>
    /// <param name="a_bVerifyServerCert">TRUE if SSL peer authentication should be performed.</param>
    /// <param name="a_bstrCertPath">SSL certificate path</param>
    /// <param name="a_nFolderID">FolderID.</param>
    /// <param name="a_nFolderVolID">FolderVolID.</param>
    /// <param name="a_bstrNameScript">DocumentNameScript.</param>
    /// <param name="a_bstrAuthHash">HTTP/HTTP login.ini authentification cookie.</param>
    void ExecuteHTTPS(string a_bstrServer, Int16 a_nPort, String a_bstrCgiScript, string a_bstrCookie, string a_bstrTPTCookie,
      Boolean a_bVerifyServerCert, String a_bstrCertPath,
      Int64 a_nFolderID, Int64 a_nFolderVolID, String a_bstrNameScript, String a_bstrAuthHash);
  }

  /// <summary>Type of protocol used by EnterpriseScan, to archive content.</summary>
  public enum Protocol
  {
    /// <summary>TCP protocol.</summary>
    TCP = 0,
    /// <summary>HTTP protocol.</summary>
    HTTP = 1,
    /// <summary>HTTPS protocol.</summary>
    HTTPS = 2,
  }

  /// <summary>Launch Event</summary>
  public delegate void LivelinkExecuteEventHandler(ExecuteEventArgs e, ref IntPtr windowHandle);
}
