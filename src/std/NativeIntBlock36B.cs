/*
 * Opaque 36-byte int-based native struct; UnsafeValueType asks the runtime to guard it against
 * buffer overruns.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeIntBlock36B
{
    private int data;
}
