/*
 * Shows one training document at a time from an ActTrainResources collection, with the engine's
 * ranked classification results and nearest neighbors beside it, and lets the user train or delete
 * it. ShowDocument binds the active document to the hosted controls. Depending on which toolbar
 * buttons are pushed, it then calls ShowResults, DisplayActiveNeighbor and UpdateFeatures. The
 * Pushed state of the show-results and show-neighbors buttons acts as shared mode state that
 * almost every method reads, and showingDocument holds back feature updates while a document is
 * being bound. Engine and collection events trigger these refreshes, and most database or IO
 * failures are logged and reported in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Media;
using System.Windows.Forms;
using System.IO;

using BELRAVEL.Imaging;
using System.Resources;

using DrabeTix.Diagnostics.Tracing;

using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Training
{
	public class Training : UserControl
	{
		private static readonly ITrace tr = TraceManager.GetTracer(typeof(Training));

		private System.ComponentModel.Container components;
		/// <summary>
		/// Set in the constructor; its DataChanged and ParameterChanged subscriptions are removed
		/// again in Dispose.
		/// </summary>
		private ActEngine engine;
		private Label labelState;
		/// <summary>
		/// Set at the start of ShowDocument and cleared only once a document has been bound, so it
		/// stays true while no document exists and UpdateFeatures stays inert until one appears.
		/// </summary>
		bool showingDocument = false;
		private Panel panelControl;
		private Navigation navigationDocument;
		private Content contentDocument;
		private ListView listViewNeighbors;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader7;
		private ListView listBoxResult;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private Panel panelClosestDocument;
		private Content contentNeighbor;
		private Label labelNeighborPosition;
		private Label labelBorder;
		private Splitter splitter1;
		private Panel panelResult;
		private Panel panelSourceNeighbor;
		private Source sourceClosestDocument;
		private Panel panelSourceDocument;
		private Source sourceDocument;
		/// <summary>
		/// The constructor builds a collection from the engine, and Open swaps in the caller's
		/// collection.
		/// </summary>
		ActTrainResources actTrainResources;
		/// <summary>
		/// Expanded height of panelControl, saved when the result lists collapse and restored when
		/// they are shown again; it starts at 0 and gets the designer height from the
		/// ShowListboxes(false) call in the constructor.
		/// </summary>
		int panelControlHeight = 0;
		bool showNeighbors = false;

		ClassNames classNames;
		/// <summary>
		/// Last seen computer and repository names, compared in Training_ParameterChanged to detect
		/// a repository switch.
		/// </summary>
		string computerName = "";
		string repositoryName = "";

		public Training(ActEngine engine)
		{
			// Must run first: every event hookup below needs the child controls to exist.
			InitializeComponent();

			actTrainResources = new ActTrainResources(engine);

			contentDocument.autoCompleteComboBox.TextChanged  += 
                new System.EventHandler(this.autoCompleteComboBox1_TextChanged);
            contentDocument.autoCompleteComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.autoCompleteComboBox1_KeyDown);
            navigationDocument.toolBarNavigation.ButtonClick += new ToolBarButtonClickEventHandler(toolBarNavigation_ButtonClick);
			listBoxResult.SelectedIndexChanged += new EventHandler(this.listBoxResult_SelectedIndexChanged);
			listViewNeighbors.SelectedIndexChanged += new EventHandler(listViewNeighbors_SelectedIndexChanged);

			this.SizeChanged +=new EventHandler(Client_SizeChanged);

			// Starts collapsed, and this records the designer height of panelControl before
			// anything resizes it.
			ShowListboxes(false);
			this.engine = engine;

			// Throws ArgumentNullException if the engine has no class names.
			SetClassNames(engine.Parameters.ClassNames);

			computerName = engine.Parameters.ComputerName;
			repositoryName = engine.Parameters.RepositoryName;

			// Overrides the 1000-page limit set in the designer on both Source controls.
			this.StopReadingAfterPage = engine.Parameters.StopReadingAfterPage;
			engine.DataChanged += new EventHandler<DataChangedEventArgs>(this.Training_DataChanged);
			engine.ParameterChanged += new System.EventHandler<ParameterEventArgs>(this.Training_ParameterChanged);
			engine.ClearMyDocumentsToTrainFolder += new EventHandler(engine_ClearMyDocumentsToTrainFolder);
		}

		/// <summary>
		/// Re-raised through OnDocumentTrainedDeleted, which Open subscribes to the collection's
		/// own DocumentTrainedDeleted, so listeners get the original sender.
		/// </summary>
		public event EventHandler DocumentTrainedDeleted;

		protected virtual void OnDocumentTrainedDeleted(object sender, EventArgs e)
		{
			if (DocumentTrainedDeleted != null)
				DocumentTrainedDeleted(sender, e);
		}

		/// <summary>
		/// Deletes, after confirmation, the origin files of documents that were trained or deleted;
		/// nothing happens when the list is empty.
		/// </summary>
		public void RemoveOriginFiles()
        {
			List<string> l = actTrainResources.GetTrainedDeletedOriginFilenames();
			if (l.Count > 0)
			{
				// Button2 is the default, so pressing Enter answers No and keeps the files.
				if (MessageBox.Show(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} candidates have been trained or deleted.\nDo you want to remove their origins, so that they won't be imported in the training in the future?", l.Count), "DrabeTix ACT Training", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
					// One try covers the whole loop, so the first IOException stops it; files
					// deleted before that stay deleted, and other exception types are not caught
					// here.
					try
					{
						foreach (string s in l)
							File.Delete(s);
					}
					catch (IOException ex)
					{
						tr.WriteError("Couldn't remove origin files", ex);
						MessageBox.Show("Couldn't remove origin files: " + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
			}
        }

		public void EditorClosed()
        {
			// Runs before Clear because it reads the trained or deleted file list from
			// actTrainResources.
			RemoveOriginFiles();
			actTrainResources.Clear();
		}

		/// <summary>
		/// Ctrl+1 to Ctrl+9 in the class combo trains the document with the nth result, and only
		/// while the result list is shown; for example, Ctrl+3 picks index 2, and with only two
		/// results the key is left unhandled.
		/// </summary>
		private void autoCompleteComboBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (!navigationDocument.toolBarButtonShowResults.Pushed)
				return;

			if (!e.Control)
				return;

			int nr = 0;

			switch (e.KeyCode)
			{
				case Keys.D1: nr = 1; break;
				case Keys.D2: nr = 2; break;
				case Keys.D3: nr = 3; break;
				case Keys.D4: nr = 4; break;
				case Keys.D5: nr = 5; break;
				case Keys.D6: nr = 6; break;
				case Keys.D7: nr = 7; break;
				case Keys.D8: nr = 8; break;
				case Keys.D9: nr = 9; break;
			}
			
			if (nr > 0)
			{
				// Converts the 1-based key number to a 0-based row index.
				nr--;

				if (nr < listBoxResult.Items.Count)
				{
					// Selecting the row runs listBoxResult_SelectedIndexChanged, which copies the
					// row's class into the document's DisplayClass before Train is called.
					listBoxResult.Items[nr].Selected = true;

					TrainDocument();
					e.Handled = true;
				}
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unhooks the engine events so the engine no longer calls into this disposed
				// control.
				engine.DataChanged -= new EventHandler<DataChangedEventArgs>(this.Training_DataChanged);
				engine.ParameterChanged -= new System.EventHandler<ParameterEventArgs>(this.Training_ParameterChanged);

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Training));
			this.panelControl = new System.Windows.Forms.Panel();
			this.labelState = new System.Windows.Forms.Label();
			this.panelClosestDocument = new System.Windows.Forms.Panel();
			this.contentNeighbor = new DrabeTix.Act.Design.Training.Content();
			this.labelNeighborPosition = new System.Windows.Forms.Label();
			this.labelBorder = new System.Windows.Forms.Label();
			this.listBoxResult = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.listViewNeighbors = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.contentDocument = new DrabeTix.Act.Design.Training.Content();
			this.navigationDocument = new DrabeTix.Act.Design.Training.Navigation();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelResult = new System.Windows.Forms.Panel();
			this.panelSourceDocument = new System.Windows.Forms.Panel();
			this.sourceDocument = new DrabeTix.Act.Design.Training.Source();
			this.panelSourceNeighbor = new System.Windows.Forms.Panel();
			this.sourceClosestDocument = new DrabeTix.Act.Design.Training.Source();
			this.panelControl.SuspendLayout();
			this.panelClosestDocument.SuspendLayout();
			this.panelResult.SuspendLayout();
			this.panelSourceDocument.SuspendLayout();
			this.panelSourceNeighbor.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelControl.Controls.Add(this.labelState);
			this.panelControl.Controls.Add(this.panelClosestDocument);
			this.panelControl.Controls.Add(this.listBoxResult);
			this.panelControl.Controls.Add(this.listViewNeighbors);
			this.panelControl.Controls.Add(this.contentDocument);
			this.panelControl.Controls.Add(this.navigationDocument);
			resources.ApplyResources(this.panelControl, "panelControl");
			this.panelControl.Name = "panelControl";
			this.panelControl.SizeChanged += new System.EventHandler(this.panelControl_SizeChanged);
			// 
			// labelState
			// 
			resources.ApplyResources(this.labelState, "labelState");
			this.labelState.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelState.Name = "labelState";
			// 
			// panelClosestDocument
			// 
			resources.ApplyResources(this.panelClosestDocument, "panelClosestDocument");
			this.panelClosestDocument.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelClosestDocument.Controls.Add(this.contentNeighbor);
			this.panelClosestDocument.Controls.Add(this.labelNeighborPosition);
			this.panelClosestDocument.Controls.Add(this.labelBorder);
			this.panelClosestDocument.Name = "panelClosestDocument";
			// 
			// contentNeighbor
			// 
			resources.ApplyResources(this.contentNeighbor, "contentNeighbor");
			this.contentNeighbor.AutoCompleteComboBoxText = "";
			this.contentNeighbor.Name = "contentNeighbor";
			// 
			// labelNeighborPosition
			// 
			resources.ApplyResources(this.labelNeighborPosition, "labelNeighborPosition");
			this.labelNeighborPosition.BackColor = System.Drawing.SystemColors.ControlDark;
			this.labelNeighborPosition.ForeColor = System.Drawing.SystemColors.Window;
			this.labelNeighborPosition.Name = "labelNeighborPosition";
			// 
			// labelBorder
			// 
			resources.ApplyResources(this.labelBorder, "labelBorder");
			this.labelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
			this.labelBorder.ForeColor = System.Drawing.SystemColors.Window;
			this.labelBorder.Name = "labelBorder";
			// 
			// listBoxResult
			// 
			resources.ApplyResources(this.listBoxResult, "listBoxResult");
			this.listBoxResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			this.listBoxResult.FullRowSelect = true;
			this.listBoxResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listBoxResult.HideSelection = false;
			this.listBoxResult.MultiSelect = false;
			this.listBoxResult.Name = "listBoxResult";
			this.listBoxResult.UseCompatibleStateImageBehavior = false;
			this.listBoxResult.View = System.Windows.Forms.View.Details;
			this.listBoxResult.DoubleClick += new System.EventHandler(this.listBoxResult_DoubleClick);
			this.listBoxResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxResult_KeyDown);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// listViewNeighbors
			// 
			resources.ApplyResources(this.listViewNeighbors, "listViewNeighbors");
			this.listViewNeighbors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader4,
            this.columnHeader7});
			this.listViewNeighbors.FullRowSelect = true;
			this.listViewNeighbors.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewNeighbors.HideSelection = false;
			this.listViewNeighbors.MultiSelect = false;
			this.listViewNeighbors.Name = "listViewNeighbors";
			this.listViewNeighbors.UseCompatibleStateImageBehavior = false;
			this.listViewNeighbors.View = System.Windows.Forms.View.Details;
			this.listViewNeighbors.Click += new System.EventHandler(this.listViewNeighbors_Click);
			// 
			// columnHeader5
			// 
			resources.ApplyResources(this.columnHeader5, "columnHeader5");
			// 
			// columnHeader6
			// 
			resources.ApplyResources(this.columnHeader6, "columnHeader6");
			// 
			// columnHeader4
			// 
			resources.ApplyResources(this.columnHeader4, "columnHeader4");
			// 
			// columnHeader7
			// 
			resources.ApplyResources(this.columnHeader7, "columnHeader7");
			// 
			// contentDocument
			// 
			this.contentDocument.AutoCompleteComboBoxText = "";
			resources.ApplyResources(this.contentDocument, "contentDocument");
			this.contentDocument.Name = "contentDocument";
			// 
			// navigationDocument
			// 
			resources.ApplyResources(this.navigationDocument, "navigationDocument");
			this.navigationDocument.Name = "navigationDocument";
			this.navigationDocument.TabStop = false;
			// 
			// splitter1
			// 
			this.splitter1.Cursor = System.Windows.Forms.Cursors.HSplit;
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// panelResult
			// 
			this.panelResult.Controls.Add(this.panelSourceDocument);
			this.panelResult.Controls.Add(this.panelSourceNeighbor);
			resources.ApplyResources(this.panelResult, "panelResult");
			this.panelResult.Name = "panelResult";
			// 
			// panelSourceDocument
			// 
			resources.ApplyResources(this.panelSourceDocument, "panelSourceDocument");
			this.panelSourceDocument.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSourceDocument.Controls.Add(this.sourceDocument);
			this.panelSourceDocument.Name = "panelSourceDocument";
			// 
			// sourceDocument
			// 
			resources.ApplyResources(this.sourceDocument, "sourceDocument");
			this.sourceDocument.Name = "sourceDocument";
			this.sourceDocument.StopReadingAfterPage = 1000;
			// 
			// panelSourceNeighbor
			// 
			resources.ApplyResources(this.panelSourceNeighbor, "panelSourceNeighbor");
			this.panelSourceNeighbor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSourceNeighbor.Controls.Add(this.sourceClosestDocument);
			this.panelSourceNeighbor.Name = "panelSourceNeighbor";
			// 
			// sourceClosestDocument
			// 
			resources.ApplyResources(this.sourceClosestDocument, "sourceClosestDocument");
			this.sourceClosestDocument.Name = "sourceClosestDocument";
			this.sourceClosestDocument.StopReadingAfterPage = 1000;
			// 
			// Training
			// 
			this.Controls.Add(this.panelResult);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelControl);
			this.Name = "Training";
			resources.ApplyResources(this, "$this");
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Training_HelpRequested);
			this.panelControl.ResumeLayout(false);
			this.panelClosestDocument.ResumeLayout(false);
			this.panelResult.ResumeLayout(false);
			this.panelSourceDocument.ResumeLayout(false);
			this.panelSourceNeighbor.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Both combos, the one for the document and the one for the neighbor, get the same class
		/// list; a null argument throws.
		/// </summary>
		public void SetClassNames(ClassNames classNames)
		{
			if (classNames == null)
				throw new ArgumentNullException("classNames");

            this.classNames = classNames;
           
			contentNeighbor.SetClasses(classNames.GetClassNames());
			contentDocument.SetClasses(classNames.GetClassNames());
		}

		/// <summary>
		/// The getter reads only the closest-document viewer; the setter writes both viewers, so
		/// the two values stay equal.
		/// </summary>
		public int StopReadingAfterPage
		{
			get { return sourceClosestDocument.StopReadingAfterPage; }
			set { sourceClosestDocument.StopReadingAfterPage = sourceDocument.StopReadingAfterPage = value; }
		}

		/// <summary>
		/// Replaces the shown collection. If documents the user chose are still untrained, a No
		/// answer leaves everything unchanged. Otherwise the old collection's origin files are
		/// offered for deletion, its events are unhooked, the new one is hooked, and the first
		/// document is shown.
		/// </summary>
		public void Open(ActTrainResources actTrainResources)
        {
			if (actTrainResources == null)
				throw new ArgumentNullException("actTrainResources");

			// Check if we have unfinished (asked for but not loaded) work
			if (this.actTrainResources.DocumentToTrainCount > 0)
			{
				// Both counts come from the collection being replaced, not from the one passed in.
				if (MessageBox.Show(String.Format(System.Globalization.CultureInfo.InvariantCulture, "The training view visualizes both documents to train and samples." + Environment.NewLine + "There are {0} of {1} documents you selected for training not trained yet." + Environment.NewLine + "If you proceed, these documents will be removed from training." + Environment.NewLine + "Do you want to proceed?", this.actTrainResources.DocumentToTrainCount, this.actTrainResources.DocumentCount), "DrabeTix ACT Training", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}

			if (this.actTrainResources != null)
            {
				// Eventually remove documents
				RemoveOriginFiles();
				// Unhook events
				this.actTrainResources.RefreshTraining -= new EventHandler(actTrainResources_RefreshTraining);
				this.actTrainResources.DocumentTrainedDeleted -= new EventHandler(this.OnDocumentTrainedDeleted);
			}

			this.actTrainResources = actTrainResources;

			this.actTrainResources.RefreshTraining += new EventHandler(actTrainResources_RefreshTraining);
			// Routes the collection's event to OnDocumentTrainedDeleted, so it is re-raised as
			// this control's DocumentTrainedDeleted.
			actTrainResources.DocumentTrainedDeleted += new EventHandler(this.OnDocumentTrainedDeleted);
        	ShowDocument();

			contentDocument.FocusClassCombo();
        }

        /// <summary>
        /// The collection asks for a redraw, and the whole view is rebuilt from its active
        /// document.
        /// </summary>
        private void actTrainResources_RefreshTraining(object sender, EventArgs e)
        {
			ShowDocument();
        }

		/// <summary>
		/// Write-only. Turning training mode on collapses the result and neighbor views and
		/// disables both toolbar buttons until it is turned off again.
		/// </summary>
		public bool TrainingMode
		{
			set
			{
				if (value && this.navigationDocument.toolBarButtonShowResults.Pushed)
				{
					navigationDocument.toolBarButtonShowResults.Pushed = false;
					// Setting Pushed in code does not raise the toolbar's ButtonClick, so the
					// handler is called directly to collapse the lists.
					toolBarNavigation_ButtonClick(this, new ToolBarButtonClickEventArgs(navigationDocument.toolBarButtonShowResults));
				}

				navigationDocument.toolBarButtonShowNeighbors.Enabled = navigationDocument.toolBarButtonShowResults.Enabled = !value;
			}
		}

		/// <summary>
		/// Returns at once while the collection reports a pending show. With no active document,
		/// every view is cleared and the whole control is disabled; otherwise the document is bound
		/// to the content, source and navigation controls, and results, neighbor and features are
		/// refreshed according to the toolbar state.
		/// </summary>
		public void ShowDocument()
		{
			if (actTrainResources.ShowDocumentPending)
				return;

			showingDocument = true;
			IActTrainResource atr = null;

			atr = actTrainResources.ActiveExistingDocument() as IActTrainResource;

			if (atr == null)
			{
				sourceDocument.Clear();
				sourceClosestDocument.Clear();
				
				navigationDocument.Clear();
				listBoxResult.Items.Clear();
				listViewNeighbors.Items.Clear();
				labelNeighborPosition.Text = "";

				contentDocument.Reset();
				contentNeighbor.Reset();
				ShowState();
				// Disabling the control blocks input until ShowDocument next finds a document and
				// enables it again.
				this.Enabled = false;
			}
			else
			{
				if (!this.Enabled)
					this.Enabled = true;

				contentDocument.ActResource = (ActResource)atr;
				sourceDocument.ActResource = (ActResource)atr;
				navigationDocument.SetActResource((ActResource)atr, actTrainResources.ActiveResource);

				if (this.navigationDocument.toolBarButtonShowResults.Pushed)
					ShowResults();

				// Kept true up to here so that UpdateFeatures, which the combo's TextChanged
				// handler can also reach, does nothing while the new resource is bound; it is
				// cleared just before the final neighbor or feature update.
				showingDocument = false;

				if (this.navigationDocument.toolBarButtonShowNeighbors.Pushed)
					DisplayActiveNeighbor();
				else
					UpdateFeatures();
			}
		}

		/// <summary>
		/// Does nothing without an active document or while results are hidden. Before reading
		/// results, it tells the engine a classifier is needed and offers a reload when the engine
		/// reports it is out of date.
		/// </summary>
		private void ShowResults()
		{
			DocumentResult classification = null;

			IActTrainResource atr = null;

			atr = actTrainResources.ActiveExistingDocument();

			if  (atr == null)
				return;

			if (!this.navigationDocument.toolBarButtonShowResults.Pushed)
				return;

			engine.SetClassifierNeeded(true);

			if (!engine.EngineIsUpToDate())
			{
				if (System.Windows.Forms.MessageBox.Show("Another user is modifying the repository." + Environment.NewLine + Environment.NewLine + "If will not reload the classifier, the displayed results or neighbors might be out of date." + Environment.NewLine + Environment.NewLine + "Do you want to reload the classifier now?", "DrabeTix ACT Training", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
					engine.InitializeClassifier();
			}

			// Each result row holds rank, category name and confidence as a whole percent; for
			// example, 0.873 becomes "87". The row whose category equals the document's trained
			// class starts selected.
			classification = atr.ResourceResults.GetClassificationResult();

			try
			{
				listBoxResult.BeginUpdate();
				listBoxResult.Items.Clear();

				int nr = 0;
				foreach (ClassificationResult cr in classification.ClassificationResults)
				{
					// Column order matters: listBoxResult_SelectedIndexChanged reads the category
					// from SubItems[1].
					ListViewItem lvi = new ListViewItem(new string[] 
						{
							(nr + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), 
							cr.CategoryName, 
							(cr.Confidence * 100).ToString("0", System.Globalization.CultureInfo.InvariantCulture)
						}
					);

					if (atr.TrainedClass == cr.CategoryName)
						lvi.Selected = true;

					listBoxResult.Items.Add(lvi);
					nr++;
				}
			}
			finally
			{
				listBoxResult.EndUpdate();
			}

			// Refreshes the state label so it matches the results just loaded.
			ShowState();

			try
			{
				listViewNeighbors.BeginUpdate();
				listViewNeighbors.Items.Clear();

				int cnt = 0;
				// Rows are added in neighbor order, so a row index equals the neighbor index that
				// listViewNeighbors_SelectedIndexChanged stores in ActiveNeighbor; UpdateFeatures
				// reads the sample ID from SubItems[3].
				foreach (ActNeighborResource nr in atr.ResourceResults.GetNeighborResources())
				{
					ListViewItem lvi = new ListViewItem(new string[] {nr.Name,
                        nr.TrainedClass,
                        (cnt + 1).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        nr.SampleID.ToString(System.Globalization.CultureInfo.InvariantCulture)});
					
					listViewNeighbors.Items.Add(lvi);

					if (cnt == atr.ResourceResults.ActiveNeighbor)
						lvi.Selected = true;

					// The check comes after the add, so at most 102 rows appear: the row at cnt
					// 101 is added, then the loop breaks.
					if (cnt > 100)
						break;

					cnt++;
				}
			}
			finally
			{
				listViewNeighbors.EndUpdate();
			}
		}

		/// <summary>
		/// Hides the label when results are hidden or no document is active. Otherwise it shows the
		/// document's State as text: Correct gives "correct", both Good and Medium give "reject",
		/// and Wrong gives "wrong". Any other value leaves the previous text.
		/// </summary>
		private void ShowState()
		{
			if (this.navigationDocument.toolBarButtonShowResults.Pushed)
			{
				IActTrainResource atr = actTrainResources.ActiveExistingDocument();

				if (atr == null)
				{
					labelState.Visible = false;
					return;
				}

				State state = actTrainResources.ActiveExistingDocument().ResourceResults.GetState();
				Color c = SystemColors.Control;

				switch(state)
				{
					case State.Correct:
						labelState.Text = "correct";
						c = Color.FromArgb(255, Color.Green.R, Color.Green.G, Color.Green.B);
						break;
					case State.Good:
						labelState.Text = "reject";
						c = Color.FromArgb(255, 236, 224, 6);
						break;
					case State.Medium:
						labelState.Text = "reject";
						c = Color.FromArgb(255, 220, 244, 6);
						break;
					case State.Wrong:
						labelState.Text = "wrong";
						c = Color.FromArgb(255, 223, 21, 21);
						break;
				}

				if (!labelState.Visible)
				{
					labelState.Visible = true;
					// Brings the label to the front so it is drawn above its siblings in
					// panelControl.
					labelState.BringToFront();
				}
			}
			else
				labelState.Visible = false;
		}

		/// <summary>
		/// Runs only in neighbor mode. It clamps ActiveNeighbor to the last index when the neighbor
		/// list has shrunk; for example, 5 with three neighbors becomes 2 and shows "3 of 3". An
		/// empty list resets and disables the neighbor view.
		/// </summary>
		private void DisplayActiveNeighbor()
		{
			if (!this.navigationDocument.toolBarButtonShowNeighbors.Pushed)
				return;

			IActTrainResource atr = actTrainResources.ActiveExistingDocument();

			ActNeighborResource anr = null;
			if (atr.ResourceResults.GetNeighborResources().Count > 0)
			{
				if (atr.ResourceResults.ActiveNeighbor >= atr.ResourceResults.GetNeighborResources().Count)
					atr.ResourceResults.ActiveNeighbor = atr.ResourceResults.GetNeighborResources().Count -1;

				anr = atr.ResourceResults.GetNeighborResources()[atr.ResourceResults.ActiveNeighbor];
			}

			if (anr == null)
			{
				contentNeighbor.Reset();
				contentNeighbor.Enabled = false;
				sourceClosestDocument.Clear();
                labelNeighborPosition.Text = "No neighbors";
			}
			else
			{
				contentNeighbor.Enabled = true;
				sourceClosestDocument.ActResource = anr;
				// The position shown is 1-based, while ActiveNeighbor is 0-based.
				labelNeighborPosition.Text = (atr.ResourceResults.ActiveNeighbor + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + " of " + atr.ResourceResults.GetNeighborResources().Count.ToString(System.Globalization.CultureInfo.InvariantCulture);

				contentNeighbor.ActResource = anr;

				UpdateFeatures();
			}
		}


		private void listViewNeighbors_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Deselecting gives an empty SelectedIndices, and that is ignored; only SqlException
			// from the redraw is caught.
			if (this.listViewNeighbors.SelectedIndices.Count > 0)
			{
				if (actTrainResources == null)
				{
					tr.WriteError("actTrainResources is null");
					return;
				}

				IActTrainResource atr = actTrainResources.ActiveExistingDocument() as IActTrainResource;

				if (atr == null)
				{
					tr.WriteError("activeTrainResource is null");
					return;
				}

				atr.ResourceResults.ActiveNeighbor = listViewNeighbors.SelectedIndices[0];
				try
				{
					DisplayActiveNeighbor();
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					string user_error = "Could not display neighbor.";
					tr.WriteError(user_error, ex);
					System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
				}
			}
		}

		private void listViewNeighbors_Click(object sender, EventArgs e)
		{
			// Clicking the neighbor list switches neighbor mode on if it is off; when it is
			// already on, the selection handler does the work.
			if (ShowNeighbors == false)
			{
				ShowNeighbors = true;
				try
				{
					DisplayActiveNeighbor();
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					string user_error = "Could not display neighbor.";
					tr.WriteError(user_error, ex);
					System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
				}
			}

		}

		/// <summary>
		/// Collapsing saves the current height and shrinks panelControl to just below
		/// contentDocument plus the splitter height, and it also leaves neighbor mode. Expanding
		/// restores the saved height. Either way the show-results button and the splitter follow
		/// the new state.
		/// </summary>
		private void ShowListboxes(bool Enabled)
		{
			if (Enabled)
			{
				panelControl.Height = panelControlHeight;
			}
			else
			{
				panelControlHeight = panelControl.Height;
				panelControl.Height = contentDocument.Top + contentDocument.Height + splitter1.Height;
				
				ShowNeighbors = false;
			}
			this.navigationDocument.toolBarButtonShowResults.Pushed = splitter1.Visible = Enabled;
		}

		/// <summary>
		/// Assigning the current value is a no-op, so layout changes only on a real switch. Turning
		/// it on expands the result lists, because the neighbor list lives in panelControl, and the
		/// toolbar button is kept in step.
		/// </summary>
		private bool ShowNeighbors
		{
			get { return showNeighbors; }
			set
			{
				if (showNeighbors == value)
					return;

				showNeighbors = value;

				panelClosestDocument.Visible = panelSourceNeighbor.Visible = showNeighbors;

				if (showNeighbors)
					ShowListboxes(true);

				navigationDocument.toolBarButtonShowNeighbors.Pushed = showNeighbors;

				MyResize();
			}
		}

		private void listBoxResult_SelectedIndexChanged(object sender, EventArgs e)
		{
			// MultiSelect is off, so only the first selected item is used; its column 1 holds the
			// category name.
			foreach (object o in listBoxResult.SelectedItems)
			{
				string s = ((ListViewItem)o).SubItems[1].Text;

				contentDocument.ActResource.DisplayClass = s;
				// The resource is assigned back to contentDocument after DisplayClass changes, so
				// it passes through the ActResource setter again.
				contentDocument.ActResource = contentDocument.ActResource;
				break;
			}
		}
		
		private void Client_SizeChanged(object sender, EventArgs e)
		{
			MyResize();
		}

		/// <summary>
		/// Splits the width between document and neighbor panels and lays out both lists. For
		/// example, at a width of 808 with neighbors on, w is 400, the neighbor panels start at 404
		/// (the closest-document panel at 403), and each list is 193 wide, with the neighbor list
		/// at 204. With neighbors off, the source panel gets 808 and w becomes 800, giving lists
		/// 393 wide and the neighbor list at 404.
		/// </summary>
		private void MyResize()
		{
			int w = this.Width;

			if (ShowNeighbors)
			{
				w = (this.Width - 8) / 2;
				this.panelClosestDocument.Left = this.panelSourceNeighbor.Left = w +4;
				panelClosestDocument.Left--;
				this.panelClosestDocument.Width = this.panelSourceNeighbor.Width = w;
			}

			panelSourceDocument.Width = w;

			if (!ShowNeighbors)
				w = w - 8;

			listBoxResult.Left = 8;
			listViewNeighbors.Left = w/2 +4;
			
			this.listBoxResult.Width = this.listViewNeighbors.Width = w / 2 -7;

			// Both lists fill panelControl from the neighbor list's top down to 2 pixels above its
			// bottom.
			this.listBoxResult.Height = this.listViewNeighbors.Height = this.panelControl.Height - this.listViewNeighbors.Top - 2;
		}

		private void toolBarNavigation_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{if (e.Button == navigationDocument.toolBarButtonShowNeighbors)
			{
				// Turning neighbors on also expands the result lists through the ShowNeighbors
				// setter.
				ShowNeighbors = e.Button.Pushed;

                //ShowResults() must be called after ShowNeighbors is pushed.
                //That ShowNeighbor reference to this.navigationDocument.toolBarButtonShowResults.Pushed in DisplayActiveNeighbor();
                //and if ShowResults() is not called before, the relevant documents will not be shown
                if (!navigationDocument.toolBarButtonShowResults.Pushed)
                navigationDocument.toolBarButtonShowResults.Pushed = true;     
                   
				// Any caught SqlException or IOException is reported, and the method returns
				// before the trailing DisplayActiveNeighbor call.
				try
				{
					this.ShowResults();
				
					if (this.navigationDocument.toolBarButtonShowNeighbors.Pushed)
                        DisplayActiveNeighbor();
                    else
                        UpdateFeatures();
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					string user_error = "Could not show document.";
					tr.WriteError(user_error, ex);
					System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
					return;
				}
				catch (System.IO.IOException ex)
				{
					string user_error = "Could not show document.";
					tr.WriteError(user_error, ex);
					System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
					return;
				}				

				// Returns at once when the neighbors button is not pushed.
				this.DisplayActiveNeighbor();
			}
			else if (e.Button == navigationDocument.toolBarButtonShowResults)
			{
				// Collapsing also leaves neighbor mode inside ShowListboxes.
				this.ShowListboxes(e.Button.Pushed);

				if (!e.Button.Pushed && this.navigationDocument.toolBarButtonShowNeighbors.Pushed)
					this.navigationDocument.toolBarButtonShowNeighbors.Pushed = false;

				if (e.Button.Pushed)
				{
					// SqlException, IOException and ArgumentException from ShowResults are
					// reported, and the return skips MyResize.
					try
					{
						ShowResults();
					}
					catch (System.Data.SqlClient.SqlException ex)
					{
						string user_error = "Could not show document.";
						tr.WriteError(user_error, ex);
						System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					}
					catch (System.IO.IOException ex)
					{
						string user_error = "Could not show document.";
						tr.WriteError(user_error, ex);
						System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					}
					catch (ArgumentException ex)
                    {
						string user_error = "Could not show document.";
						tr.WriteError(user_error, ex);
						System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					}
				}
				else
					ShowState();

				MyResize();
			}
		}

		/// <summary>
		/// Skipped while a document is being bound and when the source viewer is not showing
		/// features. Without neighbor mode, the label is the class typed in the combo, passed to
		/// ComputeResult. In neighbor mode, the label is the selected neighbor's sample ID text
		/// from column 3, and nothing happens if no neighbor row is selected.
		/// </summary>
		private void UpdateFeatures()
		{
			if (showingDocument)
				return;

			if (sourceDocument.ShowFeatures)
			{
				ActResourceResults arr = actTrainResources.ActiveExistingDocument().ResourceResults;

				DocumentResult dr = null;

				string label;

				if (!navigationDocument.toolBarButtonShowNeighbors.Pushed)
				{
					label = contentDocument.autoCompleteComboBox.Text;

					arr.ComputeResult(label);

					dr = arr.GetClassificationResult();
					sourceDocument.UpdateFeatures(dr, label, false);
				}
				else
				{
					if (listViewNeighbors.SelectedItems.Count > 0)
					{
						label = listViewNeighbors.SelectedItems[0].SubItems[3].Text;

						dr = arr.ComputeNeighborsDiagnoseInformation(label);
						sourceDocument.UpdateFeatures(dr, label, true);
					}
				}

			}
		}




        
        /// <summary>
        /// Runs on every change to the class combo's text, so the state label and features follow
        /// what is typed.
        /// </summary>
        private void autoCompleteComboBox1_TextChanged(object sender, EventArgs e)
		{
			try
            {
                ShowState();
				UpdateFeatures();
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				string user_error = "Could not reclassify for features.";
				tr.WriteError(user_error, ex);
				System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
			catch (ArgumentException ex)
            {
				string user_error = "Could not reclassify for features.";
				tr.WriteError(user_error, ex);
				System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
		}

		private void panelControl_SizeChanged(object sender, EventArgs e)
		{
			MyResize();
		}
        

        /// <summary>
        /// Each non-empty list makes its own call with the same event args, so when both lists are
        /// non-empty the collection handler runs twice. These failures are only logged.
        /// ShowDocument always runs, even when both lists are empty.
        /// </summary>
        private void Training_DataChanged(object sender, DataChangedEventArgs e)
        {
			if (e.DeletedDocumentIDs.Count > 0)
			{
				try
				{
					actTrainResources.Training_DataChanged(this, e);
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					string tr_error = "Could not delete " + e.DeletedDocumentIDs.Count.ToString() + " documents from display.";
					tr.WriteError(tr_error, ex);
				}
			}

			if (e.UpdatedDocumentIDs.Count > 0)
			{
				try
				{
					actTrainResources.Training_DataChanged(this, e);
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					string tr_error = "Could not update " + e.UpdatedDocumentIDs.Count.ToString() + " documents from display.";
					tr.WriteError(tr_error, ex);
				}
			}

			try
			{
				this.ShowDocument();
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				string user_error = "Could not show document.";
				tr.WriteError(user_error, ex);
				System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
		}

		private void Training_ParameterChanged(object sender, ParameterEventArgs e)
        {
			// The cast assumes the event is raised by an ActEngine.
			ActEngine ae = (ActEngine)sender;

            // A changed page limit or a different computer or repository name each trigger a
            // refresh. After a repository switch, the shown sample resources and results are
            // discarded first. Any return on error skips all later flag checks.
            if (e.EngineParameterChanged)
            {
                if (StopReadingAfterPage != ae.Parameters.StopReadingAfterPage)
                {
					this.StopReadingAfterPage = ae.Parameters.StopReadingAfterPage;

					try
					{
						this.ShowDocument();
					}
					catch (System.Data.SqlClient.SqlException ex)
					{
						string user_error = "Could not show document.";
						tr.WriteError(user_error, ex);
						System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					}
				}

				if (computerName != ae.Parameters.ComputerName || repositoryName != ae.Parameters.RepositoryName)
				{
					computerName = ae.Parameters.ComputerName;
					repositoryName = ae.Parameters.RepositoryName;

					try
					{
						actTrainResources.DeleteActiveSampleResourcesFromDisplay();

						actTrainResources.ResetResults();
						this.ShowDocument();
					}
					catch (System.Data.SqlClient.SqlException ex)
					{
						string user_error = "Could not show document.";
						tr.WriteError(user_error, ex);
						System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					}
				}
			}

			if (e.ClassNamesChanged)
			{
				this.SetClassNames(ae.Parameters.ClassNames);
			}

			// A newly computed classifier makes the stored results stale, so they are reset before
			// the redraw.
			if (e.ClassifierComputed)
            {
                try
                {
                    actTrainResources.ResetResults();
                    this.ShowDocument();
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    string user_error = "Could not show document.";
                    tr.WriteError(user_error, ex);
                    System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    return;
                }
                catch (System.IO.IOException ex)
                {
                    string user_error = "Could not show document.";
                    tr.WriteError(user_error, ex);
                    System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    return;
                }
            }

			// Threshold changes only affect the state label, which is visible only while results
			// are shown.
			if (e.ThresholdsChanged)
			{
				if (this.navigationDocument.toolBarButtonShowResults.Pushed)
					ShowState();
			}
        }

		private void Training_HelpRequested(object sender, HelpEventArgs hlpevent) 
		{
			Help.ShowHelp(this, ".\\Doc\\ActAdminGuide.chm", "traindocumentview.htm");	
 
			// Marked handled so the help request does not go on to parent controls.
			hlpevent.Handled = true; 
		}

		private void engine_ClearMyDocumentsToTrainFolder(object sender, EventArgs e)
		{
			try
			{
				// Redraws only when at least one document was removed from the collection.
				if (this.actTrainResources.DeleteMyDocumentsToTrainFolderDocuments() > 0)
                {
					this.ShowDocument();
				}
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				string user_error = "Could not show document.";
				tr.WriteError(user_error, ex);
				System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
			catch (System.IO.IOException ex)
			{
				string user_error = "Could not show document.";
				tr.WriteError(user_error, ex);
				System.Windows.Forms.MessageBox.Show(user_error + " Reason:" + System.Environment.NewLine + ex.Message, "DrabeTix ACT", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
		}


        /// <summary>
        /// These public commands, and the ...Enabled queries below, pass straight through to the
        /// navigation, content and source controls so a hosting window can drive them.
        /// </summary>
        public void MoveSelectedDocument(Move move)
        {
			navigationDocument.MoveSelectedDocument(move);
        }

        public void TrainDocument()
        {
			contentDocument.Train();
        }

        public void DeleteDocument()
        {
			contentDocument.Delete();
        }

        public void FitToSize()
        {
			sourceDocument.FitToSize();
        }

        public void ZoomIn()
        {
			sourceDocument.ZoomIn();
        }

        public void ZoomOut()
        {
			sourceDocument.ZoomOut();
        }

        public bool MoveSelectedDocumentEnabled(Move move)
        {
			return navigationDocument.MoveSelectedDocumentEnabled(move);
        }

        public bool TrainDocumentEnabled()
        {
			return contentDocument.TrainEnabled();
        }

        public bool DeleteDocumentEnabled()
        {
			return contentDocument.DeleteEnabled();
        }

        public bool FitToSizeEnabled()
        {
			return sourceDocument.FitToSizeEnabled();
        }

        public bool ZoomInEnabled()
        {
			return sourceDocument.ZoomInEnabled();
        }

        public bool ZoomOutEnabled()
        {
			return sourceDocument.ZoomOutEnabled();
        }

		private void listBoxResult_KeyDown(object sender, KeyEventArgs e)
		{

		}

		/// <summary>
		/// Double-clicking a row first selects it, which copies its class to DisplayClass before
		/// Train runs; focus then returns to the list for further keyboard use.
		/// </summary>
		private void listBoxResult_DoubleClick(object sender, EventArgs e)
		{
			contentDocument.Train();
			this.listBoxResult.Focus();
		}
	}
}
