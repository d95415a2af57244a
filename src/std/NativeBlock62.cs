/*
 * Opaque 62-byte native block; UnsafeValueType asks the runtime to guard it against buffer
 * overruns like a fixed buffer.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 62)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock62
{
    private long data;
}
