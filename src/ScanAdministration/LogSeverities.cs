namespace ScanAdministration
{
	/// <summary>
	/// The severities of the trace lines, as the category "N.LOGSEV" that the scan clients' trace
	/// listener writes: 2 errors, 3 warnings, 6 debugging details.
	/// </summary>
	internal static class LogSeverities
	{
		public const string LOGSEVERITY_ERROR = "2.LOGSEV";
		public const string LOGSEVERITY_WARNING = "3.LOGSEV";
		public const string LOGSEVERITY_DEBUG = "6.LOGSEV";
	}

	/// <summary>The exit codes of the program.</summary>
	internal enum ExitCode
	{
		SUCCESS = 0
	}
}
