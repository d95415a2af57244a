/*
 * Declares an empty NodeImpl subclass implementing ILibrary, with all behaviour inherited and
 * FullTrust asserted.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class LibraryImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.ILibrary
	{
		public LibraryImpl() { }
	}
} 
