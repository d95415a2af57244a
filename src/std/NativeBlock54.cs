/*
 * Opaque 54-byte native block; UnsafeValueType asks the runtime to guard it against buffer
 * overruns, much as it would a fixed buffer.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 54)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock54
{
    private long data;
}
