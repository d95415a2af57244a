/*
 * Opaque 16-byte native struct; the declared Size covers more than its one long field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CDumpContext
{
    private long data;
}
