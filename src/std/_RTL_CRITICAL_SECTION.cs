/*
 * Opaque 40-byte native struct whose contents are fixed only by size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct _RTL_CRITICAL_SECTION
{
    private long data;
}
