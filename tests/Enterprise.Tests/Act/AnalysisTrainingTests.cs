using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalmeVia.Common.Analysis;
using DalmeVia.Common.Analysis.Training;
using DrabeTix.Data.Xml;
using RunEventArgs = DrabeTix.Act.Design.StartTraining.RunEventArgs;
using DrabeTix.Act.Design;
using DrabeTix.Act.Engine;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("LoadManager")]
	public class AnalysisTrainingTests
	{
		private readonly LoadManagerProcess loadManager;

		public AnalysisTrainingTests(LoadManagerProcess loadManager)
		{
			this.loadManager = loadManager;
		}

		/// <summary>
		/// The ACT manager of the design screens on DalmeVia's training host: the analysis'
		/// StartTraining (its creator, the adaptive manager's form, is in no folder) and the
		/// Workbench over a tab control.
		/// </summary>
		private static ActManager NewActManager(string basePath, TabControl tabs, out ParameterSerializer module)
		{
			Type startTraining = typeof(Workbench).Assembly.GetType("DalmeVia.Common.Analysis.Training.StartTraining");
			var actManager = new ActManager((IStartTraining)Activator.CreateInstance(startTraining, Path.Combine(basePath, "Recognition.sitemap"), basePath, tabs));
			actManager.Workbench = new Workbench(tabs);
			module = new ParameterSerializer();
			module.Initialize("Classify", basePath);
			return actManager;
		}

		/// <summary>
		/// Starting the training opens the training dialog on the project's documents to train
		/// (the "File" import of the directory tree under the base path), with the training runtime;
		/// its folder button, laid out where a click reaches it, picks the folder (the folder browser
		/// confirmed as it opens) and the dialog counts the images in its class folders.
		/// </summary>
		[Fact]
		public void TrainingStartCountsTheImagesOfThePickedFolder()
		{
			NormDesignerTests.EnsureDisplay();
			string basePath = TestFiles.NewFolder();
			foreach (string name in new[] { "Invoice", "Reminder" })
			{
				Directory.CreateDirectory(Path.Combine(basePath, "MyDocumentsToTrain", name));
				for (int i = 0; i < 2; i++)
					using (var image = new System.Drawing.Bitmap(40, 40))
						image.Save(Path.Combine(basePath, "MyDocumentsToTrain", name, name + i + ".tif"), System.Drawing.Imaging.ImageFormat.Tiff);
			}
			using (var tabs = new TabControl())
			{
				ActManager actManager = NewActManager(basePath, tabs, out ParameterSerializer module);
				module.ClassNames.AddIfNotExists("Invoice");
				module.ClassNames.AddIfNotExists("Reminder");
				module.ClassNames.Save();
				var seen = new List<string>();
				var timer = new Timer { Interval = 200 };
				var folderBrowser = new Timer { Interval = 200 };
				folderBrowser.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form.Name != "TrainingDialog" && form.Visible)
							foreach (Control control in form.Controls)
								if (control is Button && control.Text == "OK")
								{
									folderBrowser.Stop();
									((Button)control).PerformClick();
									return;
								}
				};
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form.Name == "TrainingDialog" && form.Visible)
						{
							timer.Stop();
							seen.Add(form.Text);
							seen.Add(form.Controls.Find("comboBoxSources", true)[0].Text);
							seen.Add(form.Controls.Find("textBoxDirectoryTreePath", true)[0].Text);
							var button = (Button)form.Controls.Find("buttonSelectForAutomatedTraining", true)[0];
							Control reached = form;
							System.Drawing.Point center = button.PointToScreen(new System.Drawing.Point(button.Width / 2, button.Height / 2));
							for (Control child; (child = reached.GetChildAtPoint(reached.PointToClient(center))) != null; )
								reached = child;
							seen.Add(reached.Name + ": " + reached.Text);
							folderBrowser.Start();
							button.PerformClick();
							seen.Add(form.Controls.Find("labelNumberOfCandidates", true)[0].Text);
							form.Close();
							return;
						}
				};
				timer.Start();

				actManager.StartTraining("Recognition", module);

				Assert.Equal(new[] { "Start Training for Module 'Classify'", "File", Path.Combine(basePath, "MyDocumentsToTrain"),
					"buttonSelectForAutomatedTraining: Select Folder...", "Number of image files for training: 4." }, seen);
			}
		}

		/// <summary>
		/// The module's editor opens as a tab named after it, a second open reuses that tab, and
		/// closing the sitemap removes it, telling the manager which sitemap's editor closed (the
		/// removed tab is the sender).
		/// </summary>
		[Fact]
		public void WorkbenchReusesTheEditorsTabAndReportsItsClosing()
		{
			NormDesignerTests.EnsureDisplay();
			string basePath = TestFiles.NewFolder();
			using (var tabs = new TabControl())
			{
				ActManager actManager = NewActManager(basePath, tabs, out ParameterSerializer module);
				var closed = new List<object>();
				actManager.Workbench.EditorClosed += delegate(object sender, EditorEventArgs e) { closed.Add(sender); closed.Add(e.SitemapName); closed.Add(e.ModuleName); };

				actManager.ViewClasses("Recognition", module);
				Control first = tabs.TabPages[0].Controls[0];
				actManager.ViewClasses("Recognition", module);

				TabPage page = Assert.Single(tabs.TabPages.Cast<TabPage>());
				Assert.Equal("ClassesACT Module 'Classify'", page.Text);
				Control second = Assert.Single(page.Controls.Cast<Control>());
				Assert.NotSame(first, second);

				actManager.SitemapClose("Recognition");

				Assert.Empty(tabs.TabPages);
				Assert.Equal(new object[] { page, "Recognition", "Classify" }, closed);
			}
		}

		/// <summary>
		/// The optimize dialog's progress in the analyze phase of a run: an increment moves the bar
		/// on by one document (compute documents first, then the analyzed ones).
		/// </summary>
		[Fact]
		public void OptimizeProgressIncrementMovesOnByOneDocument()
		{
			Type type = typeof(ActManager).Assembly.GetType("DrabeTix.Act.Design.Parameters.Progress");
			var progress = (IProgressDialog)Activator.CreateInstance(type, 2);
			var worker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
			var values = new List<object>();
			worker.ProgressChanged += (sender, e) => values.Add(e.UserState.GetType().GetProperty("Value").GetValue(e.UserState));
			type.GetProperty("BackgroundWorker").SetValue(progress, worker);
			progress.SetLabel("Analyze Classifier");
			progress.Maximum = 10;
			progress.Value = 3;

			progress.Increment();

			Assert.Equal(new object[] { null, 13, 14 }, values);
		}

		/// <summary>
		/// The training run hands the documents to train to the Load Manager, whose nodes run
		/// them through the sitemap; each result is saved in the training folder and reported.
		/// </summary>
		[Fact]
		public void TrainingRunHasTheLoadManagerProcessItsDocuments()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = ClusterTests.ExportSitemap(folder);
			string training = Path.Combine(folder, "training");
			var documents = new Hashtable();
			foreach (string name in new[] { "Invoice", "Order" })
			{
				DataPool pool = new DataPool();
				pool.RootNode.Documents.Add(new Document(pool, name));
				pool.RootNode.Annotations.Add(new Annotation(pool, "TempTrainingFolder", training));
				documents[name.ToLowerInvariant()] = pool;
			}
			var finished = new List<string>();
			using (var synchronizer = new Control())
			{
				var runTime = new RunTime(sitemap, synchronizer);
				runTime.SingleRunFinished += delegate(object sender, RunEventArgs e) { lock (finished) finished.AddRange(e.RuntimeDocuments.Keys.Cast<string>()); };

				runTime.RunSync(documents);
			}

			Assert.Equal(new[] { "invoice", "order" }, finished.OrderBy(id => id));
			Assert.Equal(new[] { "invoice.data", "order.data" }, Directory.GetFiles(training, "*.data", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal(new[] { "Invoice_0000.xml", "Order_0000.xml" }, Directory.GetFiles(Path.Combine(folder, "out")).Select(Path.GetFileName).OrderBy(f => f));
		}

		/// <summary>
		/// A document whose result cannot be kept (it names no training folder) ends the run: it is
		/// reported as failed, so the training dialog counts it among the documents to train again.
		/// </summary>
		[Fact]
		public void TrainingRunReportsADocumentItCouldNotFinishAsFailed()
		{
			string folder = TestFiles.NewFolder();
			DataPool pool = new DataPool();
			pool.RootNode.Documents.Add(new Document(pool, "Invoice"));
			var failed = new List<string>();
			using (var synchronizer = new Control())
			{
				var runTime = new RunTime(ClusterTests.ExportSitemap(folder), synchronizer);
				runTime.SingleRunFinished += delegate(object sender, RunEventArgs e) { if (e.ContainsError) failed.AddRange(e.RuntimeDocuments.Keys.Cast<string>()); };

				runTime.RunSync(new Hashtable { { "0", pool } });
			}

			Assert.Equal(new[] { "0" }, failed);
		}
	}
}
