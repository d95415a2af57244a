using System;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Modules.Transformers;
using System.Windows.Forms;
using Xunit;

namespace Enterprise.Tests
{
	public class ImageTransformerTests
	{
		// The runtime creates the splitter module from the sitemap and hands it its settings, old
		// style ones migrated by the module's editor; the module then starts the splitter, whose
		// image processing engine checks its licence first, and the stand-in engine has none.
		[Fact]
		public void ImageTransformerModuleStopsAtTheImagingLicenceCheck()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "split.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Split' src='DrabeTix.Modules.Transformers.ImageTransformer' assembly='DrabeTix.Modules.Transformers.dll'>" +
				"      <settings><ImageTransformerSettings><IppFile>LoadBinaryImageOperator.rsp</IppFile></ImageTransformerSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Split' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Split'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			pool.RootNode.SourceInstances.Add(new ImageSourceInstance(pool, Path.Combine(folder, "scan.tif")));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			Exception e = Record.Exception(() => server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Assert.IsType<FileLoadException>(e.InnerException);
			Assert.Contains("License is invalid", e.InnerException.Message);
		}

		// The designer opens the editor that the module's ComponentDesigner attribute names and
		// configures it with the module's settings: old style settings (an IPP file of no
		// imaging) are migrated, and the languages default to the engine's default language.
		[Fact]
		public void DesignerAttributeOpensTheEditorWithMigratedSettings()
		{
			NormDesignerTests.EnsureDisplay();
			ComponentDesignerAttribute attribute = (ComponentDesignerAttribute)Attribute.GetCustomAttribute(typeof(ImageTransformer), typeof(ComponentDesignerAttribute));
			ImageTransformerSettings settings = new ImageTransformerSettings();
			settings.IppFile = "imgNoImaging.rsp";
			using (Form form = new Form())
			{
				Control editor = (Control)Activator.CreateInstance(attribute.Type);
				((IComponentDesigner)editor).Configure(settings, null);
				form.Controls.Add(editor);
				form.Show();
				Application.DoEvents();
				Assert.True(((RadioButton)editor.Controls.Find("rbNothing", true)[0]).Checked);
				Assert.Single(settings.Countries);
			}
		}

		// A saved custom profile switched to binary and saved is opened again as binary, as the
		// runtime's migration of the settings reads it.
		[Fact]
		public void CustomProfileSwitchedToBinaryStaysBinaryWhenReopened()
		{
			NormDesignerTests.EnsureDisplay();
			ImageTransformerSettings settings = new ImageTransformerSettings();
			settings.IppFile = "custom.rsp";
			using (Form form = new Form())
			{
				ImageTransformerEditor editor = new ImageTransformerEditor();
				editor.Configure(settings, null);
				form.Controls.Add(editor);
				form.Show();
				((RadioButton)editor.Controls.Find("rbBinary", true)[0]).Checked = true;
				Application.DoEvents();
				ImageTransformerSettings saved = (ImageTransformerSettings)editor.Save();
				Assert.Equal(DrabeTix.Splitter.ImagingMode.IPP_BIN, ImageTransformerEditor.MigrateOldSettings(saved).IppMode);
			}
		}
	}
}
