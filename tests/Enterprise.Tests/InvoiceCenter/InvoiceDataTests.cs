using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Xml;
using DrabeTix.Data.Xml;
using InvoiceCENTER.Data;
using Xunit;

namespace Enterprise.Tests
{
	public class InvoiceDataTests
	{
		private static XmlNode Result(string xml)
		{
			XmlDocument extraction = new XmlDocument();
			extraction.LoadXml(xml);
			return extraction.DocumentElement;
		}

		[Fact]
		public void ExtractionResultsAreReadIntoTheInvoiceAndCheckedTogether()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			XmlNode index = Result("<index>"
				+ "<fieldresult><name>Item Quantity</name><value>5000</value><state>ok</state><box>10 20 300 40</box><confidence>87</confidence></fieldresult>"
				+ "<fieldresult><name>ItemUnitPrice</name><value>2.50</value><state>ok</state></fieldresult>"
				+ "<fieldresult><name>ItemAmount</name><value>12.50</value><state>error</state></fieldresult></index>");

			// As the extraction transformer saves a result: a second save of one name replaces it.
			new IcFld(index.ChildNodes[0], pool).saveData(invoice, "ItemQuantity");
			new IcFld(index.ChildNodes[0], pool).saveData(invoice, "ItemQuantity");
			new IcFld(index.ChildNodes[1], pool).saveData(invoice, "ItemUnitPrice");
			new IcFld(index.ChildNodes[2], pool).saveData(invoice, "ItemAmount");

			Assert.Equal(3, invoice.Fields.Count);
			Field quantity = (Field)invoice.Fields["ItemQuantity"];
			Assert.Equal("5000", quantity.Value);
			Assert.Equal(DataState.Ok, quantity.State);
			Assert.Equal(new Rectangle(10, 20, 300, 40), quantity.Zone);
			Assert.Equal(87, quantity.Confidence);

			// The item check of the verification: all three values must be ok.
			IcDec q = new IcDec(quantity), u = new IcDec((Field)invoice.Fields["ItemUnitPrice"]), a = new IcDec((Field)invoice.Fields["ItemAmount"]);
			Assert.False(IcDec.allOk(q, u, a));
			a.State = DataState.Ok;
			Assert.True(IcDec.allOk(q, u, a));
			Assert.Equal((decimal)a, (decimal)q * (decimal)u / 1000);
		}

		[Fact]
		public void VendorVoteTakesTheVendorOfMostOrderNumbers()
		{
			DataPool pool = new DataPool();
			Field[] orders = new Field[3];
			string[] vendors = { "7", "5", "7" };
			for (int i = 0; i < orders.Length; i++)
			{
				orders[i] = new Field(pool, "InvoiceOrderNumbers", "45000" + i);
				orders[i].Annotations.Add(new Annotation(pool, "Value", vendors[i]));
			}
			Field database = new Field(pool, "VENDORID", "7", DataState.New);
			Field read = new Field(pool, "InvoiceVendorNumber", "300", DataState.New);

			Assert.Equal("7", IcVendors.voteVendorNumber(orders, database, read, null));
			// Without orders the read number wins over the database one; alone, the database one.
			Assert.Equal("300", IcVendors.voteVendorNumber(new Field[0], database, read, null));
			read.State = DataState.Empty;
			Assert.Equal("7", IcVendors.voteVendorNumber(new Field[0], database, read, null));
		}

		[Fact]
		public void ColumnSumRuleChecksTheTotalAgainstTheItems()
		{
			XmlDocument conf = new XmlDocument();
			conf.LoadXml("<sitemap><component name='InvoiceNetAmount'><setting>"
				+ "<NormField name='Norm3'><CheckColumnSum column='ItemAmount' tol='0.01'/></NormField>"
				+ "</setting></component></sitemap>");
			IcFieldConfXXXTransform rules = new IcFieldConfXXXTransform(conf, "Norm3");

			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			Table items = new Table(pool, "InvoiceItems");
			invoice.Fields.Add(items);
			foreach (string amount in new[] { "60.00", "38.50" })
			{
				TableRow row = new TableRow(pool);
				row.Fields.Add(new Field(pool, "ItemAmount", amount));
				items.Rows.Add(row);
			}
			Field net = new Field(pool, "InvoiceNetAmount", "100.00", DataState.Valid);
			invoice.Fields.Add(net);
			ListDictionary args = new ListDictionary { { "step", "Norm3" } };

			rules.Transform(net, args, "");
			Assert.Equal(DataState.ILLEGAL, net.State);
			Assert.Equal("1.50", net.Annotations["columnDiff"].Value);

			((Field)((TableRow)items.Rows[1]).Fields["ItemAmount"]).Value = "40.00";
			net.State = DataState.Valid;
			rules.Transform(net, args, "");
			Assert.Equal(DataState.Valid, net.State);
			Assert.Null(net.Annotations["columnDiff"]);
		}

		[Fact]
		public void DbContainsChecksSeveralOrderNumbersOnOneConnection()
		{
			XmlDocument conf = new XmlDocument();
			conf.LoadXml("<sitemap><component name='InvoiceOrderNumber'><setting><NormField name='PreVote'><dbContains ref='OrdersDB'/></NormField></setting></component>"
				+ "<component name='InvoiceDeliveryNote'><setting><NormField name='PreVote'><dbContains ref='OrdersDB'/></NormField></setting></component></sitemap>");
			IcFieldConfXXXTransform rules = new IcFieldConfXXXTransform(conf, "PreVote");
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			using (var connection = new SqlConnection(server.ConnectionString()))
			{
				connection.Open();
				new SqlCommand("CREATE TABLE [Positions] ([ORDERID] nvarchar(20) NOT NULL); INSERT INTO [Positions] VALUES (N'4500000001')", connection).ExecuteNonQuery();
				DataPool pool = new DataPool();
				Field order = new Field(pool, "InvoiceOrderNumber", "4500000001", DataState.Changed);
				Field note = new Field(pool, "InvoiceDeliveryNote", "4500000002", DataState.Changed);
				ListDictionary args = new ListDictionary { { "step", "PreVote" }, { "OrdersDB", connection }, { "PositionsTable", "Positions" } };

				rules.Transform(order, args, "");
				rules.Transform(note, args, "");
				Assert.Equal(DataState.Valid, order.State);
				Assert.Equal(DataState.ILLEGAL, note.State);
			}
		}

		[Fact]
		public void WaitUntilOpenOpensTheConnectionOnceTheServerIsBack()
		{
			// the database server comes up two seconds after the call
			int port = ScanAppTests.FreePort();
			SqlServerStandIn server = null;
			var later = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000); server = SqlServerStandIn.Start(port); });
			later.Start();
			try
			{
				using (var connection = new SqlConnection("Data Source=127.0.0.1," + port + ";User ID=" + SqlServerStandIn.User + ";Password=" + SqlServerStandIn.Password + ";Pooling=false;Connect Timeout=1"))
				{
					IcFld.waitUntilOpen(connection);
					Assert.Equal(ConnectionState.Open, connection.State);
				}
			}
			finally
			{
				later.Join();
				server?.Dispose();
			}
		}
	}
}
