/*
 * Opaque 36-byte native struct built on an int field, so it aligns to four bytes.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct NativeIntBlock36
{
    private int data;
}
