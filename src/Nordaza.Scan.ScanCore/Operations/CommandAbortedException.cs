using System;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Thrown by AbstractCommand.throwIfAborted when the scan operator cancels a running command.
	/// </summary>
	public class CommandAbortedException : ApplicationException
	{
		public CommandAbortedException() : base("The command was aborted.")
		{
		}
	}
}
