using System.IO;
using System.Linq;
using DrabeTix.Runtime.Design.Ipx;
using Xunit;

namespace Enterprise.Tests
{
	public class IpxReaderTests
	{
		[Fact]
		public void IpxReaderReadsClassesTypesAndTheirIndexFields()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "setup.ipx");
			File.WriteAllText(file,
				"<drabetixsetup>" +
				"<class><name>Unknown</name></class>" +
				"<class><name>Invoices</name><index><amount><name>Total</name></amount></index>" +
				"<typelink><name>Types.Invoices.Invoice</name><index><date><name>InvoiceDate</name></date></index></typelink></class>" +
				"<class><name>Letters</name></class>" +
				"</drabetixsetup>");

			var reader = new IpxReader();
			reader.read(file);

			// The unknown class is moved behind all others.
			Assert.Equal(new[] { "Invoices", "Letters", "Unknown" }, reader.DocumentClasses.Cast<DocumentClass>().Select(c => c.Name).ToArray());
			DocumentType invoice = reader["Invoices"]["Invoice"];
			Assert.Equal(new[] { "InvoiceDate", "Total" }, invoice.IndexFields.Cast<Field>().Select(f => f.Name).ToArray());
			Assert.Equal(FieldType.DATE, ((Field)invoice.IndexFieldsDocType[0]).Type);
			Assert.Equal(0, reader.HasErrors);
		}

		[Fact]
		public void UsInvoiceItemsFieldIsTabular()
		{
			// The settings dialog lists the method of a tabular field in its table panel only.
			string file = Path.Combine(TestFiles.NewFolder(), "setup.ipx");
			File.WriteAllText(file,
				"<drabetixsetup><class><name>Unknown</name><typelink><name>Types.Unknown.Custom</name><index>" +
				"<usinvoiceitems><name>Items</name><columns><column><name>Qty</name><amount><name>Qty</name></amount></column></columns></usinvoiceitems>" +
				"<date><name>InvoiceDate</name></date></index></typelink></class></drabetixsetup>");

			var reader = new IpxReader();
			reader.read(file);

			Field[] fields = reader["Unknown"]["Custom"].IndexFields.Cast<Field>().ToArray();
			Assert.True(fields.Single(f => f.Name == "Items").IsTabularField());
			Assert.False(fields.Single(f => f.Name == "InvoiceDate").IsTabularField());
		}
	}
}
