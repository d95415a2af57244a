/*
 * Opaque 8-byte native struct with a nested 24-byte Data_t type; both are sized by attribute and
 * expose no fields.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _bstr_t
{
    private long data;

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct Data_t
    {
        private long data;
    }
}
