using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELRAVEL.Imaging;
using DrabeTix.Data.Viewer;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Design;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace Enterprise.Tests
{
	public class DataViewerTests
	{
		internal static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control inner in All(child))
					yield return inner;
			}
		}

		[Fact]
		public void DataViewerOpensAResultWithItsTreeAndTheFieldsPageImage()
		{
			// A result as the runtime writes it: a document with a field "Total" read from a scanned page.
			NormDesignerTests.EnsureDisplay();
			string folder = TestFiles.NewFolder();
			string image = Path.Combine(folder, "page1.png");
			using (Bitmap page = new Bitmap(400, 300))
			{
				using (Graphics g = Graphics.FromImage(page))
					g.Clear(Color.White);
				page.Save(image, System.Drawing.Imaging.ImageFormat.Png);
			}
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			invoice.Sources.Add(new ImageSource(pool, image));
			Field total = new Field(pool, "Total", "12.50", new Rectangle(10, 20, 100, 30));
			total.Sources.Add((ImageSource)invoice.Sources[0].Clone());
			invoice.Fields.Add(total);
			string file = Path.Combine(folder, "result.xml");
			pool.Save(file);

			using (FormViewer viewer = new FormViewer())
			{
				viewer.Show();
				viewer.LoadPool(file);
				Application.DoEvents();

				Assert.Equal("Data Viewer - " + Path.GetFullPath(file), viewer.Text);
				XmlDataViewer data = All(viewer).OfType<XmlDataViewer>().Single();
				UltraTree tree = All(data).OfType<UltraTree>().Single();
				UltraTreeNode root = tree.Nodes[0];
				Assert.Equal("DrabeTix.Data", root.Text);
				UltraTreeNode document = root.Nodes.Single(n => n.Tag is Document);
				Assert.StartsWith("Invoice|", document.Text);
				// The first field is selected and its page shown.
				UltraTreeNode field = document.Nodes.Single(n => n.Tag is Field && !(n.Tag is Document));
				Assert.Equal("Total|" + total.State + "|" + total.Confidence + "|12.50", field.Text);
				Assert.True(field.Selected);
				ImageControl imageControl = All(data.Image).OfType<ImageControl>().Single();
				Assert.Equal(new Size(400, 300), imageControl.Image.Size);
			}
		}

		[Fact]
		public void DataViewerOpensAnotherFileAfterOneThatIsNoPool()
		{
			NormDesignerTests.EnsureDisplay();
			string file = Path.Combine(TestFiles.NewFolder(), "notes.xml");
			File.WriteAllText(file, "no pool");

			using (FormViewer viewer = new FormViewer())
			{
				viewer.Show();
				string warned = null;
				Timer timer = new Timer { Interval = 200 };
				timer.Tick += (sender, e) =>
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
					if (box != null)
					{
						warned = box.Text;
						box.DialogResult = DialogResult.OK;
					}
				};
				timer.Start();
				viewer.LoadPool(file);
				timer.Stop();

				Assert.Equal("Document not valid", warned);
				// Open and Open Cache Folder are usable again for the next file.
				UltraToolbarsManager toolbars = viewer.Controls.OfType<UltraToolbarsDockArea>().First().ToolbarsManager;
				Assert.True(toolbars.Toolbars[0].Tools["Open"].SharedProps.Enabled);
				Assert.True(toolbars.Toolbars[0].Tools["OpenCacheFolder"].SharedProps.Enabled);
			}
		}
	}
}
