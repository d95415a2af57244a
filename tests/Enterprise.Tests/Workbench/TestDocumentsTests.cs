using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrabeTix.Collections;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Yn;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace Enterprise.Tests
{
	public class TestDocumentsTests
	{
		[Fact]
		public void TestRunShowsEachDocumentsOutcomeAndColumnsAndItsResultOpensInTheDataViewer()
		{
			// As the test documents view runs its rows: the project's sitemap runs each document in a
			// progress dialog, the row shows Done and its custom column, and "Show Result" opens the
			// run's cache folder in the data viewer.
			NormDesignerTests.EnsureDisplay();
			string folder = TestFiles.NewFolder();
			string file = Path.Combine(folder, "Orders.sitemap");
			File.WriteAllText(file,
				"<sitemap version='3.0'><components><component name='Any' src='Enterprise.Tests.AnyDocumentMatcher' assembly='Enterprise.Tests.dll' />" +
				"<component name='Stamp' src='Enterprise.Tests.AnnotationStamp' assembly='Enterprise.Tests.dll' /></components>" +
				"<pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Any'><configure /></component><component type='Stamp'><configure /></component></pipeline></pipelines></sitemap>");
			SitemapProject project = new SitemapProject(file);
			// A scanned page added as "Add Document from File" adds it; a column shows the annotation the
			// pipeline's module stamps on it.
			string source = Path.Combine(folder, "order1.png");
			using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(200, 100))
				page.Save(source, System.Drawing.Imaging.ImageFormat.Png);
			InputItem item = new InputItem("order1.png", "order1.png", source);
			NotifyList<NavigationColumnDefinition> columns = new NotifyList<NavigationColumnDefinition>();
			columns.Add(new NavigationColumnDefinition { Name = "Pipeline", XPath = "//annotation[@key='Pipeline']" });
			using (ListView list = new ListView())
			{
				InputListViewItem row = new InputListViewItem(item, columns);
				list.Items.Add(row);
				InputListViewItem missing = new InputListViewItem(new InputItem("gone.png", "", Path.Combine(folder, "gone.png")), columns);
				missing.SetState(InputListViewItem.ItemState.Error, "File is missing");

				ProgressDialog dialog = new ProgressDialog();
				new ProcessInputItemsAction(new List<InputListViewItem> { row }, dialog, project, new SystemConfiguration());
				dialog.ShowDialog();

				Assert.Null(dialog.Exception);
				Assert.Equal(new[] { "order1.png", "Done", "Stamp" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
				Assert.Equal("File is missing", missing.SubItems[1].Text);
				Assert.Equal("", missing.SubItems[2].Text);
			}

			// The project keeps its test documents in "Orders.inputs" for the next session.
			project.InputItems.Add(item);
			project.SaveInputList();
			Assert.Equal("order1.png", new SitemapProject(file).InputItems.Single().Name);

			using (Form form = new Form())
			{
				XmlDataViewer viewer = new XmlDataViewer();
				form.Controls.Add(viewer);
				form.Show();
				viewer.Initialize(item.Name, new CacheFolder(item.OutputItem.CacheLocation));
				UltraTree tree = DataViewerTests.All(viewer).OfType<UltraTree>().Single();
				Assert.Equal("Stamp", viewer.DataPool.RootNode.Annotations["Pipeline"].Value);
				Assert.Equal("DrabeTix.Data", tree.Nodes[0].Text);
			}
		}
	}
}
