using System.IO;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	public class VoterAndCollectorModuleTests
	{
		static string Sitemap(string component, string settings)
		{
			string sitemap = Path.Combine(TestFiles.NewFolder(), "modules.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Module' src='DrabeTix.Modules.Transformers." + component + "' assembly='DrabeTix.Modules.dll'>" +
				"      <settings>" + settings + "</settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Run' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Module'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			return sitemap;
		}

		/// <summary>Runs the collector's sitemap on the pool; the invoice numbers of the saved candidates.</summary>
		static string[] CollectedNumbers(string sitemap, DataPool pool, string train)
		{
			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			server.Run(sitemap, pool.XmlDocument);
			server.Shutdown();
			return Directory.GetFiles(train, "*.data").Select(file =>
			{
				DataPool saved = new DataPool();
				saved.Load(file);
				return saved.RootNode.Documents["Invoice"].Fields["Number"].Value;
			}).ToArray();
		}

		static Field NewField(DataPool pool, string name, string value, DataState state, int confidence)
		{
			return new Field(pool, name, value, state) { Confidence = confidence };
		}

		// The runtime creates the voter from the sitemap with its settings; it votes the extraction's
		// document against the ART sub-document field by field: by default the surer of two good
		// values, for Total (listed, prefer extraction) ART only because the extraction rejected it.
		[Fact]
		public void VoterModuleVotesEachFieldBetweenExtractionAndArt()
		{
			string sitemap = Sitemap("VoterTransformer",
				"<VoterTransformerSettings><VoterItems><VoterItem><BindedField><Path>Invoice/Total</Path></BindedField>" +
				"<VotingMode>PreferExtraction</VotingMode><Confidence>80</Confidence></VoterItem></VoterItems></VoterTransformerSettings>");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice") { Producer = "DrabeTix Extraction" };
			pool.RootNode.Documents.Add(invoice);
			invoice.Fields.Add(NewField(pool, "Number", "4711", DataState.Ok, 90));
			invoice.Fields.Add(NewField(pool, "Total", "100.00", DataState.Reject, 40));
			invoice.Fields.Add(NewField(pool, "Date", "2026-12-13", DataState.Ok, 70));
			Document art = new Document(pool, "Invoice") { Producer = "DrabeTix ART" };
			art.SetAttribute("Sample", "12");
			invoice.Documents.Add(art);
			art.Fields.Add(NewField(pool, "Number", "4712", DataState.Ok, 95));
			art.Fields.Add(NewField(pool, "Total", "100.50", DataState.Ok, 85));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Document voted = result.RootNode.Documents["Invoice"];
			Assert.Equal("DrabeTix Voter", voted.Producer);
			Assert.Equal("12", voted.GetAttribute("Sample"));
			Assert.Equal("4712", voted.Fields["Number"].Value);
			Assert.Equal("100.50", voted.Fields["Total"].Value);
			Assert.Equal("2026-12-13", voted.Fields["Date"].Value);
			Assert.Empty(voted.Documents);
		}

		// The voter merges the item tables row by row where the rows' zones meet; a row without a
		// zone takes the union of its columns' zones, and a column without a zone adds nothing.
		[Fact]
		public void VoterModuleMergesOnlyTheTableRowsThatMeet()
		{
			string sitemap = Sitemap("VoterTransformer", "<VoterTransformerSettings />");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice") { Producer = "DrabeTix Extraction" };
			pool.RootNode.Documents.Add(invoice);
			invoice.Fields.Add(ItemTable(pool, new[] { 1000, 1100 }, new[] { "1", "2" }, 60));
			Document art = new Document(pool, "Invoice") { Producer = "DrabeTix ART" };
			invoice.Documents.Add(art);
			art.Fields.Add(ItemTable(pool, new[] { 1100 }, new[] { "20" }, 90));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Table items = (Table)result.RootNode.Documents["Invoice"].Fields["Items"];
			Assert.Equal(new[] { "1", "20" }, items.Rows.Cast<TableRow>().Select(row => row.Columns["Qty"].Value).ToArray());
		}

		static Table ItemTable(DataPool pool, int[] tops, string[] quantities, int confidence)
		{
			Table table = new Table(pool, "Items");
			for (int i = 0; i < tops.Length; i++)
			{
				TableRow row = new TableRow(pool);
				row.Columns.Add(new Field(pool, "Qty", quantities[i], new System.Drawing.Rectangle(1500, tops[i], 100, 40), DataState.Ok) { Confidence = confidence });
				row.Columns.Add(NewField(pool, "Text", "Screws", DataState.Ok, confidence));
				table.Rows.Add(row);
			}
			return table;
		}

		// The runtime creates the candidates collector; it saves to its collection folder a copy of
		// each document for which ART found no sample (the default rule), here the second one.
		[Fact]
		public void CandidatesCollectorModuleSavesTheDocumentsWithoutASample()
		{
			string train = TestFiles.NewFolder();
			string sitemap = Sitemap("CandidatesCollectorTransformer",
				"<CandidatesCollectorTransformerSettings><CollectionFolder>" + train + "</CollectionFolder></CandidatesCollectorTransformerSettings>");
			DataPool pool = new DataPool();
			foreach (string sample in new[] { "12", "0" })
			{
				Document invoice = new Document(pool, "Invoice");
				invoice.SetAttribute("Sample", sample);
				invoice.Fields.Add(new Field(pool, "Number", "Sample " + sample));
				pool.RootNode.Documents.Add(invoice);
			}

			Assert.Equal(new[] { "Sample 0" }, CollectedNumbers(sitemap, pool, train));
		}

		// Two documents of one scan are saved within the same second under one name; each keeps
		// its own file.
		[Fact]
		public void CandidatesCollectorKeepsEachDocumentOfOneScan()
		{
			string train = TestFiles.NewFolder();
			string sitemap = Sitemap("CandidatesCollectorTransformer",
				"<CandidatesCollectorTransformerSettings><CollectionFolder>" + train + "</CollectionFolder></CandidatesCollectorTransformerSettings>");
			string image = Path.Combine(TestFiles.NewFolder(), "scan.png");
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(200, 100))
				bitmap.Save(image);
			DataPool pool = new DataPool();
			ImageSourceInstance scan = new ImageSourceInstance(pool, image);
			pool.RootNode.SourceInstances.Add(scan);
			PageInstance page = scan.CreatePageInstance(1);
			page.Variants.Add(new ImageVariantInstance(pool, page.Id, image, "png", SourceInstance.DefaultVariantName_OcrImage));
			foreach (string number in new[] { "A", "B" })
			{
				Document invoice = new Document(pool, "Invoice");
				invoice.SetAttribute("Sample", "0");
				invoice.Fields.Add(new Field(pool, "Number", number));
				invoice.Sources.Add(page.GetSource());
				pool.RootNode.Documents.Add(invoice);
			}

			Assert.Equal(new[] { "A", "B" }, CollectedNumbers(sitemap, pool, train).OrderBy(number => number).ToArray());
		}

		// The field rule: a voted document goes to training when its listed field (Total, from the
		// voter) was not read well, unless its vendor is in the value list.
		[Fact]
		public void CandidatesCollectorCountsUnreadListedFieldsAndSparesValuesInTheValueList()
		{
			string train = TestFiles.NewFolder();
			string sitemap = Sitemap("CandidatesCollectorTransformer",
				"<CandidatesCollectorTransformerSettings><CollectionFolder>" + train + "</CollectionFolder>" +
				"<NoSampleFound>false</NoSampleFound><NumberOfFields>true</NumberOfFields><Number>1</Number>" +
				"<ExceptInValueList>true</ExceptInValueList><ValueList><string>ACME</string></ValueList>" +
				"<BindedInValueListField><Path>Invoice/Vendor</Path></BindedInValueListField>" +
				"<FieldList><CollectFieldItem><BindedField><Path>Invoice/Total</Path></BindedField><Source>Voter</Source></CollectFieldItem></FieldList>" +
				"</CandidatesCollectorTransformerSettings>");
			DataPool pool = new DataPool();
			foreach (string[] values in new[] { new[] { "Read", "Globex", "Ok" }, new[] { "Rejected", "Globex", "Reject" }, new[] { "Listed", "ACME", "Reject" } })
			{
				Document invoice = new Document(pool, "Invoice") { Producer = "DrabeTix Voter" };
				invoice.Fields.Add(new Field(pool, "Number", values[0]));
				invoice.Fields.Add(new Field(pool, "Vendor", values[1]));
				invoice.Fields.Add(new Field(pool, "Total", "100.00", (DataState)System.Enum.Parse(typeof(DataState), values[2])));
				pool.RootNode.Documents.Add(invoice);
			}

			Assert.Equal(new[] { "Rejected" }, CollectedNumbers(sitemap, pool, train));
		}
	}
}
