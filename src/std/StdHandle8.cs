/*
 * Opaque 8-byte native struct in std, made public unlike most of its neighbours.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct StdHandle8
    {
        private long data;
    }
}
