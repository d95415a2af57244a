/*
 * Starts the idis runtime in the constructor, then attaches and registers the object returned by
 * idis_SystemImpl_getInstance. Application asks the runtime for the application object. Dispose
 * detaches and unregisters that same object before terminating the runtime. Release keeps no flag
 * of its own, so ApplicationManager's destroyed flag is what limits it to one call.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	internal class ApplicationFinder : IDisposable
	{
		public unsafe IApplication Application
		{
			get
			{
				IApplication result = Module1.idis_Application_create(Module1.idis_Application_getInstance());
				// Keeps this finder reachable until the native calls above have returned.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe ApplicationFinder()
		{
			if (!Module1.idis_idis_init())
			{
				throw new Exception("Initializing idis failed.");
			}
			Module1.idis_System_attach(Module1.idis_SystemImpl_getInstance());
			Module1.idis_System_registerObject(Module1.idis_SystemImpl_getInstance());
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe void Release()
		{
			Module1.idis_System_detach(Module1.idis_SystemImpl_getInstance());
			Module1.idis_System_unregisterObject(Module1.idis_SystemImpl_getInstance());
			Module1.idis_idis_term();
		}
	}
}
