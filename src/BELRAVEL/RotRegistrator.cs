using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BELRAVEL.Interop;

namespace BELRAVEL
{
    /// <summary>
    /// The <b>BELRAVEL.RotRegistrator</b> is used to register external classes/objects to the ROT and subsequent for late binding in the BELRAVEL scripting.
    /// </summary>
    /// <example>
    /// This VBScript have to be added to the task /Process/Task/Actions/Script.
    /// This script will register a COM-object (that is sopposed to support IDispatch) and register it to the ROT
    /// and that object can from that be acessed from other objects scripting i.e. belravel.documentws.Item("MyObject") .
    /// VBScript -example:
    /// <code>
    /// 
    /// 'Create the smartrx-object
    /// Dim smartrx
    /// Set smartrx = CreateObject("Lorvidex.SmartSdkRx.1.0")
    ///
    /// 'Have the SDKRx register it self in ROT and recive an id to be used when unregistering
    /// Dim RotRegId
    /// Set RotReg = CreateObject("BELRAVEL.RotRegistrator")
    /// RotRegId = RotReg.Register(smartrx, "Lorvidex.SmartSdkRx.1.0", "")
    ///
    /// 'These calls will clear and then add all dangerous methods to be used
    /// smartrx.ClearDangerousMethods
    /// smartrx.AddDangerousMethod "ConnectNamed"
    /// smartrx.AddDangerousMethod "ConnectIni"
    /// smartrx.AddDangerousMethod "Disconnect"
    /// smartrx.AddDangerousMethod "ConvertFile"
    /// smartrx.AddDangerousMethod "ConvertData"
    /// smartrx.AddDangerousMethod "ConvertFileWithEvent"
    /// smartrx.AddDangerousMethod "ConvertDataWithEvent"
    /// smartrx.AddDangerousMethod "CancelConvertFile"
    /// smartrx.AddDangerousMethod "GetMimeType"
    ///
    /// </code>
    /// </example>
    [Guid("60FAE3A9-EA92-4cc5-9E03-8CBDABE1FED7")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BELRAVEL.RotRegistrator")]
    public class RotRegistrator : IRotRegistrator
    {
        /// <summary>
        /// Class Id.
        /// </summary>
        public const string CLSID = "60FAE3A9-EA92-4cc5-9E03-8CBDABE1FED7";

        /// <summary>
        /// The <b>Register</b> function allows IDispatch -objects to regiser them self in ROT
        /// </summary>
        /// <param name="obj">The object that should be registered.</param>
        /// <param name="delim">The delimiter that should be used when registering the object i.e. ""!"".</param>
        /// <param name="item">The name of the item that the object should be registerd to i.e. ""MyObjectName"".</param>
        /// <returns>
        /// The returning value is the id segment that the SDK object will be registered within ROT as.
        /// you have to call UnRegister with this id to remove the object from ROT
        /// </returns>
        public int Register(object obj, string delim, string item)
        {
            // Get or Create ROT-Object
            BELRAVEL.Interop.Win32.CreateBindCtx(0, out IBindCtx bind);
            // Every failure returns 0, which is not a usable registration id.
            if (bind == null)
                return 0;

            bind.GetRunningObjectTable(out IRunningObjectTable rot);
            if (rot == null)
                return 0;

            // Create ItemMoniker
            IMoniker moniker = null;
            // CreateItemMoniker gets (delim, item) in that order. Register's own documentation
            // gives the delimiter first and the item name second.
            BELRAVEL.Interop.Win32.CreateItemMoniker(delim, item, out moniker);

            if (moniker == null)
                return 0;

            // Register Object in ROT
            int res = rot.Register(
                (int)ROTFLAGS.ROTFLAGS_REGISTRATIONKEEPSALIVE,
                obj,
                moniker);

            // Forcing a collection releases the runtime callable wrappers for the bind context,
            // the table and the moniker now, rather than waiting for a later collection.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            return res;
        }

        /// <summary>
        /// The <b>Unregister</b> function allows IDispatch -objects to be removed from ROT.
        /// </summary>
        /// <param name="id">The id that was received when the object was registered.</param>
        public void Unregister(int id)
        {
            // Get or Create ROT-Object
            BELRAVEL.Interop.Win32.CreateBindCtx(0, out IBindCtx bind);

            if (bind == null)
                return;

            bind.GetRunningObjectTable(out IRunningObjectTable rot);
            if (rot == null)
                return;

            // Unregister takes the value that Register returned. An id of 0 means registration
            // failed and has nothing to revoke.
            rot.Revoke(id);

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
    }
}
