namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// The categories of the client's trace lines: the severity, then "LOGSEV", read by CCTraceListener.
	/// </summary>
	public static class LogLevel
	{
		public const string LOGERROR = "2.LOGSEV";
		public const string LOGWARNING = "3.LOGSEV";
		public const string LOGINFO = "4.LOGSEV";
		public const string LOGDEBUG = "7.LOGSEV";
	}
}
