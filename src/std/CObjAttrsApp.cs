/*
 * Opaque 376-byte native struct, reserved by size, with a single private long as placeholder
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 376)]
[NativeCppClass]
internal struct CObjAttrsApp
{
    private long data;
}
