using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine.Implementation;
using Xunit;

namespace Enterprise.Tests
{
	public class UpdateSnapMatchIndexTests
	{
		static int Run(out string output, params string[] args)
		{
			MethodInfo main = Type.GetType("DrabeTix.SnapMatch.UpdateIndex.Program, UpdateSnapMatchIndex", true)
				.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			TextWriter console = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				return (int)main.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(console);
				output = writer.ToString();
			}
		}

		/// <summary>A sitemap whose module Vendors matches on name, street and city of a semicolon separated file.</summary>
		static string WriteSitemap(string dir)
		{
			string sitemap = Path.Combine(dir, "invoices.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"  <component name='Vendors' src='DrabeTix.Modules.SnapMatch.SnapMatchTransformer' assembly='DrabeTix.Modules.SnapMatch.dll'>" +
				"    <settings><Parameters>" +
				"      <CoreParameters><Columns>" +
				"        <Column><Name>Id</Name><ToMatch>false</ToMatch></Column>" +
				"        <Column><Name>Name</Name><ToMatch>true</ToMatch></Column>" +
				"        <Column><Name>Street</Name><ToMatch>true</ToMatch></Column>" +
				"        <Column><Name>City</Name><ToMatch>true</ToMatch></Column>" +
				"      </Columns></CoreParameters>" +
				"      <ImportParameters><Separator>;</Separator><TextDelimiter>DoubleQuote</TextDelimiter></ImportParameters>" +
				"    </Parameters></settings>" +
				"  </component>" +
				"</components><pipelines /></sitemap>");
			return sitemap;
		}

		[Fact]
		public void ImportsTheTextFileIntoTheIndexOfTheModuleWhereAQueryFindsTheRecord()
		{
			string dir = TestFiles.NewFolder();
			string sitemap = WriteSitemap(dir);
			string vendors = Path.Combine(dir, "vendors.txt");
			File.WriteAllText(vendors,
				"Id;Name;Street;City\n" +
				"V100;Miller Hardware Supplies;Oak Street 12;Springfield\n" +
				"V200;\"Northwind Office Furniture\";Harbour Road 7;Portsmouth\n" +
				"V300;Bluebird Bakery;Market Square 3;Lakeside\n");
			string output;

			Assert.Equal(0, Run(out output, sitemap, "Vendors", vendors));
			Assert.Equal(0, Run(out output, sitemap, "Vendors", vendors));

			// the second import replaces the first index
			Assert.Equal(new[] { "Vendors.cache2" }, Array.ConvertAll(Directory.GetFiles(dir, "Vendors.cache*"), Path.GetFileName));
			ICoreFactory factory = CoreFactory.Create(new CoreParameters());
			using (FileStream stream = File.OpenRead(Path.Combine(dir, "Vendors.cache2")))
			{
				CacheFileHeader header = new CacheFileHeader();
				header.ReadWrite(stream, false);
				Assert.Equal(3, header.NoOfRecords);
				stream.Position = header.StartIndexBlock;
				Assert.Equal(4, factory.GetPersistenceInterface().Load(stream).Columns.Count);
			}
			List<MatchResult> results = factory.GetRunInterface().FindData(new MatchInput("INVOICE\nNorthwlnd Offce Furniture\nHarbour Raod 7\nPortsmouth"));
			Assert.Equal("V200", results[0].RecordName);
		}

		[Fact]
		public void ReturnCodesTellWhichStepFailed()
		{
			string dir = TestFiles.NewFolder();
			string sitemap = WriteSitemap(dir);
			string otherColumns = Path.Combine(dir, "other.txt");
			File.WriteAllText(otherColumns, "Id;Name\nV100;Miller Hardware Supplies\n");
			string output;

			Assert.Equal(-3, Run(out output, sitemap, "Customers", otherColumns));
			Assert.Equal(-5, Run(out output, sitemap, "Vendors", Path.Combine(dir, "missing.txt")));
			Assert.Equal(-4, Run(out output, sitemap, "Vendors", otherColumns));
			Assert.Contains("Column Count of Data 2 differs from Column Count in Cache 4", output);
			Assert.Empty(Directory.GetFiles(dir, "Vendors.cache*"));
		}

		[Fact]
		public void WrongArgumentCountPrintsTheUsageAndReturnsMinusOne()
		{
			string output;

			Assert.Equal(-1, Run(out output, "invoices.sitemap", "Vendors"));
			Assert.Contains("Usage1: UpdateSnapMatchIndex.exe <SitemapFilePath> <SnapMatch Module Name> <TextFileToImport>", output);
			Assert.Contains("received 2 arguments instead of 3 or 4", output);
		}
	}
}
