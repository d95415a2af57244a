// Stand-in for the Windows Installer custom action library: the installer session that a custom
// action gets, reduced to its log, and the results an action returns. The installer engine itself
// is not rebuilt; the log lines go to the writer the session is made with (standard error by default).
using System;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
	public enum ActionResult
	{
		Success,
		UserExit,
		Failure,
		Suspend,
		NotExecuted,
		SkipRemainingActions
	}

	public class Session
	{
		private readonly TextWriter log;

		public Session() : this(Console.Error)
		{
		}

		public Session(TextWriter log)
		{
			this.log = log;
		}

		public void Log(string msg)
		{
			log.WriteLine(msg);
		}

		public void Log(string format, params object[] args)
		{
			log.WriteLine(format, args);
		}
	}
}
