/*
 * Wraps a native event. Hint fetches the event's native hint object and converts it through
 * EventFactory.toIObject into a managed IQueryHint, keeping the wrapper alive across the native
 * call.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class EventImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IEvent
	{
		public virtual IdsKernel.IQueryHint Hint
		{
			get
			{
				IdsKernel.IQueryHint retval;
				unsafe
				{
					idskernel.Event* pObj = NativeMethods.toEvent(this);
					retval = DrabeTix.IdsKernel.EventFactory.toIObject<IQueryHint>((idskernel.Object*)NativeMethods.Event_getHint(pObj));
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public EventImpl() { }
	}
} 
