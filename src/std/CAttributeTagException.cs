/*
 * Opaque 32-byte native struct; its length comes from the layout attribute, not its field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct CAttributeTagException
{
    private long data;
}
