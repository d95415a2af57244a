/*
 * Opaque 99-byte native block; UnsafeValueType asks the runtime to guard it against buffer
 * overruns like a fixed buffer.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 99)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock99
{
    private long data;
}
