using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using BELRAVEL.Data.Crypt;
using BELRAVEL.Data.Mime;
using BELRAVEL.Data.Provider;
using BELRAVEL.Data.Provider.Converter;
using BELRAVEL.Data.Provider.Converter.DrabeTix;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using BELRAVEL.Security;
using BELRAVEL.TalneZo;
using Xunit;

namespace Enterprise.Tests
{
	public class BelravelTests
	{
		/// <summary>A TIFF with one page per given width, each 20 pixels high, put together by ImageFile.</summary>
		private static byte[] MakeTiff(params int[] widths)
		{
			BELRAVEL.Imaging.Image[] pages = widths.Select(w =>
			{
				MemoryStream png = new MemoryStream();
				new Bitmap(w, 20).Save(png, ImageFormat.Png);
				return new ImageFile(png.ToArray()).GetImage(0);
			}).ToArray();
			MemoryStream tiff = new MemoryStream();
			new ImageFile(pages).Save(tiff);
			return tiff.ToArray();
		}

		[Fact]
		[ExecutionAccess]
		public void CrypterRoundTripsDataAndDecryptStaysBehindActivation()
		{
			byte[] plain = Encoding.UTF8.GetBytes("<values><value name=\"Amount\">12.50</value></values>");
			uint length = (uint)plain.Length;
			MemoryStream crypted = Wrapper.Crypt(new MemoryStream(plain), ref length);

			Assert.True(Crypter.IsCrypted(crypted));
			Assert.DoesNotContain("Amount", Encoding.UTF8.GetString(crypted.ToArray()));
			uint plainLength = length;
			Assert.Equal(plain, Crypter.DecryptNoCheck(new MemoryStream(crypted.ToArray()), ref plainLength).ToArray());
			Assert.Equal((uint)plain.Length, plainLength);
			// No activation key is installed here, so the checked decrypt gives nothing.
			Assert.Null(Crypter.Decrypt(new MemoryStream(crypted.ToArray()), ref length));
			Assert.False(Crypter.IsCrypted(new MemoryStream(plain)));
		}

		[Fact]
		public void DecryptOutsideAnExecutionAccessMethodIsRefused()
		{
			uint length = 4;
			Assert.Throws<BELRAVEL.Exceptions.ExecutionAccessException>(() => Crypter.DecryptNoCheck(new MemoryStream(new byte[] { 1, 2, 3, 4 }), ref length));
		}

		[Fact]
		public void MimeDatabaseRecognizesTiffPdfAndXmlThroughThePlugins()
		{
			Assert.Equal("image/tiff", MimeDatabase.Find(MakeTiff(10)).Name);
			Assert.Equal("application/pdf", MimeDatabase.Find(Encoding.ASCII.GetBytes("%PDF-1.4\n%\u00e2\n1 0 obj")).Name);
			Assert.Equal("application/drabetix.extraction.result", MimeDatabase.Find(Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><drabetix />")).Name);
			Assert.Equal(MimeType.BELRAVEL, MimeDatabase.Find(Encoding.UTF8.GetBytes("<document />")));
			Assert.Null(MimeDatabase.Find(Encoding.ASCII.GetBytes("plain text")));
		}

		[Fact]
		public void MimeDatabaseRecognizesACameraJpegWithAnExifHeader()
		{
			Assert.Equal("image/jpeg", MimeDatabase.Find(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0x00, 0x10, 0x45, 0x78, 0x69, 0x66, 0x00, 0x00 }).Name);
		}

		[Fact]
		public void ConfigurationFieldsStepOverACommentBetweenThem()
		{
			Configuration loaded = new Configuration();
			loaded.LoadXml("<configuration name=\"Invoice\"><fields><field id=\"1\" name=\"Amount\" /><!-- added by hand --><field id=\"2\" name=\"Date\" /></fields></configuration>");

			Assert.Equal(new[] { "Amount", "Date" }, loaded.Fields.Cast<Field>().Select(f => f.Name));
			Assert.Equal(1, loaded.Fields.IndexOf(loaded.Fields.GetByName("Date")));
		}

		[Fact]
		public void ConfigurationSavesAndLoadsItsFields()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "invoice.xml");
			Configuration configuration = new Configuration("Invoice");
			configuration.Fields.Add(new Field("Amount"));
			configuration.Fields.Add(new Field("Date"));
			configuration.Save(file);

			Configuration loaded = new Configuration();
			loaded.Load(file);
			Assert.Equal("Invoice", loaded.Name);
			Assert.Equal(2, loaded.Fields.Count);
			Assert.Equal("Date", loaded.Fields.Next(loaded.Fields.GetByName("Amount")).Name);
		}

		[Fact]
		public void ProviderReadsADocumentFile()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "scan.belravel");
			Document source = new Document();
			Pages pages = (Pages)source.Pages;
			Page page = pages.Create();
			page.FileName = "page1.tif";
			pages.Append(page);
			pages.Append(pages.Create());
			source.Save(file);

			IDocument document = new Document();
			new Provider().PrepareFile(file, ref document);

			Assert.Equal(2, document.Pages.Count);
			Assert.Equal("page1.tif", ((Page)document.Pages.First).FileName);
		}

		[Fact]
		public void MultiToSingleConverterSplitsATiffIntoItsPages()
		{
			object[] output = new MultiToSingleConverter().Convert(MakeTiff(30, 40, 50), new Hashtable());

			Assert.Equal(3, output.Length);
			Assert.Equal(new[] { 30, 40, 50 }, output.Select(o => { using (ImageFile f = new ImageFile((byte[])o)) return f.GetImage(0).Width; }));
			Assert.Equal("image/tiff", MimeDatabase.Find((byte[])output[2]).Name);
		}

		[Fact]
		[ExecutionAccess]
		public void ReadResultConvertsAnExtractionResultIntoAPage()
		{
			string result = "<drabetix><result>" +
				"<classify><foundclass>Invoice</foundclass></classify>" +
				"<belravel><ocr><characterdetails><line><box>10 10 200 30</box><value>Total 12.50</value><confidence>90</confidence>" +
				"<geoword><box>10 10 60 30</box><value>Total</value></geoword></line></characterdetails></ocr></belravel>" +
				"<index><Amount><state>ok</state><name>Amount</name><value>12.50</value><box>120 10 200 30</box></Amount></index>" +
				"</result></drabetix>";

			object[] output = new ReadResult().Convert(Encoding.UTF8.GetBytes(result), new Hashtable());

			Page page = new Page();
			page.Element.InnerXml = (string)Assert.Single(output);
			byte[] raw = System.Convert.FromBase64String(page.Text.Raw.Data);
			uint length = (uint)raw.Length;
			string lines = Encoding.UTF8.GetString(Crypter.DecryptNoCheck(new MemoryStream(raw), ref length).ToArray());
			Assert.Contains("value=\"Total 12.50\"", lines);
			Assert.Contains("<word box=\"10 10 60 30\" value=\"Total\"", lines);
			byte[] proposal = System.Convert.FromBase64String(page.Text.Proposal.Data);
			length = (uint)proposal.Length;
			Assert.Contains("<datatype name=\"Amount\">", Encoding.UTF8.GetString(Crypter.DecryptNoCheck(new MemoryStream(proposal), ref length).ToArray()));
			Assert.NotNull(page.Text.MetaInformation.Data);
		}

		[Fact]
		public void ExtractionConverterPluginRunsTheServerAndReadResultKeepsTheImage()
		{
			string folder = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "invoice.prj"), "project");
			string manifestFile = Path.Combine(folder, "extraction.plugin");
			File.WriteAllText(manifestFile,
				"<plugin name=\"BELRAVEL.Data.Provider.Converter.DrabeTix.ConvertDocument\" lib=\"" + typeof(ConvertDocument).Assembly.Location + "\" version=\"22.4\" caption=\"Extraction\">" +
				"<extensions><extension plugin=\"BELRAVEL.Data.Provider.CreateDocument\" point=\"IConvertDocument\"><config>" +
				"<type source=\"image/tiff\" target=\"application/drabetix.extraction.result\" /><project src=\"invoice.prj\" /><release path=\".\" />" +
				"</config></extension></extensions></plugin>");
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.Load(manifestFile);
			IConvertDocument converter = (IConvertDocument)new BELRAVEL.Runtime.Manifest(folder, manifestFile, xml).CreateExecutableExtension();
			byte[] tiff = MakeTiff(25);

			Assert.True(converter.Available);
			byte[] result = (byte[])Assert.Single(converter.Convert(tiff, new Hashtable()));

			Assert.True(Crypter.IsCrypted(new MemoryStream(result)));
			// The next converter of the chain turns the result into a page that carries the image.
			Page page = new Page();
			page.Element.InnerXml = (string)Assert.Single(new ReadResult().Convert(result, new Hashtable()));
			Assert.Equal(25, new ImageFile(page.Image.Data.Data).GetImage(0).Width);
		}

		[Fact]
		public void ManifestWithoutAFolderCreatesItsPluginFromTheLibPath()
		{
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml("<plugin name=\"BELRAVEL.Data.Provider.Converter.MultiToSingleConverter\" lib=\"" + typeof(MultiToSingleConverter).Assembly.Location + "\" version=\"22.4\" caption=\"Split\" />");

			Assert.IsType<MultiToSingleConverter>(new BELRAVEL.Runtime.Manifest(xml).CreateExecutableExtension());
		}

		[Fact]
		public void PluginRegistryTakesAPluginForAnOlderRuntimeWithAHigherMinorPart()
		{
			string folder = TestFiles.NewFolder();
			string lib = typeof(MultiToSingleConverter).Assembly.Location;
			File.WriteAllText(Path.Combine(folder, "older.plugin"), "<plugin name=\"Older\" lib=\"" + lib + "\" version=\"21.5\" caption=\"Split\"><supportedRuntime version=\"21.5\" /></plugin>");
			File.WriteAllText(Path.Combine(folder, "newer.plugin"), "<plugin name=\"Newer\" lib=\"" + lib + "\" version=\"22.5\" caption=\"Split\"><supportedRuntime version=\"22.5\" /></plugin>");

			BELRAVEL.Runtime.PluginRegistry registry = new BELRAVEL.Runtime.PluginRegistry(folder);

			Assert.NotNull(registry.GetManifest("Older"));
			Assert.Null(registry.GetManifest("Newer"));
		}

		[Fact]
		public void NavigatorLabelTakesANullText()
		{
			NormDesignerTests.EnsureDisplay();
			using (BELRAVEL.Adapters.Navigator navigator = new BELRAVEL.Adapters.Navigator())
			{
				BELRAVEL.INavigatorLabel label = navigator.Labels.ErrorLabel;
				label.Text = "Wrong date";
				label.Text = null;
				Assert.Equal(string.Empty, label.Text);
			}
		}

		[Fact]
		public void ClickingAWordOfThePageOverlayMarksIt()
		{
			NormDesignerTests.EnsureDisplay();
			using (BELRAVEL.BELRAVELControl control = new BELRAVEL.BELRAVELControl())
			{
				System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				object adapter = System.Activator.CreateInstance(typeof(BELRAVEL.BELRAVELControl).Assembly.GetType("BELRAVEL.Adapters.ExtendedAdapter"), all, null, new object[] { control.Controller, control, control.ImageControl }, null);
				object pageData = adapter.GetType().GetField("pageData", all).GetValue(adapter);
				IList lines = (IList)pageData.GetType().GetProperty("Lines").GetValue(pageData);
				System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
				xml.LoadXml("<page><line box=\"0 0 100 20\" value=\"Total 12\"><word box=\"0 0 50 20\" value=\"Total\" /></line></page>");
				lines.GetType().GetMethod("AddLinesFromXml").Invoke(lines, new object[] { adapter, xml.DocumentElement });
				object word = ((IList)lines[0].GetType().GetProperty("Words").GetValue(lines[0]))[0];

				System.Windows.Forms.MouseEventArgs click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 10, 10, 0);
				typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", all).Invoke(control.ImageControl, new object[] { click });
				typeof(System.Windows.Forms.Control).GetMethod("OnMouseUp", all).Invoke(control.ImageControl, new object[] { click });

				Assert.True((bool)word.GetType().GetProperty("Active").GetValue(word));
			}
		}

		[Fact]
		public void FieldValueJoinsTwoResultBoxesOfOneLineWithASpace()
		{
			NormDesignerTests.EnsureDisplay();
			using (BELRAVEL.BELRAVELControl control = new BELRAVEL.BELRAVELControl())
			{
				System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				object adapter = typeof(BELRAVEL.Controller).GetField("adapter", all).GetValue(control.Controller);
				object pageText = adapter.GetType().GetField("pageText", all).GetValue(adapter);
				object paragraphs = pageText.GetType().GetProperty("Paragraphs").GetValue(pageText);
				// Boxes picked from a field's results carry text and zone but no word.
				System.Type paragraph = typeof(BELRAVEL.BELRAVELControl).Assembly.GetType("BELRAVEL.Data.Paragraphs.Paragraph");
				paragraphs.GetType().GetMethod("Add").Invoke(paragraphs, new[] { System.Activator.CreateInstance(paragraph, "Total", new Rectangle(100, 200, 150, 40)) });
				paragraphs.GetType().GetMethod("Add").Invoke(paragraphs, new[] { System.Activator.CreateInstance(paragraph, "12.50", new Rectangle(300, 205, 120, 40)) });

				Assert.Equal("Total 12.50", adapter.GetType().GetMethod("GetFieldValue").Invoke(adapter, null));
			}
		}

		[Fact]
		public void ImageFileReadsPagesAndRotatesThem()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "two.tif");
			File.WriteAllBytes(file, MakeTiff(60, 80));
			using (ImageFile imageFile = new ImageFile(file))
			{
				Assert.Equal(2, imageFile.Count);
				BELRAVEL.Imaging.Image image = imageFile.GetImage(1);
				Assert.Equal(80, image.Width);
				image.Angle = 90;
				Assert.Equal(20, image.Width);
				Assert.Equal(80, image.Height);
				string saved = Path.Combine(Path.GetDirectoryName(file), "page.tif");
				image.Save(saved);
				using (ImageFile reread = new ImageFile(saved))
					Assert.Equal(20, reread.GetImage(0).Width);
			}
		}

		[Fact]
		public void ControlShowsThePagesAndFieldsOfADocument()
		{
			string folder = TestFiles.NewFolder();
			Document source = new Document();
			Pages pages = (Pages)source.Pages;
			foreach (int width in new[] { 30, 40 })
			{
				Page page = pages.Create();
				page.Image.Data.Data = MakeTiff(width);
				pages.Append(page);
			}
			string documentFile = Path.Combine(folder, "scan.belravel");
			source.Save(documentFile);
			Configuration configuration = new Configuration("Invoice");
			configuration.Fields.Add(new Field("Amount"));
			configuration.Fields.Add(new Field("Date"));
			string configurationFile = Path.Combine(folder, "invoice.xml");
			configuration.Save(configurationFile);

			string output;
			Assert.Equal(0, ConfigImporterTests.Run("BelravelHost.exe", "xvfb-run", out output, null, documentFile, configurationFile));
			Assert.Contains("loaded: canceled=False errors=False pages=2", output);
			Assert.Matches("page 1: \\S+ image 30x20, field Amount", output);
			Assert.Matches("page 2: \\S+ image 40x20, field Date", output);
		}

		[Fact]
		public void ControlActivationWithTheClientsKeyIsRefused()
		{
			string output;
			Assert.Equal(1, ConfigImporterTests.Run("BelravelHost.exe", "xvfb-run", out output, null));
			Assert.Contains("activation: refused", output);
			Assert.Contains("activated: False", output);
		}
	}
}
