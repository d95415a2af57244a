using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Bob;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class BobTransformerTests
	{
		/// <summary>
		/// A Custom profile whose application reads one barcode, in its recognition sitemap
		/// through the Bob transformer (Bob.dll). The runtime loads and configures the transformer
		/// from the profile; its run opens the project database (none here). Behind the database
		/// and the splitter's licence check (which refuses): the profile's application, configured
		/// from the project as the transformer does, extracts with the database's local repository,
		/// learns from the validated document as the validation client's feedback does, and gives
		/// the corrected code on the next document.
		/// </summary>
		[Fact]
		public void ProfileRunsInItsSitemapAndLearnsTheCorrectedCodeForTheNextDocument()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == "GenericBOBApplication");
				var application = (BCCApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), false });
				application.BobFunctions = new BobFunction[] { new BarcodeFunction("DocumentCode", new BarcodeParams()) };
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, "Coded sheets", false);
				DatabaseConnection database = ProjectManager.Instance.DatabaseConnectionNoCheck;
				database.Server = "127.0.0.1";
				database.Instance = "";
				string sitemap = profile.RecognitionSitemapFileName;
				Directory.CreateDirectory(Path.GetDirectoryName(sitemap));
				File.WriteAllText(sitemap,
					"<sitemap><components><component name='Bob' src='Bob.BobTransformer' assembly='Bob.dll' /></components><pipelines>" +
					"<pipeline name='Recognition' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
					"<component type='Bob'><configure /></component></pipeline></pipelines></sitemap>");
				ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
				try
				{
					// the transformer's configuration opens the project database
					Exception refused = Assert.ThrowsAny<Exception>(() => server.Run(sitemap, new DataPool().XmlDocument));
					Assert.IsType<SqlException>(refused.InnerException);
				}
				finally
				{
					server.Shutdown();
				}

				var bob = (BCCApplication)new ProjectBaseBCC.Project(profile).ApplicationStrategy;
				bob.InitializeFromProject(profile.Project);
				string slot = profile.Id.Replace("JobClass", "");
				Document first = Extract(bob, slot, "INV-2026-0815");
				Assert.Equal("SPC|INV-2026-0815", first.Fields["DocumentCode"].Value);

				// the validator marks the Code 128 on the left of the page; the feedback learns from the validated document
				var code = (Field)first.Fields["DocumentCode"];
				code.Value = "PO-4711";
				code.Zone = new Rectangle(0, 0, 800, 600);
				bob.Learn(RepoFactory.CreateLocalRepo(ProjectManager.Instance.DatabaseConnectionNoCheck.SqlConnection), slot, first.Fields["__FBID"].Value, null,
					new BobCloudResult(bob.ConvertToBobResults(first), "ValidationResult"));

				Assert.Equal("PO-4711", Extract(bob, slot, "INV-2026-0816").Fields["DocumentCode"].Value);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		static Document Extract(BCCApplication bob, string slot, string invoice)
		{
			string cache = TestFiles.NewFolder();
			return bob.BobApplication.Extract(bob.OutputChannelName, new[] { Sheet(invoice) }, RepoFactory.CreateLocalRepo(ProjectManager.Instance.DatabaseConnectionNoCheck.SqlConnection),
				slot, null, null, cache, cache, cache, null, null, false).PoolDoc;
		}

		/// <summary>
		/// A TIFF page with a Code 128 (PO-4711) and a QR code of the invoice number.
		/// </summary>
		static IXRARIX.Base.Content Sheet(string invoice)
		{
			using (var sheet = new Bitmap(1400, 600))
			using (Graphics g = Graphics.FromImage(sheet))
			using (Bitmap code128 = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 600, Height = 200, Margin = 10 } }.Write("PO-4711"))
			using (Bitmap qr = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 400, Margin = 4 } }.Write("SPC|" + invoice))
			using (var stream = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawImage(code128, 50, 200);
				g.DrawImage(qr, 900, 100);
				sheet.Save(stream, ImageFormat.Tiff);
				return new IXRARIX.Base.Content { Name = "sheet", FileName = "sheet.tif", MimeType = "image/tiff", BinaryData = stream.ToArray() };
			}
		}
	}
}
