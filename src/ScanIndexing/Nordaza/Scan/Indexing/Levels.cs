namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Trace categories of the indexing: the severity levels ("n.LOGSEV") the trace listener reads.
	/// </summary>
	public static class Levels
	{
		public const string level1 = "1.LOGSEV";
		public const string level2 = "2.LOGSEV";
		public const string level3 = "3.LOGSEV";
		public const string level4 = "4.LOGSEV";
		public const string level5 = "5.LOGSEV";
		public const string level6 = "6.LOGSEV";
		public const string level7 = "7.LOGSEV";
	}

	/// <summary>Trace categories of the script hosts: errors, and the scripts they run.</summary>
	public static class LogSubSys
	{
		public const string ERROR = Levels.level2;
		public const string SCRIPT = Levels.level6;
	}
}
