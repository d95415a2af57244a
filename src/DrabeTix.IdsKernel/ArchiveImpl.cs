/*
 * Declares an empty ObjectImpl subclass implementing IArchive, with all behaviour inherited and
 * FullTrust asserted.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ArchiveImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IArchive
	{
		public ArchiveImpl() { }
	}
} 
