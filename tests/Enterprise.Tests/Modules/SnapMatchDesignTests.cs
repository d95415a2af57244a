using System.IO;
using System.Windows.Forms;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Design;
using DrabeTix.SnapMatch.Engine;
using Xunit;

namespace Enterprise.Tests
{
	public class SnapMatchDesignTests
	{
		// The parameter editor's "Find Duplicates" opens this dialog with the module's parameters;
		// when shown it computes the similar records of the module's index and shows the first
		// pair side by side.
		[Fact]
		public void DuplicatesDialogShowsTwoSimilarRecordsOfTheIndex()
		{
			string folder = TestFiles.NewFolder();
			string vendors = Path.Combine(folder, "vendors.txt");
			File.WriteAllText(vendors,
				"Id\tName\tCity\n" +
				"V100\tMiller Hardware Supplies\tSpringfield\n" +
				"V200\tNorthwind Office Furniture\tPortsmouth\n" +
				"V201\tNorthwind Office Furnitures\tPortsmouth\n");
			Parameters parameters = new Parameters();
			parameters.Initialize("Vendors", folder);
			parameters.CoreParameters.Columns.Add(new Column("Id", false));
			parameters.CoreParameters.Columns.Add(new Column("Name", true));
			parameters.CoreParameters.Columns.Add(new Column("City", true));
			Engine.CreateEngine(parameters).GetImportDataInterface().Import(parameters.CoreParameters, new FileDataReader(vendors, 65001, "\t", FileDataReader.TextDelimiters.None));
			// as the module's editor does when it opens
			Engine.CreateEngine(parameters).GetImportDataInterface().LoadCoreParametersFromCache();

			NormDesignerTests.EnsureDisplay();
			using (DuplicatesDetectionForm form = new DuplicatesDetectionForm())
			{
				form.Initialize(parameters);
				form.Show();
				Application.DoEvents();
				ListView records = (ListView)form.Controls.Find("listViewRecords", true)[0];
				Assert.Equal("Name", records.Items[1].Text);
				Assert.StartsWith("Northwind Office Furniture", records.Items[1].SubItems[1].Text);
				Assert.StartsWith("Northwind Office Furniture", records.Items[1].SubItems[2].Text);
			}
		}
	}
}
