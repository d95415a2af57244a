/*
 * Opaque 112-byte native struct whose contents are not read field by field in managed code.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 112)]
[NativeCppClass]
internal struct CArchive
{
    private long data;
}
