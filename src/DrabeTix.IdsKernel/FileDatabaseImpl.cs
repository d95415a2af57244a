/*
 * Exposes a native file database node. removeFiles forwards straight to native code, and each of
 * the three path properties fetches a native character string and copies it into a new managed
 * string.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class FileDatabaseImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.IFileDatabase
	{
		public virtual void removeFiles() {
			unsafe {
				idskernel.FileDatabase* pObj = NativeMethods.toFileDatabase(this);
				NativeMethods.FileDatabase_removeFiles(pObj);

			}
			System.GC.KeepAlive(this);
		}
		
		public virtual string ModulePath
		{
			get
			{
				string retval;
				unsafe
				{
					idskernel.FileDatabase* pObj = NativeMethods.toFileDatabase(this);
					char* lpsz = NativeMethods.FileDatabase_getModulePath(pObj);
					// The string constructor copies characters up to the terminating null, so the
					// returned string no longer depends on the native buffer; TempPath and
					// PathSeparator work the same way.
					retval = new string(lpsz);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public virtual string TempPath
		{
			get
			{
				string retval;
				unsafe
				{
					idskernel.FileDatabase* pObj = NativeMethods.toFileDatabase(this);
					char* lpsz = NativeMethods.FileDatabase_getTempPath(pObj);
					retval = new string(lpsz);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
		
		public virtual string PathSeparator
		{
			get
			{
				string retval;
				unsafe
				{
					idskernel.FileDatabase* pObj = NativeMethods.toFileDatabase(this);
					char* lpsz = NativeMethods.FileDatabase_getPathSeparator(pObj);
					retval = new string(lpsz);
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}

		public FileDatabaseImpl() { }
	}
} 
