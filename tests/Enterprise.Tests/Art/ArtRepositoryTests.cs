using System;
using System.Linq;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Engine;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtRepositoryTests
	{
		// The repository engine's PutDocument writes a document's header and fields into the
		// repository's record, and GetDocument reads them back into a data pool document (the
		// database in between is tried in Repositories/ArtRepositoryDatabaseTests).
		[Fact]
		public void ADocumentWrittenToTheRepositoryRecordReadsBack()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			invoice.Fields.Add(new Field(pool, "Number", "R-4711"));
			invoice.Fields.Add(new Field(pool, "Supplier", "Acme"));
			DataHelper.SetState(invoice, "active");

			DocumentV3 record = new DocumentV3();
			RepositoryWriterHelper.AddGeneralInformations(invoice, record);
			RepositoryWriterHelper.AddFields(invoice, record);

			DataPool readPool = new DataPool();
			Document read = new Document(readPool, record.DocumentType);
			RepositoryReaderHelper.GetGeneralInformations(record, read);
			RepositoryReaderHelper.GetFields(record, read);

			Assert.Equal("Invoice", read.Name);
			Assert.Equal("active", DataHelper.GetState(read));
			Assert.Equal(new[] { "Number=R-4711", "Supplier=Acme" },
				read.Fields.Cast<Field>().Select(f => f.Name + "=" + DataHelper.GetFieldValue(f)).OrderBy(s => s).ToArray());
		}
	}
}
