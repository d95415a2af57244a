namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// The explicit numbers keep each value fixed even if members are reordered.
    /// </summary>
    public enum LoginSource
    {
        // The connection type pertains to 'connectionstring'. Neither SNC nor ssouser= must be given in the connectionstring.
        ConnectionStringDirect =0,
        // The connection type pertains to selecting a server entry from SAPUILandscape.xml, SAPLogon.ini or SAPGUI.INI
        CopyFromSapLogin = 1
    }
}
