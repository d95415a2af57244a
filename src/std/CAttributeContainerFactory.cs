/*
 * Opaque 8-byte native struct, one long wide, with no managed members of its own.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CAttributeContainerFactory
{
    private long data;
}
