using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class BobApplicationTests
	{
		[Fact]
		public void QrCodeFunctionReadsThePaymentCodeOfADocumentAndItsCloudResultReadsBack()
		{
			// A one-page document with a QR code, run through the application that hosts the
			// barcode function: the application builds the pool, the function reads the code, the
			// application writes the cloud result, and the function reads its result back from it.
			string dir = TestFiles.NewFolder();
			// The recognition engine's folder of an installation, beside the application's assembly.
			Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "DSE", "bin"));
			byte[] page;
			var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 400, Margin = 4 } };
			using (Bitmap qr = writer.Write("SPC|INV-2026-0815|1234.56 EUR"))
			using (var stream = new MemoryStream())
			{
				qr.Save(stream, ImageFormat.Tiff);
				page = stream.ToArray();
			}

			var function = new BarcodeFunction("PaymentCode", new BarcodeParams { Type = "CodeQR" });
			var application = new BobApplication(new[] { "de-DE" }) { BobFunctions = new BobFunction[] { function } };
			var normalisation = new System.Xml.XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			var input = new IXRARIX.Base.Content { Name = "invoice", FileName = "invoice.tif", MimeType = "image/tiff", BinaryData = page };

			BobRuntimeDocument document = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, null, false);

			var result = (BobBarcodeResult)document.BobResultDict[function];
			Assert.Equal("SPC|INV-2026-0815|1234.56 EUR", result.Value);
			Assert.Equal("CodeQR", result.BarcodeType);
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			Assert.Equal("SPC|INV-2026-0815|1234.56 EUR", ((BobStringResult)function.ReadCloudResult(cloud.GetResult("PaymentCode"))).Value);
		}
	}
}
