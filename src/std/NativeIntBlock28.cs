/*
 * Opaque 28-byte native struct built on an int field, not a long.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeIntBlock28
{
    private int data;
}
