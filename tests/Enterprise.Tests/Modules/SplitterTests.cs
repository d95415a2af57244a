using System.IO;
using DrabeTix.Splitter;
using Xunit;

namespace Enterprise.Tests
{
	public class SplitterTests
	{
		[Fact]
		public void SplitterStopsAtTheImagingLicenceCheck()
		{
			// Configure starts the image processing engine; the engine's licence is checked before
			// any project is loaded, and the stand-in engine has no licence to give.
			string folder = TestFiles.NewFolder();
			using (Splitter splitter = new Splitter())
			{
				var settings = new SplitterSettings { BaseDir = folder };
				FileLoadException e = Assert.Throws<FileLoadException>(() => splitter.Configure(settings));
				Assert.Contains("License is invalid", e.Message);
			}
		}
	}
}
