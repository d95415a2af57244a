/*
 * Exposes the admin client to COM under a fixed ProgId and GUID. COM creates objects through the
 * parameterless constructor, so setup happens afterwards in CreateAdminClient, which passes the
 * location and admin credentials to the base Create.
 */
using System;

using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    [ProgId("Dalmemex.Client.CSharp.DalmemexAdminClient"), Guid("2385342E-A93F-42eb-BFC8-BC662DEE94D3")]
    public class DalmemexAdminClient : DalmemexRichClient, IDalmemexAdminClient
    {
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public DalmemexAdminClient()
        {
            if (logger.IsDebugEnabled) logger.DebugFormat("DalmemexAdminClient constructed");
        }

        // For COM
        [ComVisible(true)]
        public void CreateAdminClient(string dalmemexLocation, string adminUserName, string adminPassword)
        {
            // Create runs before UserGroupWebService is read on the next line. The debug log
            // records the location and user name but not the password.
            base.Create(dalmemexLocation, adminUserName, adminPassword);
            IDalmemexUserGroup client = UserGroupWebService;
            if (logger.IsDebugEnabled) logger.DebugFormat("CreateAdminClient constructed: dalmemexLocation={0} adminUserName={1}", dalmemexLocation, adminUserName);
        }
    }
}
