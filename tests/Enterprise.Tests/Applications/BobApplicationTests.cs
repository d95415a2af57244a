using System.Drawing;
using System.Linq;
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
		public void PortugueseQrCodeFunctionReadsTheInvoiceCodeAndItsCloudResultReadsBack()
		{
			// An invoice page with the Portuguese tax QR code and another QR code, run through the
			// application that hosts the function: the other code is dropped, the invoice code is
			// split into its fields, the application writes the cloud result, and the function
			// reads the ATCUD back from it.
			const string invoiceCode = "A:123456789*B:999999990*C:PT*D:FT*E:N*F:20261213*G:FT 2026/815*H:CSDF7T5H-815*N:23.00*O:123.00";
			var function = new PortugueseQRCodeFunction("InvoiceCode");
			var (extracted, readBack) = QRCodeFunctionTests.Extract(function, invoiceCode, "pt-PT");

			var result = (BobPortugueseQRCodeResult)extracted;
			Assert.Equal("CSDF7T5H-815", result.GetComponent(BobPortugueseQRCodeResult.sATCUD).Value);
			var read = (BobPortugueseQRCodeResult)readBack;
			Assert.Equal("CSDF7T5H-815", read.GetComponent(BobPortugueseQRCodeResult.sATCUD).Value);
		}

		[Fact]
		public void BarcodeFunctionLearnsTheValidatedBarcodeTypeAndPrefersItOnTheNextDocument()
		{
			// A page with a Code 128 and a QR code. The function has no configured type, so it
			// takes the first code read; the validator marks the other one. After learning from
			// the validated result, the application's next extraction of that page gives the
			// code of the learned type.
			string dir = TestFiles.NewFolder();
			byte[] page;
			using (var sheet = new Bitmap(1400, 600))
			using (Graphics g = Graphics.FromImage(sheet))
			using (Bitmap code128 = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 600, Height = 200, Margin = 10 } }.Write("PO-4711"))
			using (Bitmap qr = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 400, Margin = 4 } }.Write("SPC|INV-2026-0815"))
			using (var stream = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawImage(code128, 50, 200);
				g.DrawImage(qr, 900, 100);
				sheet.Save(stream, ImageFormat.Tiff);
				page = stream.ToArray();
			}

			var function = new BarcodeFunction("DocumentCode", new BarcodeParams());
			var application = new BobApplication(new[] { "de-DE" }) { BobFunctions = new BobFunction[] { function } };
			var normalisation = new System.Xml.XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			var repo = new LocalRepo();
			var input = new IXRARIX.Base.Content { Name = "sheet", FileName = "sheet.tif", MimeType = "image/tiff", BinaryData = page };

			var first = (BobBarcodeResult)application.Extract("Sheet", new[] { input }, repo, "profile", "session", "request1", dir, dir, dir, null, null, false).BobResultDict[function];
			BobBarcodeResult other = first.TempResults.Cast<BobBarcodeResult>().Single(r => r.Value != first.Value);
			var validated = new BobBarcodeResult(new BobStringResult("DocumentCode", other.Value, other.PageNumber, other.Zone));
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] { validated }, "ValidationResult"));

			string dir2 = TestFiles.NewFolder();
			var second = (BobBarcodeResult)application.Extract("Sheet", new[] { input }, repo, "profile", "session", "request2", dir2, dir2, dir2, null, null, false).BobResultDict[function];
			Assert.Equal(other.Value, second.Value);
			Assert.Equal(other.BarcodeType, second.BarcodeType);
		}
}
}
