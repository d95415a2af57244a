using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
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
		/// A Custom profile whose application reads one barcode, run by the runtime in its
		/// recognition sitemap through the Bob transformer: the first document gives the first
		/// code of its page; the validator corrects it to the other code, the application learns
		/// from that, and the next document of that kind gives the corrected code's type.
		/// </summary>
		[Fact]
		public void ProfileExtractsInItsSitemapLearnsTheCorrectedCodeAndExtractsItNextTime()
		{
			NormDesignerTests.EnsureDisplay();
			PM2ProjectManagerTests.NewHome();
			try
			{
				Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == "GenericBOBApplication");
				var application = (BCCApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), false });
				application.BobFunctions = new BobFunction[] { new BarcodeFunction("DocumentCode", new BarcodeParams()) };
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, "Coded sheets", false);
				string sitemap = profile.RecognitionSitemapFileName;
				Directory.CreateDirectory(Path.GetDirectoryName(sitemap));
				File.WriteAllText(sitemap,
					"<sitemap><components><component name='Bob' src='Bob.BobTransformer' assembly='Bob.dll' /></components><pipelines>" +
					"<pipeline name='Recognition' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
					"<component type='Bob'><configure /></component></pipeline></pipelines></sitemap>");
				Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "DSE", "bin"));

				ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
				try
				{
					Document first = new DataPool(server.Run(sitemap, Sheet("INV-2026-0815"))).RootNode.Documents[0];
					Assert.Equal("PO-4711", first.Fields["DocumentCode"].Value);

					// the validator picks the QR code; the profile's application learns from it as the validation client's feedback does
					((Field)first.Fields["DocumentCode"]).Value = "SPC|INV-2026-0815";
					var learner = (BCCApplication)profile.Project.ApplicationStrategy;
					learner.InitializeFromProject(profile.Project);
					learner.Learn(RepoFactory.CreateLocalRepo(ProjectManager.Instance.DatabaseConnection.SqlConnection), profile.Id.Replace("JobClass", ""),
						first.Fields["__FBID"].Value, null, new BobCloudResult(learner.ConvertToBobResults(first), "ValidationResult"));

					Document next = new DataPool(server.Run(sitemap, Sheet("INV-2026-0816"))).RootNode.Documents[0];
					Assert.Equal("SPC|INV-2026-0816", next.Fields["DocumentCode"].Value);
				}
				finally
				{
					server.Shutdown();
				}
			}
			finally
			{
				PM2ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>
		/// A pool whose source is a TIFF page with a Code 128 (PO-4711) and a QR code of the invoice number.
		/// </summary>
		static XmlDocument Sheet(string invoice)
		{
			string file = Path.Combine(TestFiles.NewFolder(), "sheet.tif");
			using (var sheet = new Bitmap(1400, 600))
			using (Graphics g = Graphics.FromImage(sheet))
			using (Bitmap code128 = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 600, Height = 200, Margin = 10 } }.Write("PO-4711"))
			using (Bitmap qr = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 400, Margin = 4 } }.Write("SPC|" + invoice))
			{
				g.Clear(Color.White);
				g.DrawImage(code128, 50, 200);
				g.DrawImage(qr, 900, 100);
				sheet.Save(file, ImageFormat.Tiff);
			}
			DataPool pool = new DataPool();
			pool.RootNode.Sources.Add(new ImageSource(pool, file));
			return pool.XmlDocument;
		}
	}
}
