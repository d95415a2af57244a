using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design.SitemapEditorGo;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;
using Xunit;

namespace Enterprise.Tests
{
	public class SitemapEditorTests
	{
		private class Module : ITransferComponent
		{
			public string Name { get { return "Stamp"; } }
			public string Role { get { return "transformer"; } }
			public string Manufacturer { get { return "Tests"; } }
			public string Type { get { return "Enterprise.Tests.StampTransformer"; } }
			public string Description { get { return "Stamps the document"; } }
			public string Assembly { get { return "Enterprise.Tests.dll"; } }
		}

		private static string[] Steps(SitemapProject project)
		{
			return project.Sitemap.getPipelineDescriptor("Orders").PipelineComponents.Cast<IPipelineComponentDescriptor>().Select(c => c.Name).ToArray();
		}

		private static void Raise(Control control, string method, EventArgs args)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
		}

		/// <summary>
		/// The editor control shows the opened project's sitemap; a module dropped before the first
		/// step is registered through the dialog, a step dragged to the end moves there, and both
		/// stand in the saved file when the project is opened again.
		/// </summary>
		[Fact]
		public void EditorAddsAndMovesAComponentAndTheSavedSitemapReopens()
		{
			NormDesignerTests.EnsureDisplay();
			string file = Path.Combine(TestFiles.NewFolder(), "Orders.sitemap");
			File.WriteAllText(file,
				"<sitemap version='3.0'><components>" +
				"<component name='IsOrder' src='Enterprise.Tests.DocumentNameMatcher' assembly='Enterprise.Tests.dll' />" +
				"<component name='Check' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"<component name='Export' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"</components><pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='IsOrder'><configure /></component><component type='Check'><configure /></component>" +
				"<component type='Export'><configure /></component></pipeline></pipelines></sitemap>");

			SitemapProject project = new SitemapProject(file);
			using (Form form = new Form())
			{
				GoGraphControl editor = new GoGraphControl();
				editor.Dock = DockStyle.Fill;
				form.ClientSize = new Size(800, 400);
				form.Controls.Add(editor);
				editor.GuidanceSettings = new GuidanceSitemapSettings();
				editor.Sitemap = project.Sitemap;
				form.Show();
				Application.DoEvents();
				GoView view = (GoView)editor.Controls[0];
				IPipelineDescriptor orders = project.Sitemap.getPipelineDescriptor("Orders");

				// Drag "Export" behind "Check" and drop it past the pipeline's last step.
				editor.SelectedShape = orders.PipelineComponents[2];
				GoObject export = view.Selection.Primary;
				editor.SelectedShape = orders.PipelineComponents[1];
				GoObject check = view.Selection.Primary;
				Point from = view.ConvertDocToView(export.Center);
				Point to = view.ConvertDocToView(new PointF(export.Right + 10, export.Center.Y));
				Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
				Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
				Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
				Assert.Equal(new[] { "IsOrder", "Check", "Export" }, Steps(project));
				to = view.ConvertDocToView(new PointF(check.Left - 5, check.Center.Y));
				Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
				Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
				Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
				Assert.Equal(new[] { "IsOrder", "Export", "Check" }, Steps(project));

				// Drop the module behind "Check"; the dialog registers it under its own name.
				Timer confirm = new Timer { Interval = 100 };
				confirm.Tick += delegate
				{
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "RegisterComponentDialog");
					if (dialog != null)
					{
						confirm.Stop();
						dialog.AcceptButton.PerformClick();
					}
				};
				confirm.Start();
				editor.SelectedShape = orders.PipelineComponents[2];
				check = view.Selection.Primary;
				Point drop = view.PointToScreen(view.ConvertDocToView(new PointF(check.Right + 5, check.Center.Y)));
				DataObject data = new DataObject();
				data.SetData(new Module());
				Raise(view, "OnDragDrop", new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				Assert.Equal(new[] { "IsOrder", "Export", "Check", "Stamp" }, Steps(project));
				Assert.True(project.Sitemap.IsDirty);
				project.Save();
			}

			SitemapProject reopened = new SitemapProject(file);
			Assert.Equal(new[] { "IsOrder", "Export", "Check", "Stamp" }, Steps(reopened));
			Assert.Equal("Enterprise.Tests.StampTransformer", reopened.Sitemap.getComponentDescriptor("Stamp").Src);
		}
	}
}
