/*
 * Wraps a native bool-list parameter. Value fetches the native vector, casts it to the common
 * object type and passes it to Param.toIObject, which yields the managed IBoolVector.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class BoolsImpl : DrabeTix.IdsKernel.ParamImpl, IdsKernel.IBools
	{
		public virtual IdsKernel.IBoolVector Value
		{
			get
			{
				IdsKernel.IBoolVector retval;
				unsafe
				{
					idskernel.Bools* pObj = NativeMethods.toBools(this);
					retval = DrabeTix.IdsKernel.Param.toIObject<IBoolVector>((idskernel.Object*)NativeMethods.Bools_getValue(pObj));

				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		public BoolsImpl() { }
	}
} 
