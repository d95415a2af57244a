/*
 * Opaque 376-byte native struct whose layout is fixed only by its declared size.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 376)]
[NativeCppClass]
internal struct CWinApp
{
    private long data;
}
