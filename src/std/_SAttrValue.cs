/*
 * Opaque 24-byte native struct; its length comes from the layout attribute, not its field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _SAttrValue
{
    private long data;
}
