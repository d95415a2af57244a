/*
 * Declares an empty NodeImpl subclass implementing IVersionDatabase, with all behaviour inherited
 * and FullTrust asserted.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class VersionDatabaseImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.IVersionDatabase
	{
		public VersionDatabaseImpl() { }
	}
} 
