/*
 * Creates one process-wide ApplicationFinder and its application object in the static constructor,
 * which runs on first use of the class. They are disposed once, when the process exits or the app
 * domain unloads, and after that Application returns null. If the finder's constructor throws,
 * type initialization fails and later uses of the class raise TypeInitializationException.
 */
using System;

namespace DrabeTix.IdsKernel
{
	public class ApplicationManager
	{
		private static ApplicationFinder applicationFinder;

		private static IApplication application;

		private static bool destroyed;

		public static IApplication Application => application;

		static ApplicationManager()
		{
			destroyed = false;
			AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
			AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
			applicationFinder = new ApplicationFinder();
			application = applicationFinder.Application;
		}

		private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
		{
			Destroy();
		}

		private static void CurrentDomain_DomainUnload(object sender, EventArgs e)
		{
			Destroy();
		}

		private static void Destroy()
		{
			// Both events may fire, so the flag turns the second call into a no-op and the finder
			// is disposed only once.
			if (!destroyed)
			{
				destroyed = true;
				applicationFinder?.Dispose();
				applicationFinder = null;
				application = null;
				AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
				AppDomain.CurrentDomain.DomainUnload -= CurrentDomain_DomainUnload;
			}
		}
	}
}
