namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Stands in when no progress display is given; every call is ignored.
	/// </summary>
	internal class NoProgress : IManualCommandProgress
	{
		#region IManualCommandProgress Members

		public void OnStart(int total)
		{
			// do nothing
		}

		public void Step()
		{
			// do nothing
		}

		public void OnFinish()
		{
			// do nothing
		}

		#endregion
	}
}
