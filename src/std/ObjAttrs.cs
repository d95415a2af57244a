/*
 * Declares three opaque native structs: an 8-byte block, a 64-byte block built on a short and
 * guarded by UnsafeValueType, and a 112-byte block in std.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeBlock8B
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass, UnsafeValueType]
internal struct _IMAGE_DOS_HEADER
{
    private short data;
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 112), NativeCppClass]
    internal struct StdBlock112
    {
        private long data;
    }
}
