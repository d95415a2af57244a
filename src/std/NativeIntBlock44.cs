/*
 * Opaque 44-byte native struct built on an int field, not a long.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct NativeIntBlock44
{
    private int data;
}
