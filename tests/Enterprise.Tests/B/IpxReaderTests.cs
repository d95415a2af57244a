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
	}
}
