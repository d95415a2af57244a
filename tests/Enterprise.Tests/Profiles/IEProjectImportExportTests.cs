using System.IO;
using System.Linq;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class IEProjectImportExportTests
	{
		/// <summary>
		/// A profile the project manager created goes out to an archive and comes back in under a
		/// new name, in another slot, with the archive's id rewritten to the slot's.
		/// </summary>
		[Fact]
		public void ExportedProfileIsImportedUnderANewName()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectManager manager = ProjectManager.Instance;
				ProjectDescriptor created = manager.CreateProject(new GenericApplicationStrategy(new CountryDisplayItem("United Kingdom", "en-GB")), "Letters");
				string archive = Path.Combine(TestFiles.NewFolder(), "Letters.zip");
				ProjectImportExportComponents components = new ProjectImportExportComponents { Application = true };
				int progress = 0;
				manager.Export(created, archive, components, false, percentage => progress = percentage);
				Assert.Equal(100, progress);
				Assert.True(File.Exists(archive));

				manager.Import(archive, "Copy", components, null, false, false);

				ProjectDescriptor imported = manager.GetProjectDescriptorByName("Copy", true);
				Assert.NotEqual(created.Id, imported.Id);
				Assert.True(imported.IsInUse);
				manager.Close();
				imported = ProjectManager.Instance.GetProjectDescriptorByName("Copy", true);
				Assert.IsType<GenericApplicationStrategy>(imported.Project.ApplicationStrategy);
				Assert.Equal("Generic", imported.Project.OutputChannels.Single().Id);
				Assert.True(File.Exists(imported.RdaProjectFile));
				Assert.NotEqual(created.RdaProjectFile, imported.RdaProjectFile);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}
