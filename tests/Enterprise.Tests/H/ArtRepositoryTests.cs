using System;
using System.Diagnostics;
using System.IO;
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
		// repository's record, and GetDocument reads them back into a data pool document; the
		// database in between is a SQL Server, which this machine has not.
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

	public class RepositoryWizardTests
	{
		// Unattended, the wizard shows only its database page and checks the server at once; when
		// the server refuses, the page shows the error and the wizard stays open for Cancel (the
		// timeout ends it: exit code 124), where a crash would end it before.
		[Fact]
		public void UnattendedWizardStaysOpenWhenTheServerRefuses()
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RepositoryWizard.exe");
			ProcessStartInfo start = new ProcessStartInfo("xvfb-run",
				"-a timeout 15 mono \"" + exe + "\" /unattended \"Data Source=localhost,1;User ID=sa;Password=x;Connect Timeout=2\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			using (Process process = Process.Start(start))
			{
				string error = process.StandardError.ReadToEnd();
				Assert.True(process.WaitForExit(60000));
				Assert.True(process.ExitCode == 124, error);
			}
		}
	}
}
