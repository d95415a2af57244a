/*
 * Wraps a native resource database node. Its one-argument loadIcon calls the three-argument
 * overload with both extra arguments set to zero.
 */
using System.Security;
using System.Security.Permissions;
using System.Drawing;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ResourceDatabaseImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.IResourceDatabase
	{
		public virtual System.Drawing.Icon loadIcon(uint Id) {
			return loadIcon(Id, 0, 0);
		}

		public ResourceDatabaseImpl() { }
	}
} 
