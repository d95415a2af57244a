/*
 * Opaque 8-byte native record in ATL whose static ProcessBlock only forwards the record pointer it
 * is given to Module1.xw.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeRecord
    {
        private long data;

        [SpecialName]
        public static unsafe void ProcessBlock(NativeRecord* record)
        {
            Module1.xw(record);
        }
    }
}
