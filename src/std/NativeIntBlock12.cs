/*
 * Opaque 12-byte native struct built on an int field, so it aligns to four bytes.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeIntBlock12
{
    private int data;
}
