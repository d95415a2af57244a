/*
 * Reads and writes the state of a native command UI object: the Enable, Check and Title flags, a
 * numeric Id, and a read-only Modified flag. Every accessor converts this wrapper with
 * NativeMethods.toCmdUI, makes a single native call, and then keeps the wrapper alive until that
 * call returns. Nothing is cached on the managed side, so each read reflects the native state at
 * that moment.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class CmdUIImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.ICmdUI
	{
		public virtual bool Enable
		{
			// Booleans cross the native boundary as one byte, which this attribute and its setter
			// counterparts declare.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					retval = NativeMethods.CmdUI_getEnable(pObj);
				}
				// Holds the wrapper reachable until the native pointer taken from it is no longer
				// used.
				System.GC.KeepAlive(this);
				return retval;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					NativeMethods.CmdUI_setEnable(pObj, value);
				}
				System.GC.KeepAlive(this);
			}
		}
		
		public virtual bool Check
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					retval = NativeMethods.CmdUI_getCheck(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					// Unlike the other setters, Check hands the native call an integer rather than
					// the bool itself: 1 for true, 0 for false.
					NativeMethods.CmdUI_setCheck(pObj, value ? 1 : 0);
				}
				System.GC.KeepAlive(this);
			}
		}
		
		public virtual bool Title
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					retval = NativeMethods.CmdUI_getTitle(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					NativeMethods.CmdUI_setTitle(pObj, value);
				}
				System.GC.KeepAlive(this);
			}
		}
		
		public virtual uint Id
		{
			get
			{
				uint retval;
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					// Id passes through unchanged as an unsigned 32-bit value in both directions.
					retval = NativeMethods.CmdUI_getId(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			set
			{
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					NativeMethods.CmdUI_setId(pObj, value);
				}
				System.GC.KeepAlive(this);
			}
		}
		
		public virtual bool Modified
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.CmdUI* pObj = NativeMethods.toCmdUI(this);
					retval = NativeMethods.CmdUI_isModified(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}

		public CmdUIImpl() { }
	}
} 
