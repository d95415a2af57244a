using System;
using System.Reflection;
using Xunit;

namespace Enterprise.Tests
{
	public class BrariVioTests
	{
		[Fact]
		public void FieldsGoToTheRowTheyLieIn()
		{
			var lines = new BrariVio.LineOps();
			lines.addRow("Row1", "Qty", 10, 100, 50, 20);
			lines.addRow("Row1", "Price", 100, 100, 50, 20);
			lines.addRow("Row2", "Qty", 10, 130, 50, 20);
			lines.addRow("Row2", "Price", 100, 130, 50, 20);
			lines.add("B", 102, 131, 40, 18);
			lines.add("A", 12, 101, 40, 18);
			Assert.Equal(new[] { "Row1", "A", "Row2", "B" }, lines.assignFieldsToRows(""));
		}

		[Fact]
		public void TableTakesTheFieldsOfItsOwnPathOnly()
		{
			var lines = new BrariVio.LineOps();
			lines.addRow("Row1", "Qty", 10, 100, 50, 20);
			lines.addRow("Row2", "Qty", 10, 130, 50, 20);
			lines.addField("/Invoice/Item", "A", 12, 101, 40, 18);
			lines.addField("/Invoice/Items", "B", 12, 131, 40, 18);
			Assert.Equal(new[] { "Row1", "A" }, lines.assignTableToTable("/Invoice/Item", ""));
		}
	}

	public class SelbeVanTests
	{
		[Fact]
		public void HelpUrlCarriesAKeyThatDecryptsWithTheDayKey()
		{
			var encoder = new SelbeVan.URLEncoder();
			string url = encoder.CreateEncodedPELBETORUrl("http://help.local/x", "prod", "1.0", "en", "ctx", "mod", "html");
			Assert.StartsWith("http://help.local/x?product=prod&version=_x0031_.0&locale=en&context=ctx&module=mod&type=html&key=", url);
			string[] key = url.Substring(url.IndexOf("&key=") + 5).Split('~');
			Assembly selbeVan = typeof(SelbeVan.URLEncoder).Assembly;
			string dayKey = (string)selbeVan.GetType("SelbeVan.Utils").GetMethod("GetKey", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			object crypto = Activator.CreateInstance(selbeVan.GetType("SelbeVan.CryptoServiceProvider"), true);
			string plain = (string)crypto.GetType().GetMethod("Decrypt").Invoke(crypto, new object[] { key[1], dayKey, key[2], key[0], 1000 });
			Assert.Equal("Vignette", plain);
			Assert.Equal("", encoder.CreateEncodedPELBETORUrl("http://help.local/x", "prod", "1.0", "en", "ctx", "mod", ""));
		}

		[Fact]
		public void HelpListKeepsTheRevisionOfEachDocumentOfTheSameVersion()
		{
			var documents = new System.Collections.Generic.List<string> { "ABC100-1a-x.f", "ABC100-2b-x.f" };
			string url = new SelbeVan.URLEncoder().CreateOFHUrl("http://help.local/ofh", documents, "t1", "", "en", true);
			Assert.StartsWith("http://help.local/ofh?type=ofh1&ml=en$ABC100-1Ax.f,100-2Bx.f&t=t1&key=", url);
		}
	}
}
