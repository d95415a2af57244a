/*
 * Exposes a native bool vector to managed code. Each member converts this wrapper to its native
 * pointer with NativeMethods.toBoolVector, calls the matching native function, and then keeps the
 * wrapper alive. Enumeration is handed to IBoolEnumeratorImpl, which works over the same native
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class BoolVectorImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IBoolVector
	{
		public virtual uint Count
		{
			get
			{
				uint retval;
				unsafe
				{
					idskernel.BoolVector* pObj = NativeMethods.toBoolVector(this);
					retval = NativeMethods.BoolVector_getCount(pObj);
				}
				// Keeps this wrapper reachable until the native call has returned, so the
				// collector cannot reclaim it while the pointer taken from it is in use.
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public virtual void clear() {
			unsafe {
				idskernel.BoolVector* pObj = NativeMethods.toBoolVector(this);
				NativeMethods.BoolVector_clear(pObj);

			}
			System.GC.KeepAlive(this);
		}

		public virtual bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.BoolVector* pObj = NativeMethods.toBoolVector(this);
					retval = NativeMethods.BoolVector_isEmpty(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		public virtual IEnumerator GetEnumerator() {
			IEnumerator retval;
			unsafe {
				idskernel.BoolVector* pObj = NativeMethods.toBoolVector(this);
				// The enumerator receives the raw native pointer, not this wrapper.
				retval = new DrabeTix.IdsKernel.IBoolEnumeratorImpl(pObj);
			};
			System.GC.KeepAlive(this);
			return retval;
		}
		public BoolVectorImpl() { }
	}
} 
