/*
 * Opaque 16-byte native struct with explicit layout, its long at offset zero.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Explicit, Size = 16)]
[NativeCppClass]
internal struct _AV
{
    [FieldOffset(0)]
    private long data;
}
