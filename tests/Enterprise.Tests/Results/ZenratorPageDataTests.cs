using System;
using System.Collections.Generic;
using System.IO;
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ZenratorPageDataTests
	{
		// The page data that a document's export keeps for its temp pool holds one entry a page, so
		// the words read back keep their page when an earlier page has no OCR file.
		[Fact]
		public void WordsKeepTheirPageWhenAnEarlierPageHasNoOcrFile()
		{
			string dir = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(dir, "page2.xml"),
				"<drabetix><result><belravel><ocr><characterdetails><line><geoword><box>10 20 30 40</box><value>Total</value></geoword></line></characterdetails></ocr></belravel></result></drabetix>");
			DataPool pool = new DataPool();
			var sources = new List<Source> { new ImageSource(pool, Path.Combine(dir, "page1.tif")), new ImageSource(pool, Path.Combine(dir, "page2.tif")) };
			var tempPool = new FB_TempPool { PoolChar = "" };
			var poolBin = typeof(FB_TempPool).GetProperty("PoolBin");
			poolBin.SetValue(tempPool, Activator.CreateInstance(poolBin.PropertyType, ZENRATOR_ExportData_CSV_Writer.saveOcrResultsBin(sources)));

			CompactField word = Assert.Single(new ZENRATOR_TempReaderExt(tempPool).GetGeowords());
			Assert.Equal("Total", word.NormedValue);
			Assert.Equal(1, word.Page);
		}
	}
}
