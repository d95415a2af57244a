/*
 * Wraps a native link node. Target fetches the native node it points to and converts it through
 * NodeFactory.toIObject into a managed INode, keeping this wrapper alive across the call.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class LinkImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.ILink
	{
		public virtual IdsKernel.INode Target
		{
			get
			{
				IdsKernel.INode retval;
				unsafe
				{
					idskernel.Link* pObj = NativeMethods.toLink(this);
					retval = DrabeTix.IdsKernel.NodeFactory.toIObject<INode>((idskernel.Object*)NativeMethods.Link_getTarget(pObj));
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public LinkImpl() { }
	}
} 
