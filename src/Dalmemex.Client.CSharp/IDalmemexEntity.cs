/*
 * Read-only, COM-visible contract for a directory entity: its identifiers, name, description,
 * object class and attributes.
 */
using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An interface that encapsulates an DALMEMEX entity
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("3273D9F0-E218-47bb-8B11-60D5CD65F44C")]
    public interface IDalmemexEntity
    {
        /// <summary>
        /// Marshals the attributes to COM as a SAFEARRAY of IUnknown pointers, so each element must
        /// be a COM-visible object.
        /// </summary>
        [return:MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)]
        object[] GetAttributes();
        string Description { get; }
        string EntryDN { get; }
        string Id { get; }
        string Name { get; }
        string ObjectClass { get; }
    };
}
