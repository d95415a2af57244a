/*
 * Extends CarrierImpl with a one-argument checkRequirement that calls the two-argument overload
 * with false as its second argument.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class WorkCarrierImpl : DrabeTix.IdsKernel.CarrierImpl, IdsKernel.IWorkCarrier
	{
		public virtual void checkRequirement(IOperator Operator) {
			checkRequirement(Operator, false);
		}

		public WorkCarrierImpl() { }
	}
} 
