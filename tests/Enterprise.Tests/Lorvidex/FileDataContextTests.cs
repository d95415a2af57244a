using System;
using System.IO;
using Lorvidex.Data;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	public class FileDataContextTests
	{
		[Fact]
		public void APoolFileThatCannotBeReadStaysAsItWasWhenTheDocumentIsSaved()
		{
			// The files provider's context on a pool file cut short: reading the pool fails, and
			// so does Save, which must not write an empty pool over the file.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			try
			{
				string file = Path.Combine(folder, "invoice.xml");
				File.WriteAllText(file, "<datapool><document");
				FileDataContext context = new FileDataContext(new UnityContainer(), null, file, Path.Combine(folder, "schema.xml"));

				Assert.ThrowsAny<Exception>(() => context.DataPool);
				Assert.ThrowsAny<Exception>(() => context.Save());
				Assert.Equal("<datapool><document", File.ReadAllText(file));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
