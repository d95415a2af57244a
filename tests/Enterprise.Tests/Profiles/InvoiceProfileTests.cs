using System.IO;
using System.Linq;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The invoice profile as the project manager creates it: a country's invoice application
	/// strategy with its document type strategy, which build the profile's output channel.
	/// </summary>
	[Collection("ProjectManager")]
	public class InvoiceProfileTests
	{
		[Fact]
		public void ProjectManagerCreatesAnInvoiceProfileAndReadsItBack()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectManager manager = ProjectManager.Instance;
				// no project database: the strategy creates no lookup tables
				manager.DatabaseConnectionNoCheck.Server = string.Empty;
				ProjectDescriptor created = manager.CreateProject(new DE_InvoiceApplicationStrategy(), "Rechnungen", false);
				string id = created.Id;

				manager.Close();
				ProjectDescriptor read = ProjectManager.Instance.GetProjectDescriptor(id);

				Assert.NotSame(created, read);
				Assert.IsType<DE_InvoiceApplicationStrategy>(read.Project.ApplicationStrategy);
				OutputChannel channel = read.Project.OutputChannels.Single();
				InvoiceDocumentTypeStrategy invoice = Assert.IsType<DE_InvoiceStrategy>(channel.Strategy);
				Assert.Equal("de-DE", invoice.Country.CountryCulture);
				// the table names come from the profile's id, the credit-note phrases from the application
				Assert.Equal(id + "_Vendors", invoice.VendorsTableName);
				Assert.Contains("Credit Note", invoice.PhraseList);
				Assert.Contains("Credit Suisse", invoice.ExclusionList);
				// the invoice fields, labelled for the country
				Assert.Equal("Referenznummer", channel.OutputFields.Single(f => f.Name == "InvoiceNumber").PresentationProperties.Label);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}
