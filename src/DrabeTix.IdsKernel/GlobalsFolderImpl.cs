/*
 * Gives a node the globals-folder interface by type alone, adding no members of its own to
 * NodeImpl.
 */
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class GlobalsFolderImpl : NodeImpl, IGlobalsFolder
	{
	}
}
