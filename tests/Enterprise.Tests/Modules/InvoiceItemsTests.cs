using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class InvoiceItemsTests
	{
		[Fact]
		public void InvoiceItemsModuleConfirmsAnItemTableThatAddsUpToTheTotal()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "items.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Items' src='DrabeTix.Modules.InvoiceItems.InvoiceItemsTransformer' assembly='DrabeTix.Modules.InvoiceItems.dll' />" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Items' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Items'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			Table items = new Table(pool, "InvoiceItems");
			invoice.Fields.Add(items);
			foreach (string amount in new[] { "60.00", "40.00" })
			{
				TableRow row = new TableRow(pool);
				row.Fields.Add(new Field(pool, "ItemAmount", amount));
				items.Rows.Add(row);
			}
			invoice.Fields.Add(new Field(pool, "InvoiceTotalAmount", "100.00"));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Table interpreted = (Table)result.RootNode.Documents["Invoice"].Fields["InvoiceItems"];
			Assert.Equal(DataState.Confirmed, interpreted.State);
			Assert.Equal(2, interpreted.Rows.Count);
			Assert.NotNull(((TableRow)interpreted.Rows[0]).Fields["ItemType"]);
		}

		[Fact]
		public void InvoiceItemsModuleReadsTheTableAndTotalThatItsSettingsName()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "items.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='Items' src='DrabeTix.Modules.InvoiceItems.InvoiceItemsTransformer' assembly='DrabeTix.Modules.InvoiceItems.dll'>" +
				"      <settings><InvoiceItemsSettings><AutoMode>false</AutoMode><InvoiceItemsField>Positions</InvoiceItemsField><InvoiceTotalField>Sum</InvoiceTotalField></InvoiceItemsSettings></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Items' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='Items'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			// automatic mode would take this first table
			Table other = new Table(pool, "Other");
			invoice.Fields.Add(other);
			Table items = new Table(pool, "Positions");
			invoice.Fields.Add(items);
			foreach (string amount in new[] { "60.00", "40.00" })
			{
				TableRow row = new TableRow(pool);
				row.Fields.Add(new Field(pool, "ItemAmount", amount));
				items.Rows.Add(row);
			}
			invoice.Fields.Add(new Field(pool, "Sum", "100.00"));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			DataPool result = new DataPool(server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Table interpreted = (Table)result.RootNode.Documents["Invoice"].Fields["Positions"];
			Assert.Equal(DataState.Confirmed, interpreted.State);
		}
	}
}
