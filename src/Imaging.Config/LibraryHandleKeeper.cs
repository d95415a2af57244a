/*
 * Keeps one process-wide map from library name to native module handle, created lazily by
 * GetSingleton. Clear only drops that instance, so its handles must be freed first, as
 * ImgCfg_Clear does.
 */
using System;
using System.Collections.Generic;

namespace Imaging.Config
{
	internal class LibraryHandleKeeper
	{
		private Dictionary<string, IntPtr> libraryHandles;
		private static LibraryHandleKeeper g_GlobalLibraryHandleKeeper;

		private LibraryHandleKeeper()
		{
			libraryHandles = new Dictionary<string, IntPtr>();
		}

		public IntPtr GetLibraryHandle(string library)
		{
			if (libraryHandles.ContainsKey(library))
				return libraryHandles[library];
			return IntPtr.Zero;
		}

		/// <summary>
		/// Dictionary.Add throws on a name that is already stored; GetLibraryHandle returns
		/// IntPtr.Zero for names that are not stored.
		/// </summary>
		public void AddLibraryHandle(string library, IntPtr libraryHandle)
		{
			libraryHandles.Add(library, libraryHandle);
		}

		public static LibraryHandleKeeper GetSingleton()
		{
			if (g_GlobalLibraryHandleKeeper == null)
				g_GlobalLibraryHandleKeeper = new LibraryHandleKeeper();
			return g_GlobalLibraryHandleKeeper;
		}

		public ICollection<IntPtr> GetAllLibraryHandles()
		{
			return libraryHandles.Values;
		}

		public static void Clear()
		{
			g_GlobalLibraryHandleKeeper = null;
		}
	}
}
