using System.IO;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class DataPoolTests
	{
		[Fact]
		public void DataPoolSavesAndLoadsDocumentsWithTypedFields()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "pool.xml");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			invoice.Fields.Add(new Field(pool, "Number", "R-4711"));
			invoice.Fields.Add(new Amount(pool, "Total", 1234.5m));
			invoice.Fields["Number"].State = DataState.Ok;
			pool.Save(file);

			DataPool loaded = new DataPool();
			loaded.Load(file);
			Document read = loaded.RootNode.Documents["Invoice"];
			Assert.Equal(2, read.Fields.Count);
			Assert.Equal("R-4711", read.Fields["Number"].Value);
			Assert.Equal(DataState.Ok, read.Fields["Number"].State);
			Amount total = Assert.IsType<Amount>(read.Fields["Total"]);
			Assert.Equal(1234.5m, (decimal)total);

			total.SetValue(99m);
			read.Fields["Number"].Value = "R-4712";
			Assert.Equal(99m, total.GetValue());
			Assert.Equal("R-4712", loaded.RootNode.SelectSingleNode("Invoice/Number/value").Text);
		}
	}
}
