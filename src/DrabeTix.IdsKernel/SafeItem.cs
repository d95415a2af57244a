/*
 * Owns one IItem and calls its destroy method once, on the first Dispose. The item is either
 * passed in or created by class name through the application's factory database.
 */
using System;
using System.Security.Permissions;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace DrabeTix.IdsKernel
{
	public sealed class SafeItem<Kernel> : IDisposable where Kernel : IItem
	{
		private Kernel kernel;

		private bool disposed;

		public Kernel Item => kernel;

		public SafeItem(Kernel kernel)
		{
			disposed = false;
			this.kernel = kernel;
		}

		public SafeItem(IApplication application, string classType)
		{
			disposed = false;
			// Cast through object to Kernel, so an item of another type throws
			// InvalidCastException here; the Debug.Assert checks for null only in debug builds.
			kernel = (Kernel)(object)application.FactoryDatabase.Create(classType);
			Debug.Assert(kernel != null);
		}

		private void Release()
		{
			// Later Dispose calls return here, so destroy runs at most once per wrapper.
			if (disposed)
			{
				return;
			}
			disposed = true;
			Kernel val = kernel;
			if (val != null)
			{
				val.destroy();
			}
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
	}
}
