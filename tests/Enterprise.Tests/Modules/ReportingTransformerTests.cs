using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The statistics server program, started once for the test process on the port that the
	/// reporting settings name; it ends when its input (this process) closes.
	/// </summary>
	public static class StatisticServer
	{
		public static readonly string Folder = TestFiles.NewFolder();
		public static readonly string Url = "net.tcp://localhost:23050/StatService";
		static readonly Process server;

		static StatisticServer()
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrabeTix.Stats.StatService.exe");
			server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 23050 \"" + Folder + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
			server.StandardOutput.ReadLine();
		}

		/// <summary>Starts the server with the first use of the class.</summary>
		public static void EnsureStarted()
		{
		}

		/// <summary>The rows of a table as column name to value, the header's types dropped.</summary>
		public static System.Collections.Generic.Dictionary<string, string>[] Rows(int database, string table)
		{
			string[] lines = File.ReadAllLines(Path.Combine(Folder, database.ToString(), table + ".txt"));
			string[] header = lines[0].Split('\t').Select(column => column.Substring(0, column.IndexOf(':'))).ToArray();
			return lines.Skip(1).Select(line => line.Split('\t'))
				.Select(cells => header.Select((name, i) => new { name, value = cells[i] }).ToDictionary(cell => cell.name, cell => cell.value))
				.ToArray();
		}
	}

	public class ReportingTransformerTests
	{
		[Fact]
		public void ReportingTransformerWritesARecordPerFieldAndOneSummaryOfEachDocumentIntoTheReportingDatabase()
		{
			StatisticServer.EnsureStarted();
			string folder = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "schema.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
				"<xs:element name=\"drabetix\" type=\"rootType\"/>" +
				"<xs:complexType name=\"rootType\"><xs:sequence><xs:element name=\"Receipt\" type=\"ReceiptType\"/></xs:sequence></xs:complexType>" +
				"<xs:complexType name=\"ReceiptType\"><xs:complexContent><xs:extension base=\"documentType\"><xs:sequence>" +
				"<xs:element name=\"Number\" type=\"fieldType\"/><xs:element name=\"Shop\" type=\"fieldType\"/>" +
				"</xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
			string sitemap = Path.Combine(folder, "reports-" + Guid.NewGuid().ToString("N") + ".sitemap");
			File.WriteAllText(sitemap,
				"<sitemap schema='schema.xsd'><components>" +
				"  <component name='Reporting' src='DrabeTix.Modules.ReportingTransformer' assembly='DrabeTix.Modules.dll'>" +
				"    <settings><ReportingTransformerSettings><Server>localhost</Server></ReportingTransformerSettings></settings></component>" +
				"</components><pipelines>" +
				"  <pipeline name='Reports' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"    <component type='Reporting'><configure /></component>" +
				"  </pipeline>" +
				"</pipelines></sitemap>");
			DataPool pool = new DataPool();
			Document receipt = new Document(pool, "Receipt");
			pool.RootNode.Documents.Add(receipt);
			receipt.Fields.Add(new Field(pool, "Number", "R-77", DataState.Valid));

			new ServerLocalStrategy(new SystemConfiguration()).Run(sitemap, pool.XmlDocument);

			var rows = StatisticServer.Rows(1, "TB_DspReport").Where(row => row["Category"] == Path.GetFileNameWithoutExtension(sitemap)).ToArray();
			Assert.Equal(new[] { "Number", "Shop", "#####" }, rows.Select(row => row["FieldName"]));
			Assert.Equal(new[] { "True", "False" }, rows.Take(2).Select(row => row["FieldOk"]));
			Assert.Equal(new[] { "True", "False" }, rows.Take(2).Select(row => row["Found"]));
			Assert.All(rows, row => Assert.Equal("Receipt", row["DocumentClass"]));
			Assert.Single(rows.Select(row => row["DocumentId"]).Distinct());
		}
	}
}
