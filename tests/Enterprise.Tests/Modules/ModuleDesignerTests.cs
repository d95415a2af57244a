using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrabeTix.Modules.Art;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class ModuleDesignerTests
	{
		// The sitemap project creates the voter's settings editor (named by the module's
		// ComponentDesigner attribute) with the component's settings; a change in it is saved into
		// the sitemap and read back by a new project.
		[Fact]
		public void SitemapProjectOpensTheVoterDesignerAndSavesItsChange()
		{
			NormDesignerTests.EnsureDisplay();
			string file = Path.Combine(TestFiles.NewFolder(), "Votes.sitemap");
			File.WriteAllText(file,
				"<sitemap version='3.0'><components>" +
				"<component name='Votes' src='DrabeTix.Modules.Transformers.VoterTransformer' assembly='DrabeTix.Modules.dll'>" +
				"<settings><VoterTransformerSettings><DefaultVoterItem><VotingMode>OnlyArt</VotingMode><Confidence>70</Confidence></DefaultVoterItem></VoterTransformerSettings></settings>" +
				"</component></components><pipelines /></sitemap>");
			SitemapProject project = new SitemapProject(file);
			IComponentDescriptor votes = project.Sitemap.getComponentDescriptor("Votes");

			VoterTransformerDesigner designer = Assert.IsType<VoterTransformerDesigner>(project.GetSettingEditor(votes));
			using (Form form = new Form())
			{
				form.Controls.Add(designer);
				form.Show();
				Application.DoEvents();
				Assert.Equal("OnlyArt", designer.Controls.OfType<ComboBox>().Single().SelectedItem);
				designer.Controls.OfType<CheckBox>().Single().Checked = true;
				project.Save();
			}

			SitemapProject reopened = new SitemapProject(file);
			VoterTransformerSettings settings = (VoterTransformerSettings)reopened.GetSetting(reopened.Sitemap.getComponentDescriptor("Votes"));
			Assert.True(settings.KeepIntermediateResults);
			Assert.Equal(VotingMode.OnlyArt, settings.DefaultVoterItem.VotingMode);
			Assert.Equal(70, settings.DefaultVoterItem.Confidence);
		}
	}
}
