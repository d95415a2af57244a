/*
 * Declares an empty ObjectImpl subclass implementing IExportStream, with all behaviour inherited
 * and FullTrust asserted.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ExportStreamImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IExportStream
	{
		public ExportStreamImpl() { }
	}
} 
