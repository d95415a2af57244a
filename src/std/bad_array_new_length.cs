/*
 * Opaque 24-byte native struct in std; its length comes from the layout attribute, not from its
 * long field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct bad_array_new_length
    {
        private long data;
    }
}
