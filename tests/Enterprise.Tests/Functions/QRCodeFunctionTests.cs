using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class QRCodeFunctionTests
	{
		/// <summary>
		/// Runs the function through the application on a page with an unrelated QR code and the
		/// given one; gives its result and the result read back from the written cloud result.
		/// </summary>
		internal static (BobStringSetResult Result, BobStringSetResult Read) Extract(BarcodeFunction function, string code, string culture = "en-US")
		{
			string dir = TestFiles.NewFolder();
			var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 500, Height = 500, Margin = 4 } };
			byte[] page;
			using (var sheet = new Bitmap(1300, 700))
			using (Graphics g = Graphics.FromImage(sheet))
			using (Bitmap other = writer.Write("https://example.org/order/4711"))
			using (Bitmap invoice = writer.Write(code))
			using (var stream = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawImage(other, 50, 100);
				g.DrawImage(invoice, 700, 100);
				sheet.Save(stream, ImageFormat.Tiff);
				page = stream.ToArray();
			}
			var application = new BobApplication(new[] { culture }) { BobFunctions = new BobFunction[] { function } };
			var normalisation = new System.Xml.XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			var input = new IXRARIX.Base.Content { Name = "invoice", FileName = "invoice.tif", MimeType = "image/tiff", BinaryData = page };

			BobRuntimeDocument document = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, null, false);

			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			return ((BobStringSetResult)document.BobResultDict[function], (BobStringSetResult)function.ReadCloudResult(cloud.GetResult(function.Name)));
		}

		static string Base64Url(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		[Fact]
		public void SwissQrCodeFunctionSplitsThePaymentCodeIntoItsFields()
		{
			// A Swiss payment part (SPC, one item a line): the creditor's QR-IBAN is line 4, the
			// reference type and reference lines 28 and 29, the message 30 and the bill information 32.
			string code = string.Join("\n", "SPC", "0200", "1", "CH4431999123000889012", "S", "Muster AG", "Bahnhofstrasse", "7", "8001", "Zuerich", "CH",
				"", "", "", "", "", "", "", "1949.75", "CHF", "S", "Pia Rutschmann", "Marktgasse", "28", "9400", "Rorschach", "CH",
				"QRR", "210000000003139471430009017", "Invoice 4711", "EPD", "//S1/10/10201409/11/261213");

			var (result, read) = Extract(new SwissQRCodeFunction("PaymentCode"), code);

			foreach (BobStringSetResult swiss in new[] { result, read })
			{
				Assert.Equal("CH4431999123000889012", swiss.GetComponent(BobSwissQRCodeResult.sIBAN).Value);
				Assert.Equal("QRR", swiss.GetComponent(BobSwissQRCodeResult.sQRReferenceType).Value);
				Assert.Equal("210000000003139471430009017", swiss.GetComponent(BobSwissQRCodeResult.sReference).Value);
				Assert.Equal("Invoice 4711", swiss.GetComponent(BobSwissQRCodeResult.sQRUnstructInfo).Value);
				Assert.Equal("//S1/10/10201409/11/261213", swiss.GetComponent(BobSwissQRCodeResult.sBillInformation).Value);
			}
		}

		[Fact]
		public void IndiaQrCodeFunctionDecodesTheSignedInvoiceToken()
		{
			// The e-invoice code is a signed token (header.payload.signature, Base64 URL); its payload
			// wraps the invoice fields in "data". No certificate of the signer is installed here, so
			// the signature is reported as not verified.
			string data = "{\\\"SellerGstin\\\":\\\"29AAAAA0000A1Z5\\\",\\\"BuyerGstin\\\":\\\"27BBBBB1111B1Z6\\\",\\\"DocNo\\\":\\\"INV-815\\\",\\\"DocTyp\\\":\\\"INV\\\",\\\"DocDt\\\":\\\"13/12/2026\\\",\\\"TotInvVal\\\":560.00,\\\"ItemCnt\\\":1,\\\"MainHsnCode\\\":\\\"8566\\\",\\\"Irn\\\":\\\"a5c12dca80e743321740b001fd70953e\\\",\\\"IrnDt\\\":\\\"2026-12-13 10:15:00\\\"}";
			string code = Base64Url("{\"alg\":\"RS256\",\"typ\":\"JWT\",\"x5t\":\"AAAA\"}") + "." + Base64Url("{\"data\":\"" + data + "\",\"iss\":\"NIC\"}") + "." + Base64Url("signature");

			var (result, read) = Extract(new IndiaQRCodeFunction("GstCode", new IndiaQRCodeParams()), code);

			foreach (BobStringSetResult india in new[] { result, read })
			{
				Assert.Equal("29AAAAA0000A1Z5", india.GetComponent("SellerGstin").Value);
				Assert.Equal("560.00", india.GetComponent("TotInvVal").Value);
				Assert.Equal("a5c12dca80e743321740b001fd70953e", india.GetComponent(BobIndiaQRCodeResult.sIndiaQRIrnNumber).Value);
				Assert.Equal("2026-12-13 10:15:00", india.GetComponent("IrnDt").Value);
				Assert.Equal("false", india.GetComponent("SignatureVerified").Value);
			}
		}

		[Fact]
		public void PortugueseQrCodeFunctionGivesTheAtcudOfACodeThatEndsWithItsSeparator()
		{
			var (result, read) = Extract(new PortugueseQRCodeFunction("InvoiceCode"), "A:123456789*B:999999990*C:PT*D:FT*E:N*F:20261213*G:FT AB2026/35*H:CSDF7T5H-35*N:11.50*O:61.50*Q:bhHt*R:9999*");

			foreach (BobStringSetResult portugal in new[] { result, read })
				Assert.Equal("CSDF7T5H-35", portugal.GetComponent(BobPortugueseQRCodeResult.sATCUD).Value);
		}
	}
}
