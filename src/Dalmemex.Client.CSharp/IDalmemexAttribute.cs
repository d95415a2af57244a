using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    [ComVisible(true)]
    public interface IDalmemexAttribute
    {
        string Id { get; }

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
        object[] GetValues();
    }
}
