using System;
using System.IO;
using System.ServiceProcess;
using DrabeTix.Diagnostics;

namespace DrabeTix.Runtime.HotFolders
{
	/// <summary>
	/// The hot spot service ("DrabeTixHotSpotService.exe"): starts the hot folder engine of this
	/// machine and stops it again. Usage: DrabeTixHotSpotService.exe [/x | -? | -help]; /x runs it
	/// as a console program until Enter is pressed.
	/// </summary>
	public class HotSpotService : ServiceBase
	{
		public HotSpotService()
		{
			ServiceName = "DrabeTix Hot Spot Service";
		}

		protected override void OnStart(string[] args)
		{
			Engine.Instance.Start();
		}

		protected override void OnStop()
		{
			Engine.Instance.Shutdown();
		}

		private static void Main()
		{
			if (CommandLineArguments.Parameters["?"] != null || CommandLineArguments.Parameters["help"] != null)
			{
				Console.WriteLine("usage: {0} [/x]", Path.GetFileName(CommandLineArguments.ProgramName));
				return;
			}
			HotSpotService service = new HotSpotService();
			if (CommandLineArguments.Parameters["x"] != null)
			{
				// run as console application
				service.OnStart(null);
				Console.WriteLine("Hot spot service started on port {0}. Press Enter to stop.", Engine.BasePort);
				Console.ReadLine();
				service.OnStop();
				Console.WriteLine("Hot spot service stopped.");
				return;
			}
			ServiceBase.Run(service);
		}
	}
}
