using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Enterprise.Tests
{
	public class LogoEditorTests
	{
		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).First();
		}

		/// <summary>A left button pressed and let go in an image view at image pixels, as the view's window gets it.</summary>
		private static void Drag(AxRensaNor.AxWelrilixImageView view, Point from, Point to)
		{
			Control window = view.Controls[0];
			Func<Point, MouseEventArgs> at = p => new MouseEventArgs(MouseButtons.Left, 1,
				view.ScrollOffsetX + (int)(p.X * view.ScalingFactor) + 1, view.ScrollOffsetY + (int)(p.Y * view.ScalingFactor) + 1, 0);
			foreach (var step in new[] { Tuple.Create("OnMouseDown", from), Tuple.Create("OnMouseMove", to), Tuple.Create("OnMouseUp", to) })
				typeof(Control).GetMethod(step.Item1, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { at(step.Item2) });
		}

		private static void ClickToolbar(ToolStrip toolbar, string command)
		{
			typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(toolbar, new object[] { new ToolStripItemClickedEventArgs(toolbar.Items[command]) });
		}

		[Fact]
		public void LogoSelectedInTheDirectoryIsCutTestedAndSavedWhenTheEditorCloses()
		{
			NormDesignerTests.EnsureDisplay();
			// A logo directory with one binary logo: a black ellipse on white, 60x40 pixels.
			string directory = TestFiles.NewFolder();
			var drawing = new Bitmap(60, 40);
			using (Graphics graphics = Graphics.FromImage(drawing))
			{
				graphics.Clear(Color.White);
				graphics.FillEllipse(Brushes.Black, 10, 5, 40, 30);
			}
			drawing.SetResolution(200, 200);
			new CGKIMAGINGLib.CgkImageClass(drawing, true).Save(Path.Combine(directory, "Star.0000.tif"), "TIFF");

			// The host application's calls: the editor, its logo directory, then the editor's window.
			var editor = new LogoEditor.LogoEditor();
			editor.LogoDirectory = directory;
			var seen = new List<string>();
			int tick = 0;
			var timer = new Timer { Interval = 200 };
			timer.Tick += (sender, e) =>
			{
				Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
				Form question = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Text == "Logo Editor");
				if (question != null)
				{
					seen.Add("asked");
					question.DialogResult = DialogResult.No;
					return;
				}
				Form form = forms.FirstOrDefault(f => f.Name == "FormLogoEditor");
				Form tester = forms.FirstOrDefault(f => f.Name == "FormLogoTester");
				if (form == null) return;
				var directoryView = Find<AxRensaNor.AxWelrilixImageView>(form, "ViewDirectory");
				var logoView = Find<AxRensaNor.AxWelrilixImageView>(form, "ViewLogo");
				var toolbar = Find<ToolStrip>(form, "Toolbar");
				switch (++tick)
				{
					case 2:
						// The logo's image in the directory view clicked: it is selected for editing.
						Drag(directoryView, new Point(20, 20), new Point(20, 20));
						seen.Add("selected " + Find<TextBox>(form, "EditLogoName").Text + " " + Find<Label>(form, "LabelFileName").Text);
						break;
					case 3:
						// Cut: a rectangle drawn from (5,3) to (45,33) keeps that part of the logo.
						ClickToolbar(toolbar, "CutLogo");
						Drag(logoView, new Point(5, 3), new Point(45, 33));
						var shown = (RensaNor.MetaImage)logoView.Image;
						seen.Add("cut " + shown.Width + "x" + shown.Height);
						break;
					case 4:
						toolbar.BeginInvoke((Action)(() => ClickToolbar(toolbar, "TestLogo")));
						break;
					case 7:
						var rows = Find<ListView>(tester, "ListView1").Items.Cast<ListViewItem>();
						seen.AddRange(rows.Select(row => string.Join(" | ", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
						tester.Close();
						break;
					case 8:
						form.BeginInvoke((Action)form.Close);
						break;
				}
			};
			timer.Start();
			editor.ShowLogoEditor();
			timer.Dispose();

			Assert.Equal("selected Star Star.0000.tif", seen[0]);
			Assert.Equal("cut 40x30", seen[1]);
			// The kernel stand-in's logo operator recognises nothing: the logo is reported not found,
			// so the logo data base stays unconfirmed and closing asks whether to test again.
			Assert.Equal("1 | Star | empty | not found", seen[2]);
			Assert.Equal("asked", seen[3]);
			// Closing saves the directory: the cut logo replaces the file, still binary.
			Assert.Equal(new[] { "Star.0000.tif" }, Directory.GetFiles(directory).Select(Path.GetFileName));
			var saved = new CGKIMAGINGLib.CgkImageClass();
			saved.Load(Path.Combine(directory, "Star.0000.tif"), "TIFF");
			Assert.Equal(new[] { 40, 30 }, new[] { saved.Width, saved.Height });
			Assert.Equal("binary", saved.PixelType);
		}
	}
}
