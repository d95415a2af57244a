using System;
using System.IO;

namespace Enterprise.Tests
{
	/// <summary>
	/// Fresh folders for the files a test writes.
	/// </summary>
	static class TestFiles
	{
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "Enterprise.Tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
