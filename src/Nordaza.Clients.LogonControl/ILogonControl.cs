using System;

namespace Nordaza.Clients.LogonControl
{
  /// <summary>
  /// Defines the methods, properties and events of the
  /// LogonControl ActiveX control.
  /// </summary>
  [System.Runtime.InteropServices.Guid("81B3C48D-8D2D-4711-807A-E4DDC7698367")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public interface ILogonControl
  {
    /// <summary>
    /// Specifies the server name for the connection
    /// to the UMS WebService or the server name for
    /// the connection to the Document Management Server.
    /// </summary>
    string Server { get; set; }

    /// <summary>
    /// Specifies the port number for the connection to the Ums WebService.
    /// </summary>
    int Port { get; set; }

    /// <summary>
    /// Specifies the user name for logging on.
    /// </summary>
    string UserName { get; set; }

    /// <summary>
    /// Specifies the password for logging on.
    /// </summary>
    string Password { get; set; }

    /// <summary>
    /// Specifies the domain for logging on.
    /// </summary>
    string Domain { get; set; }

    /// <summary>
    /// Returns the clientele for the currently logged on
    /// user or "" if there is no user currently logged on.
    /// </summary>
    string Clientele { get; }

    /// <summary>
    /// Returns the token of the currently logged on user
    /// or "" if there is no user currently logged on.
    /// </summary>
    string Token { get; }

    /// <summary>
    /// Specifies the stream containing the data for
    /// the icon resource.
    /// </summary>
    System.IO.Stream IconResourceStream { get; set; }

    /// <summary>
    /// Specifies the stream containing the data for
    /// the image resource.
    /// </summary>
    System.IO.Stream ImageResourceStream { get; set; }

    /// <summary>
    /// Specifies the title of the dialog for the
    /// interactive logon operation.
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// Specifies the handle of the icon resource.
    /// </summary>
    IntPtr IconHandle { get; set; }

    /// <summary>
    /// Specifies the handle of the image resource.
    /// </summary>
    IntPtr ImageHandle { get; set; }

    /// <summary>
    /// Perfoms an interactive logon operation by
    /// displaying a modal dialog.
    /// </summary>
    /// <param name="a_Parent">
    /// The handle of the parent window.
    /// </param>
    /// <param name="a_RetryCount">
    /// The number of times the user may try
    /// to logon before the operation fails.
    /// </param>
    /// <returns>
    /// True, if logon was successful, otherwise false.
    /// </returns>
    bool Logon(IntPtr a_Parent, int a_RetryCount);

    /// <summary>
    /// Performs a silent logon operation using the
    /// current server connection attributes.
    /// </summary>
    /// <returns>
    /// True, if logon was successful, otherwise false.
    /// </returns>
    bool SilentLogon();
  }
}
