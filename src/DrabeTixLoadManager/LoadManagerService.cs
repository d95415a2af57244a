using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// The start of the Load Manager service ("DrabeTix Load Manager"): runs the load manager
	/// application on this thread's message loop until the application is shut down.
	/// Arguments: [-port:portNumber] [-config:configFile] [-name:displayName].
	/// </summary>
	internal static class LoadManagerService
	{
		[STAThread]
		private static void Main()
		{
			Thread.CurrentThread.Name = "Main";
			// As a service does, the manager works in its own folder: it looks for the service types
			// there ("."), and the cluster node workers it starts load them from there.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			ConfigureTracing();
			GCController.Create();

			// The application marshals its work onto the thread of this control; its shutdown
			// ends the message loop below.
			Control synchronizer = new Control();
			synchronizer.CreateControl();
			IntPtr handle = synchronizer.Handle;

			Thread starter = new Thread(delegate()
			{
				DrabeTix.Cluster.Application.TheApplication.Start(synchronizer);
				// Queued behind the configuration that Start leaves pending.
				synchronizer.BeginInvoke(new MethodInvoker(delegate()
				{
					Console.WriteLine("Load Manager \"{0}\" running at {1}", DrabeTix.Cluster.Application.TheApplication.DisplayName, DrabeTix.Cluster.Application.TheApplication.Url);
				}));
			});
			starter.Start();
			System.Windows.Forms.Application.Run();
			Console.WriteLine("Load Manager stopped.");
			TraceManager.Shutdown();
		}

		private static void ConfigureTracing()
		{
			TraceConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(TraceManager.RootPath, "DrabeTixLoadManager.traceconfig")));
			foreach (DrabeTix.Diagnostics.Tracing.TraceListener listener in ((Tracer)TraceManager.RootTracer).Listeners)
			{
				if (listener is FileTraceListener)
					return;
			}
			RollingFileTraceListener file = new RollingFileTraceListener();
			file.Name = "file";
			file.File = Path.Combine(TraceManager.RootPath, "DrabeTixLoadManager/DrabeTixLoadManager.log");
			file.ActivateOptions();
			((Tracer)TraceManager.RootTracer).Listeners.Add(file);
		}
	}
}
