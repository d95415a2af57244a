/*
 * Declares an empty ObjectImpl subclass implementing IMenu; all behaviour comes from the base
 * class.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class MenuImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IMenu
	{	
		public MenuImpl() { }
	}
} 
