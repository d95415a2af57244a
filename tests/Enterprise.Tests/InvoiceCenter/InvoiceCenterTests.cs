using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using DrabeTix.Data.Xml;
using InvoiceCENTER;
using InvoiceCENTER.Data;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;
using Xunit;

namespace Enterprise.Tests
{
	public class InvoiceCenterTests
	{
		static Table Items(DataPool pool, Document invoice, params string[] amounts)
		{
			Table items = new Table(pool, "InvoiceItems");
			invoice.Fields.Add(items);
			int y = 500;
			foreach (string amount in amounts)
			{
				TableRow row = new TableRow(pool);
				items.Rows.Add(row);
				row.Fields.Add(new Field(pool, "ItemAmount", amount, new Rectangle(1500, y += 60, 200, 40)));
			}
			return items;
		}

		[Fact]
		public void InvoiceItemsWhoseAmountsAddUpToTheTotalAreConfirmed()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			Table items = Items(pool, invoice, "10.00", "20.50");

			new InvoiceItems().InterpretInvoiceItems(items, new Field(pool, "InvoiceTotal", "30.50"), null, null, null, null);
			Assert.Equal(DataState.Confirmed, items.State);

			Table wrong = Items(pool, invoice, "10.00", "20.50");
			new InvoiceItems().InterpretInvoiceItems(wrong, new Field(pool, "InvoiceTotal", "99.00"), null, null, null, null);
			Assert.NotEqual(DataState.Confirmed, wrong.State);
		}

		[Fact]
		public void TaxSearchTakesTheTaxRowsOutOfATableWithATextRow()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			Table items = Items(pool, invoice, "1000.00", "125.00", "1125.00");
			((TableRow)items.Rows[0]).Fields.Add(new Field(pool, "ItemInTaxQual", "Assessable"));
			TableRow text = new TableRow(pool);
			text.Fields.Add(new Field(pool, "ItemDescription", "Thank you"));
			items.Rows.Add(text);
			foreach (TableRow row in items.Rows)
				if (row.Fields["ItemAmount"] != null)
					row.Fields["ItemAmount"].State = DataState.Ok;

			TaxSearch search = new TaxSearch(new List<List<decimal>> { new List<decimal> { 12.5m }, new List<decimal>(), new List<decimal>(), new List<decimal>(), new List<decimal>() });
			search.fillResults(invoice, search.find(items));
			Assert.Equal("125.00", invoice.Fields["InvoiceVatAmount"].Value);
			Assert.Equal(1, items.Rows.Count);
		}

		[Fact]
		public void CurrencySearchFindsThePhraseNearTheItemAmountsOnTheOcrPage()
		{
			// The page's full text as the extraction writes it beside the image: one line "Rs. 30.50".
			string folder = TestFiles.NewFolder();
			string chars = "";
			int x = 1500;
			foreach (char c in "Rs.")
				chars += "<char><choices>1 " + c + " 95</choices><box>" + (x += 20) + " 700 18 30</box></char>";
			File.WriteAllText(Path.Combine(folder, "page1.xml"),
				"<drabetix><result><image><resolution><x>300</x><y>300</y></resolution><box>0 0 2480 3508</box><transform>" +
				"<offset><x>0</x><y>0</y></offset><stepx><x>1</x><y>0</y></stepx><stepy><x>0</x><y>1</y></stepy></transform></image><belravel><ocr><characterdetails><line><box>1500 700 200 30</box>" +
				"<geoword><logword>" + chars + "</logword></geoword></line></characterdetails></ocr></belravel></result></drabetix>");
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			invoice.Sources.Add(new ImageSource(pool, Path.Combine(folder, "page1.tif")));
			Items(pool, invoice, "10.00", "20.50");

			Assert.True(new CurrencySearch(new List<string> { "Rs." }).find(invoice, ".xml"));
			Field currency = (Field)invoice.Fields["InvoiceCurrency"];
			Assert.Equal("INR", currency.Value);
			Assert.True(currency.Zone.IntersectsWith(new Rectangle(1500, 700, 200, 30)));

			invoice.Fields.Remove(currency);
			Assert.False(new CurrencySearch(new List<string> { "EUR" }).find(invoice, ".xml"));

			// A full text without the image's transform is read in the page's own coordinates.
			string text = File.ReadAllText(Path.Combine(folder, "page1.xml"));
			File.WriteAllText(Path.Combine(folder, "page1.xml"), text.Remove(text.IndexOf("<transform>"), text.IndexOf("</image>") - text.IndexOf("<transform>")));
			Assert.True(new CurrencySearch(new List<string> { "Rs." }).find(invoice, ".xml"));
		}

		/// <summary>
		/// Creates the PO download tables, with order 4500000001 of vendor 100001 and the given item
		/// rows (amount, quantity, unit price, order, position, type, description, system).
		/// </summary>
		static void OrderTables(SqlConnection connection, string itemRows)
		{
			string text = " nvarchar(255) NOT NULL DEFAULT ''";
			new SqlCommand("CREATE TABLE [POHeaders] ([Id] int IDENTITY(1,1) PRIMARY KEY, [ORDERID]" + text + ", [VENDORID]" + text + ", [DELIVERY]" + text + ", [DELIVERYDATE]" + text +
				", [CURRENCY]" + text + ", [RESERVE1]" + text + ", [RESERVE2]" + text + ", [CUSTOM1]" + text + ", [CUSTOM2]" + text + ", [SYSTEM]" + text + ", [COMPANYCODE]" + text + ");" +
				"CREATE TABLE [POItems] ([Id] int IDENTITY(1,1) PRIMARY KEY, [AMOUNT]" + text + ", [QUANTITY]" + text + ", [UNITPRICE]" + text + ", [ORDERID]" + text + ", [POSITION]" + text +
				", [ITEMTYPE]" + text + ", [DELIVERY]" + text + ", [CONDITION]" + text + ", [DESCRIPTION]" + text + ", [UNIT]" + text + ", [RESERVE1]" + text + ", [RESERVE2]" + text +
				", [CUSTOM1]" + text + ", [CUSTOM2]" + text + ", [SYSTEM]" + text + ");" +
				"INSERT INTO [POHeaders] ([ORDERID], [VENDORID], [CURRENCY], [SYSTEM], [COMPANYCODE]) VALUES (N'4500000001', N'100001', N'EUR', N'ERP', N'1000');" +
				"INSERT INTO [POItems] ([AMOUNT], [QUANTITY], [UNITPRICE], [ORDERID], [POSITION], [ITEMTYPE], [DESCRIPTION], [SYSTEM]) VALUES " + itemRows, connection).ExecuteNonQuery();
		}

		[Fact]
		public void LineMatchingAssignsTheOrderLineOfTheDatabaseWhoseAmountTheItemHas()
		{
			// The order lines stand in the PO download tables of an SQL Server database, here the stand-in's.
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
					connection.ChangeDatabase("RdaDb10");
					OrderTables(connection, "(N'20.50', N'1', N'20.50', N'4500000001', N'00010', N'PURCHASE_ORDER_ITEM', N'Bolts', N'ERP'), (N'10.00', N'2', N'5.00', N'4500000001', N'00020', N'PURCHASE_ORDER_ITEM', N'Nuts', N'ERP')");
				}
				DataPool pool = new DataPool();
				Document invoice = new Document(pool, "Invoice");
				pool.RootNode.Documents.Add(invoice);
				Table items = Items(pool, invoice, "10.00");
				LineMatcher matcher = new LineMatcher();
				matcher.Configure(new SqlConnection(server.ConnectionString("RdaDb10")), "POHeaders", "POItems", LineMatcherParameters.GetDefaultParameters());
				IField[] orders = { new Field(pool, "InvoiceOrderNumbers", "4500000001") };

				matcher.Match("100001", "1000", "ERP", invoice, orders, new IField[0], items);

				TableRow item = (TableRow)items.Rows[0];
				Assert.Equal("4500000001", item.Fields["ItemOrderNumber"].Value);
				Assert.Equal("00020", item.Fields["ItemPOLineNumber"].Value);
			}
		}

		[Fact]
		public void LineMatchingOfUncheckedItemsAllowsTheAbsoluteQuantityTolerance()
		{
			// Two order lines of 10.00; the item's quantity was read as 3, one off the second line's 4.
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					OrderTables(connection, "(N'10.00', N'2', N'5.00', N'4500000001', N'00010', N'PURCHASE_ORDER_ITEM', N'Nuts', N'ERP'), (N'10.00', N'4', N'2.50', N'4500000001', N'00020', N'PURCHASE_ORDER_ITEM', N'Bolts', N'ERP')");
				}
				DataPool pool = new DataPool();
				Document invoice = new Document(pool, "Invoice");
				pool.RootNode.Documents.Add(invoice);
				Table items = Items(pool, invoice, "10.00");
				((TableRow)items.Rows[0]).Fields.Add(new Field(pool, "ItemQuantity", "3"));
				((TableRow)items.Rows[0]).Fields.Add(new Field(pool, "ItemUnitPrice", "2.50"));
				LineMatch matcher = new LineMatch(new SqlConnection(server.ConnectionString()), "POHeaders", "POItems", 0, false, 1, false, 0, false, false);

				matcher.Match("100001", "1000", "ERP", invoice, new[] { new Field(pool, "InvoiceOrderNumbers", "4500000001") }, new Field[0], items);

				Assert.Equal("00020", ((TableRow)items.Rows[0]).Fields["ItemPOLineNumber"]?.Value);
			}
		}

		[Fact]
		public void MergeModeKeepsTheItemsTypedWithoutAPlaceOnThePage()
		{
			// An invoice item typed in by hand has no source on the page; the merge sorts it with the
			// SnapMatch rows, and it stays in the table with its order line.
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [RdaDb11]", connection).ExecuteNonQuery();
					connection.ChangeDatabase("RdaDb11");
					OrderTables(connection, "(N'10.00', N'2', N'5.00', N'4500000001', N'00020', N'PURCHASE_ORDER_ITEM', N'Nuts', N'ERP')");
				}
				DataPool pool = new DataPool();
				Document invoice = new Document(pool, "Invoice");
				pool.RootNode.Documents.Add(invoice);
				Table items = Items(pool, invoice, "10.00");
				LineMatcherParameters parameters = LineMatcherParameters.GetDefaultParameters();
				parameters.SelectedMatchMode = LineMatcherParameters.MatchMode.Merge;
				LineMatcher matcher = new LineMatcher();
				matcher.Configure(new SqlConnection(server.ConnectionString("RdaDb11")), "POHeaders", "POItems", parameters);

				matcher.Match("100001", "1000", "ERP", invoice, new IField[] { new Field(pool, "InvoiceOrderNumbers", "4500000001") }, new IField[0], items);

				Assert.Equal(1, items.Rows.Count);
				Assert.Equal("00020", ((TableRow)items.Rows[0]).Fields["ItemPOLineNumber"].Value);
			}
		}
	}
}
