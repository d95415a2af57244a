/*
 * Opaque 80-byte native struct, public so GetAttrCont can return pointers to it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 80)]
[NativeCppClass]
public struct CAttrContainer
{
    private long data;
}
