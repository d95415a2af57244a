/*
 * Opaque 72-byte native struct in ATL, reserved as raw storage by its size.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 72)]
    [NativeCppClass]
    internal struct CAtlComModule
    {
        private long data;
    }
}
