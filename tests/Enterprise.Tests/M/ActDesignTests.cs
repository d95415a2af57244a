using Xunit;

namespace Enterprise.Tests
{
	public class ActDesignTests
	{
		// The design screens open in a workbench as the module manager creates them (analysis,
		// training, classes, repository samples); the module manager opens the class view with its
		// icon, and its analysis and samples report the repository that cannot be reached (no SQL
		// Server here) in a message box. The IDE plug-in that hosts them is group L's (143).
		[Fact]
		public void TheDesignScreensOpenInTheWorkbench()
		{
			string output;
			Assert.Equal(0, ConfigImporterTests.Run("ActDesignHost.exe", "xvfb-run", out output, null, TestFiles.NewFolder()));
			Assert.Contains("editor: Analysis (Analyze) of Invoices/Classify", output);
			Assert.Contains("editor: Training (Training) of Invoices/Classify", output);
			Assert.Contains("editor: Classes (ClassView) of Invoices/Classify", output);
			Assert.Contains("editor: Repository (RepositoryEditor) of Invoices/Classify", output);
			Assert.Contains("editor: ClassesACT Module 'Classify' (ClassView) of Invoices/Classify, 885x598, icon 16px", output);
			Assert.Contains("dialog: DrabeTix ACT", output);
			Assert.DoesNotContain("not opened", output);
		}
	}
}
