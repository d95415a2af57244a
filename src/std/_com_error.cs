/*
 * Opaque 32-byte native struct whose contents are fixed only by size.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct _com_error
{
    private long data;
}
