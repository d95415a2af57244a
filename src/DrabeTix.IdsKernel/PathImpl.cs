/*
 * Wraps a native path parameter. Value returns a managed copy of the native string, and the
 * AllowAbsolute and FileMustExist flags are read and written straight through to native code.
 * DirImpl and FileImpl derive from it and change only the property descriptor.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class PathImpl : DrabeTix.IdsKernel.ParamImpl, IdsKernel.IPath
	{
		public virtual string Value
		{
			get
			{
				string retval;
				unsafe
				{
					idskernel.Path* pObj = NativeMethods.toPath(this);
					char* lpsz = NativeMethods.Path_getValue(pObj);
					// Copies characters up to the terminating null, so the returned string does
					// not depend on the native buffer.
					retval = new string(lpsz);
				}
				// Keeps the wrapper reachable until the native pointer taken from it is no longer
				// needed.
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public virtual bool AllowAbsolute
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.Path* pObj = NativeMethods.toPath(this);
					retval = NativeMethods.Path_getAllowAbsolute(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				unsafe
				{
					idskernel.Path* pObj = NativeMethods.toPath(this);
					NativeMethods.Path_setAllowAbsolute(pObj, value);
				}
				System.GC.KeepAlive(this);
			}
		}
		
		public virtual bool FileMustExist
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retval;
				unsafe
				{
					idskernel.Path* pObj = NativeMethods.toPath(this);
					retval = NativeMethods.Path_getFileMustExist(pObj);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				unsafe
				{
					idskernel.Path* pObj = NativeMethods.toPath(this);
					NativeMethods.Path_setFileMustExist(pObj, value);
				}
				System.GC.KeepAlive(this);
			}
		}

		public PathImpl() { }
	}
} 
