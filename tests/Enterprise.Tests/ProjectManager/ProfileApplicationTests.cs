using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class ProfileApplicationTests
	{
		/// <summary>
		/// The application of a scenario as the project manager makes it: the plug-in of that name,
		/// given the Western Europe language.
		/// </summary>
		static BCCApplication Plugin(string name)
		{
			Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == name);
			return (BCCApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), false });
		}

		[Fact]
		public void CustomApplicationConfiguredOnAProfileReadsTheBarcodeOfItsPage()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				var application = (GenericBOBApplication)Plugin("GenericBOBApplication");
				var function = new BarcodeFunction("DocumentCode", new BarcodeParams());
				application.BobFunctions = new BobFunction[] { function };
				var normalisation = new System.Xml.XmlDocument();
				normalisation.LoadXml("<components />");
				application.BobApplication.InitNormFieldManager(normalisation);
				application.Configure();

				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, "Custom documents", false);

				OutputChannel channel = profile.Project.OutputChannels.Single();
				Assert.Equal("Custom", channel.Id);
				Assert.IsType<GenericDocument>(channel.Strategy);
				Assert.Equal("GB", application.Id);
				Assert.Equal(10, function.PresentationProperties.TabOrder);

				string dir = TestFiles.NewFolder();
				var input = new IXRARIX.Base.Content { Name = "sheet", FileName = "sheet.tif", MimeType = "image/tiff", BinaryData = Page("PO-4711") };
				var result = (BobBarcodeResult)application.BobApplication.Extract(application.OutputChannelName, new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, null, false).BobResultDict[function];
				Assert.Equal("PO-4711", result.Value);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		[Fact]
		public void ClassificationBySeparationSheetNeedsAutomaticPatchCodeSeparation()
		{
			var application = new GenericBOBApplication();
			Assert.True(application.patchCodeClassificationCheck());

			application.ClassificationProperties.EnableFromSeparationSheet = true;
			application.SeparationProperties.Automatic = true;
			application.SeparationProperties.SeparationMode = SeparationModes.Barcode;
			Assert.False(application.patchCodeClassificationCheck());

			application.SeparationProperties.SeparationMode = SeparationModes.Patchcode;
			Assert.True(application.patchCodeClassificationCheck());

			application.SeparationProperties.Automatic = false;
			Assert.False(application.patchCodeClassificationCheck());
		}

		/// <summary>
		/// A white page with one Code 128 barcode, as a TIFF.
		/// </summary>
		static byte[] Page(string code)
		{
			using (var sheet = new Bitmap(1400, 600))
			using (Graphics g = Graphics.FromImage(sheet))
			using (Bitmap barcode = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 600, Height = 200, Margin = 10 } }.Write(code))
			using (var stream = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawImage(barcode, 50, 200);
				sheet.Save(stream, ImageFormat.Tiff);
				return stream.ToArray();
			}
		}
	}
}
