using System;
using System.Diagnostics;
using System.Management;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Implements some detail functions for the provided Process Class.
	/// </summary>
	public class ProcessExt
	{
		Process process;

		public ProcessExt(Process process)
		{
			this.process = process;
		}

		/// <summary>
		/// Returns the parent process.
		/// </summary>
		public Process ParentProcess
		{
			get
			{
				Process parentProcess = null;
				int parentpid = 0;
				// The query goes through WMI Win32_Process and throws if the process has already
				// exited.
				using (ManagementObject mo = new ManagementObject("win32_process.handle='" + process.Id.ToString() + "'"))
				{
					mo.Get();
					parentpid = Convert.ToInt32(mo["ParentProcessId"]);
				}
				// A parent id of 0 means no parent is recorded.
				if (parentpid == 0) return null;
				try
				{
					// The parent may have exited; in that case null is returned. Windows can also
					// reuse a process id, so the process found may not be the original parent.
					parentProcess = Process.GetProcessById(parentpid);
				}
				catch
				{
					// do nothing
				}
				return parentProcess;
			}//get

		}//ParentProcess			
	}//ProcessExt
}
