/*
 * Declares an empty NodeImpl subclass implementing ICarrier, with all behaviour inherited;
 * WorkCarrierImpl derives from it.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class CarrierImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.ICarrier
	{
		public CarrierImpl() { }
	}
} 
