/*
 * A WinForms control lists the samples of an ART repository in a DataDisplay bound to a Model
 * built from the connection arguments. It lets the user confirm, unconfirm, exclude, delete,
 * rename, filter, view and export those samples. Each constructor runs Initialize, then
 * RefreshRepository, then EnableShowSamples. Toolbar clicks and item-menu hints lead to shared
 * helpers, and each helper opens a short-lived Engine with the stored settings before the list is
 * redrawn. Sample IDs opened in a viewer live in a bound list, so removing an ID there deletes
 * that sample from the repository, and any change to the list puts a dirty marker on the toolbar
 * label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Art.Engine;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui.Retrieval;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime.Design.Utils;
using RecoStar.Parameter.Imaging;
using DrabeTix.Modules.Art.Properties;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// The list and the filter form share one Model, and every repository call reads its connection
	/// data from dataDisplay1.Model.RetrievalSettings.Settings.
	/// </summary>
	public class RepositoryEditor : UserControl
	{
		private DataDisplay dataDisplay1;
		private Model model;
		private ToolStrip toolStrip1;
		private ToolStripLabel toolStripLabel;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton toolStripButtonConfirm;
		private ToolStripButton toolStripButtonUnconfirm;
		private ToolStripButton toolStripButtonExclude;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton toolStripButtonResetUsageCounters;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton toolStripButtonRefresh;
		private Panel panelEditor;
		private ToolStripButton toolStripShowSamples;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton toolStripButtonDelete;
		private ToolStripButton toolStripButtonSaveImages;
		/// <summary>
		/// Built in Initialize on the same model, and shown modally by the "filter" item menu.
		/// </summary>
		private ColumnsAndFiltersForm columnsAndFiltersForm;
		/// <summary>
		/// Stays null unless a constructor supplies a dictionary; it is passed unchanged to the
		/// sample viewer.
		/// </summary>
		private Dictionary<String, String> fieldNameDictionary;
		/// <summary>
		/// Null until the first export, when it takes the editor provider's default folder; after
		/// that it remembers the last folder the user chose.
		/// </summary>
		private String sampleSaveDirectoryName;

		/// <summary>
		/// Supplies the default export folder and hosts the sample viewer; it can be replaced
		/// through the EditorProvider property.
		/// </summary>
		private EditorProvider editorProvider = new EditorProvider();

		/// <summary>
		/// Delegates with a null name dictionary, so the default Model without column-name mapping
		/// is used.
		/// </summary>
		public RepositoryEditor(String computerName, String repositoryName, String databaseName, String userName, String password)
			: this(computerName, repositoryName, databaseName, userName, password, null)
		{
		}

		/// <summary>
		/// The ItemRemoving handler refreshes the list only while this is true; DeleteSamples and
		/// RenameSample clear it around their training calls and restore it in finally blocks, so
		/// an exception cannot leave it false.
		/// </summary>
		private bool updateDataDisplayOnChange = true;


		/// <summary>
		/// Passes no class dictionary and an empty document type, so column headers get no class
		/// suffix.
		/// </summary>
		public RepositoryEditor(String computerName, String repositoryName, String databaseName, String userName, String password, Dictionary<String, String> fieldNameDictionary)
		{
			Initialize(computerName, repositoryName, databaseName, userName, password, fieldNameDictionary, null, "");
			this.RefreshRepository();
			EnableShowSamples();
		}

		public RepositoryEditor(string computerName, string repositoryName, string databaseName, string userName, string password, Dictionary<string, string> fieldNameDictionary, string selectedDocType)
		{
			Initialize(computerName, repositoryName, databaseName, userName, password, fieldNameDictionary, null, selectedDocType);
			this.RefreshRepository();
			EnableShowSamples();
		}

		/// <summary>
		/// Class names are added to headers and sort keys only when selectedDocType is exactly the
		/// empty string.
		/// </summary>
		public RepositoryEditor(string computerName, string repositoryName, string databaseName, string userName, string password, Dictionary<string, string> fieldNameDictionary, Dictionary<string, string> fieldClassNameDictionary, string selectedDocType)
		{
			Initialize(computerName, repositoryName, databaseName, userName, password, fieldNameDictionary, fieldClassNameDictionary, selectedDocType);
			this.RefreshRepository();
			EnableShowSamples();
		}

		public EditorProvider EditorProvider
		{
			get { return editorProvider; }
			set { editorProvider = value; }
		}

		/// <summary>
		/// Adds the "show" and "save" item-menu entries, whose hints dataDisplay1_ItemMenuSelected
		/// dispatches.
		/// </summary>
		public void EnableShowSamples()
		{
			dataDisplay1.AddItemMenu(Resources.ShowSamples, "show");
			dataDisplay1.AddItemMenu(Resources.SaveSampleImages, "save");
		}

		/// <summary>
		/// Removes the "filter" entry that Initialize adds.
		/// </summary>
		public void DisableFilter()
		{
			dataDisplay1.RemoveItemMenu("filter");
		}

		public void ShowSamples(ReadOnlyCollection<int> sampleIds)
		{
			ShowSamples(sampleIds, dataDisplay1.Model.RetrievalSettings.Settings);
		}

		/// <summary>
		/// Detaches this control's handlers from the list shared with the viewer, so later edits in
		/// the viewer no longer delete samples through this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (samplesToShow != null)
			{
				samplesToShow.ItemRemoving -= samplesToShow_ItemRemoving;
				samplesToShow.ListChanged -= samplesToShow_ListChanged;
				samplesToShow = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The same flag drives six buttons; the reset-usage and refresh buttons stay enabled
		/// whatever is selected.
		/// </summary>
		private void dataDisplay1_SelectedItemsChanged(object sender, EventArgs e)
		{
			bool enabled = dataDisplay1.SelectedItems.Length != 0;
			bool excludeEnabled;
			// The chained assignments give Exclude, Unconfirm, Confirm, SaveImages, Delete and
			// ShowSamples the same value.
			toolStripButtonExclude.Enabled = excludeEnabled = toolStripButtonUnconfirm.Enabled = enabled;
			bool confirmEnabled = excludeEnabled;
			toolStripButtonConfirm.Enabled = confirmEnabled;
			bool saveEnabled = confirmEnabled;
			toolStripButtonSaveImages.Enabled = saveEnabled;
			bool deleteEnabled = saveEnabled;
			toolStripButtonDelete.Enabled = deleteEnabled;
			bool showEnabled = deleteEnabled;
			toolStripShowSamples.Enabled = showEnabled;
			// With nothing selected, the rename entry keeps whatever visibility it had before.
			if (!enabled)
			{
				return;
			}

			// Rename is offered only for a single selection because RenameSample uses only the
			// first ID.
			if (dataDisplay1.SelectedItems.Length == 1)
			{
				dataDisplay1.ExposeMenuItem("rename");
			}
			else
			{
				dataDisplay1.HideMenuItem("rename");
			}
		}

		/// <summary>
		/// Dispatches on the hint string given when the menu entry was added; any other hint is
		/// ignored.
		/// </summary>
		private void dataDisplay1_ItemMenuSelected(object sender, DataDisplayEventArgs e)
		{
			if ("delete" == (string) e.Hint)
			{
				// Passing samplesToShow means IDs that are open in the viewer are removed from its
				// list rather than deleted directly.
				DeleteSamples(e.SampleIDs, samplesToShow);
				RefreshRepository();
			}
			else if ("rename" == (string) e.Hint)
			{
				var renameDlg = new DocumentNameDialog();
				// On cancel nothing is renamed and the list is not refreshed.
				if (renameDlg.ShowDialog() == DialogResult.OK)
				{
					RenameSample(e.SampleIDs[0], renameDlg.DocumentName);
					RefreshRepository();
				}
			}
			else if ("filter" == (string) e.Hint)
			{
				// The list is refreshed after the dialog closes whatever the dialog result.
				columnsAndFiltersForm.ShowDialog();
				RefreshRepository();
			}
			else if ("show" == (string) e.Hint)
			{
				ShowSamples(e.SampleIDs, dataDisplay1.Model.RetrievalSettings.Settings);
			}
			else if ("save" == (string) e.Hint)
			{
				SaveSamples(e.SampleIDs);
			}
		}

		/// <summary>
		/// The list shared with the current sample viewer; ShowSamples replaces it on each call.
		/// </summary>
		private NotifyDeleteBindingList<int> samplesToShow;

		/// <summary>
		/// Any change marks the label dirty until the next RefreshRepository clears the marker.
		/// </summary>
		private void samplesToShow_ListChanged(object sender, ListChangedEventArgs e)
		{
			SetDirtyFlag(true);
		}

		/// <summary>
		/// Turns a removal in the viewer into a repository deletion; it reads the ID at e.NewIndex,
		/// so that ID must still be in the list when this event is raised.
		/// </summary>
		private void samplesToShow_ItemRemoving(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType != ListChangedType.ItemDeleted) return;
			var sampleIDToDelete = samplesToShow[e.NewIndex];
			// Passing null makes DeleteSamples call training.RemoveDocument instead of removing
			// the ID from the list again.
			DeleteSamples(new ReadOnlyCollection<int>(new List<int>(new[] {sampleIDToDelete})), null);
			if (updateDataDisplayOnChange)
			{
				RefreshRepository();
			}
		}

		private void Initialize(String computerName, String repositoryName, String databaseName, String userName,
			String password, Dictionary<String, String> fieldNameDictionary, Dictionary<string, string> fieldClassNameDictionary, String selectedDocType)
		{
			// Must run first: panelEditor, toolStripLabel and the buttons used later are created
			// there.
			InitializeComponent();
			this.dataDisplay1 = new DataDisplay();
			// This default Model is replaced when a name dictionary is given.
			this.model = new Model();
			if (fieldNameDictionary != null)
			{
				this.fieldNameDictionary = fieldNameDictionary;
				var cleanDisplayNameDictionary = ComputeFieldNameDictionaryForColumnHeaders(fieldNameDictionary, fieldClassNameDictionary, selectedDocType);
				var fieldSortNameDictionary = ComputeFieldSortNameDictionary(fieldNameDictionary, fieldClassNameDictionary, selectedDocType);
				model = new Model(cleanDisplayNameDictionary, fieldSortNameDictionary);
			}
			var retrievalSettings = new RetrievalSettings();
			// The single computerName argument is split into computer and instance; DeleteSamples
			// joins them again with Database.CreateComputerName.
			retrievalSettings.Settings.ComputerName = Database.GetComputerName(computerName);
			retrievalSettings.Settings.InstanceName = Database.GetInstanceName(computerName);
			retrievalSettings.Settings.RepositoryName = repositoryName;
			retrievalSettings.Settings.DatabaseName = databaseName;
			retrievalSettings.Settings.LoginUser = userName;
			retrievalSettings.Settings.LoginPassword = password;
			retrievalSettings.Settings.RepositoryMode = RepositoryMode.ART;
			// Usage columns are always shown, matching the reset-usage-counters button.
			retrievalSettings.FixedSettings.LastUsageDateSettings.Show = true;
			retrievalSettings.FixedSettings.UsageCountSettings.Show = true;
			model.SetRetrievalSettings(retrievalSettings, selectedDocType);
			dataDisplay1.Model = model;
			// Only the delete entry gets a keyboard shortcut (Del).
			dataDisplay1.AddItemMenu(Resources.Delete, "delete", Shortcut.Del);
			dataDisplay1.AddItemMenu(Resources.Rename, "rename");
			dataDisplay1.AddItemMenu(Resources.Filter, "filter");
			dataDisplay1.ItemMenuSelected += dataDisplay1_ItemMenuSelected;
			dataDisplay1.SelectedItemsChanged += dataDisplay1_SelectedItemsChanged;
			panelEditor.Controls.Add(dataDisplay1);
			dataDisplay1.Dock = DockStyle.Fill;
			// Created after the model is fully configured so the form works on the final settings.
			columnsAndFiltersForm = new ColumnsAndFiltersForm(model);
		}

		/// <summary>
		/// Header text is the display name plus an optional class suffix: key "F1", name "Amount",
		/// class "Invoice" and an empty doc type give "Amount [Invoice]"; with a non-empty doc type
		/// they give "Amount".
		/// </summary>
		private Dictionary<String, String> ComputeFieldNameDictionaryForColumnHeaders(Dictionary<String, String> fieldNameDictionary, Dictionary<string, string> fieldClassNameDictionary, string selectedDocType)
		{
			Dictionary<String, String> dictionary = new Dictionary<string, string>();
			if (fieldNameDictionary == null)
			{
				return dictionary;
			}
			// A null selectedDocType does not equal String.Empty, so it also turns class suffixes
			// off.
			bool classExists = fieldClassNameDictionary != null && selectedDocType == String.Empty;
			foreach (KeyValuePair<String, String> pair in fieldNameDictionary)
			{
				String postfix = String.Empty;
				if (classExists && fieldClassNameDictionary.ContainsKey(pair.Key))
				{
					String className = fieldClassNameDictionary[pair.Key];
					postfix = string.Format(" [{0}]", className);
				}
				dictionary.Add(pair.Key, pair.Value + postfix);
			}
			return dictionary;
		}

		/// <summary>
		/// Sort key is class name, then twenty zeros, then display name, e.g. "Invoice" and
		/// "Amount" give "Invoice00000000000000000000Amount"; a field without a class gets just the
		/// zeros followed by its name.
		/// </summary>
		private Dictionary<String, String> ComputeFieldSortNameDictionary(Dictionary<String, String> fieldNameDictionary, Dictionary<string, string> fieldClassNameDictionary, string selectedDocType)
		{
			Dictionary<String, String> dictionary = new Dictionary<string, string>();
			if (fieldNameDictionary == null)
			{
				return dictionary;
			}
			bool classExists = fieldClassNameDictionary != null && selectedDocType == String.Empty;
			foreach (KeyValuePair<String, String> pair in fieldNameDictionary)
			{
				String prefix = String.Empty;
				if (classExists && fieldClassNameDictionary.ContainsKey(pair.Key))
				{
					prefix = fieldClassNameDictionary[pair.Key];
				}
				dictionary.Add(pair.Key, prefix + "00000000000000000000" + pair.Value);
			}
			return dictionary;
		}

		/// <summary>
		/// If the user cancels the folder dialog, nothing is written and the stored folder is left
		/// unchanged.
		/// </summary>
		private void SaveSamples(ReadOnlyCollection<int> readOnlyCollection)
		{
			if (sampleSaveDirectoryName == null)
			{
				sampleSaveDirectoryName = editorProvider.GetDefaultFolder();
			}
			var folderBrowserDialog = new FolderBrowserDialog();
			folderBrowserDialog.SelectedPath = sampleSaveDirectoryName;
			folderBrowserDialog.Description = @"Please select folder to save the selected Images to";
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				sampleSaveDirectoryName = folderBrowserDialog.SelectedPath;
				SaveImages(readOnlyCollection);
			}
		}

		/// <summary>
		/// Writes one TIFF per sample ID, holding all of that sample's pages in page order. A
		/// failure on one sample is logged and counted, and the loop goes on to the next sample.
		/// </summary>
		private void SaveImages(ReadOnlyCollection<int> readOnlyCollection)
		{
			EngineV3 engine = new EngineV3();
			engine.Settings = dataDisplay1.Model.RetrievalSettings.Settings;
			IDataAccessV3_3 dataAccess = engine.GetDataAccess();
			int errorCount = 0;
			foreach (int sampleId in readOnlyCollection)
			{
				// The ID is padded to at least five digits: 42 gives "00042.tif", while 123456
				// stays "123456.tif".
				String fileName = Path.Combine(sampleSaveDirectoryName, string.Format("{0}.tif", sampleId.ToString("00000")));
				try
				{					
					using (var imageFileWriter = new ImageFileWriter())
					{
						imageFileWriter.Open(fileName);
						// The page count is asked for again on every pass of the loop.
						for (int pageNo = 0; pageNo < dataAccess.GetImageCount(sampleId); pageNo++)
						{
							ImageV3 image = dataAccess.GetImage(sampleId, pageNo);
							using (var memoryStream = new MemoryStream(image.Data))
							{
								using (RecoStar.PImageWorkItem iw = RecoStar.PImageWorkItem.LoadFromMemoryStream(memoryStream))
								{
									imageFileWriter.Write(iw);
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					ITrace tracer = TraceManager.GetTracer(typeof (RepositoryEditor));
					tracer.WriteError(string.Format("Exception in writing image from sample {0}", sampleId), e);
					errorCount++;
				}
			}
			// One summary box reports the failures, e.g. "Could not write 2 images of 5."
			if (errorCount > 0)
			{
				MessageBox.Show(string.Format("Could not write {0} images of {1}.", errorCount, readOnlyCollection.Count), @"DrabeTix Professional", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Unhooks the previous list before replacing it, so the old viewer's list stops deleting
		/// samples and setting the dirty marker here.
		/// </summary>
		private void ShowSamples(ReadOnlyCollection<int> sampleIds, Settings settings)
		{
			if (samplesToShow != null)
			{
				samplesToShow.ItemRemoving -= samplesToShow_ItemRemoving;
				samplesToShow.ListChanged -= samplesToShow_ListChanged;
			}
			// The IDs are copied into a new List, so the caller's collection is not changed when
			// the viewer removes items.
			samplesToShow = new NotifyDeleteBindingList<int>(new List<int>(sampleIds));
			samplesToShow.ItemRemoving += samplesToShow_ItemRemoving;
			samplesToShow.ListChanged += samplesToShow_ListChanged;

			var sampleViewer = new Art.RepositoryEditor.SampleViewer();
			sampleViewer.ShowSamples(samplesToShow, dataDisplay1.Model.RetrievalSettings.Settings, fieldNameDictionary);

			// Title example: repository "R", computer "PC" and database "DB" give "Samples R -
			// PC#DB".
			String name = string.Format("Samples {0} - {1}#{2}",
										  dataDisplay1.Model.RetrievalSettings.Settings.RepositoryName,
										  dataDisplay1.Model.RetrievalSettings.Settings.ComputerName,
										  dataDisplay1.Model.RetrievalSettings.Settings.DatabaseName);
			editorProvider.ShowEditor(name, sampleViewer);
		}

		/// <summary>
		/// True appends " *" to the label text; false shows the plain text.
		/// </summary>
		private void SetDirtyFlag(bool value)
		{
			toolStripLabel.Text = @"ART Repository Editor" + (value ? " *" : "");
		}

		/// <summary>
		/// Loads the inverted index from its cache file, deletes each ID, then saves the index
		/// back. IDs open in the viewer are only removed from its list, and that removal raises
		/// ItemRemoving, which deletes them through training.
		/// </summary>
		private void DeleteSamples(ReadOnlyCollection<int> sampleIds, NotifyDeleteBindingList<int> samplesToShow)
		{
			using (Engine engine = Engine.CreateEngine())
			{
				using (IInvertedIndex invertedIndex = engine.GetInvertedIndexInterface())
				{
					using (ITraining training = engine.GetTrainingInterface())
					{
						Settings settings = dataDisplay1.Model.RetrievalSettings.Settings;
						String computerName = Database.CreateComputerName(settings.ComputerName, settings.InstanceName);
						String fullCacheFileName = InvertedIndexHelper.CreateFullCacheFileName(computerName,
																								 settings.RepositoryName,
																								 settings.DatabaseName);
						// The return value decides below whether the index is saved again.
						int num = InvertedIndexHelper.LoadInvertedIndex(invertedIndex, fullCacheFileName, computerName,
																			 settings.LoginUser,
																			 settings.LoginPassword,
																			 settings.RepositoryName,
																			 settings.DatabaseName);
						engine.SetSettings(settings.ComputerName, settings.InstanceName, settings.DatabaseName, settings.RepositoryName,
											 settings.LoginUser, settings.LoginPassword);
						try
						{
							updateDataDisplayOnChange = false;
							foreach (int sampleId in sampleIds)
							{
								// When samplesToShow is null, for example when called from the
								// ItemRemoving handler, every ID goes to training.RemoveDocument.
								if (samplesToShow != null && samplesToShow.Contains(sampleId))
								{
									samplesToShow.Remove(sampleId);
								}
								else
								{
									training.RemoveDocument(sampleId);
								}
							}
						}
						finally
						{
							updateDataDisplayOnChange = true;
						}
						// The index is saved only when the earlier load returned a non-negative
						// value.
						if (num >= 0)
						{
							num = InvertedIndexHelper.SaveInvertedIndex(invertedIndex, fullCacheFileName, false, computerName,
																				   settings.LoginUser, settings.LoginPassword,
																				   settings.RepositoryName,
																				   settings.DatabaseName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Renames one document through training; the caller refreshes the list afterwards.
		/// </summary>
		private void RenameSample(int sampleId, String docName)
		{
			using (Engine engine = Engine.CreateEngine())
			{
				using (ITraining training = engine.GetTrainingInterface())
				{
					Settings settings2 = dataDisplay1.Model.RetrievalSettings.Settings;
					engine.SetSettings(settings2.ComputerName, settings2.InstanceName, settings2.DatabaseName, settings2.RepositoryName, settings2.LoginUser, settings2.LoginPassword);
					try
					{
						updateDataDisplayOnChange = false;
						training.RenameDocument(sampleId, docName);
					}
					finally
					{
						updateDataDisplayOnChange = true;
					}
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Creates the toolbar and the editor panel and wires each button's Click handler;
		/// Initialize adds dataDisplay1 to panelEditor after this has run.
		/// </summary>
		private void InitializeComponent()
		{
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (RepositoryEditor));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonConfirm = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonUnconfirm = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonExclude = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripShowSamples = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSaveImages = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonResetUsageCounters = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.panelEditor = new System.Windows.Forms.Panel();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			// toolStrip1
			//
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel,
            this.toolStripSeparator1,
            this.toolStripButtonConfirm,
            this.toolStripButtonUnconfirm,
            this.toolStripButtonExclude,
            this.toolStripSeparator2,
            this.toolStripShowSamples,
            this.toolStripButtonDelete,
            this.toolStripButtonSaveImages,
            this.toolStripSeparator4,
            this.toolStripButtonResetUsageCounters,
            this.toolStripSeparator3,
            this.toolStripButtonRefresh});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			//
			// toolStripLabel
			//
			this.toolStripLabel.Name = "toolStripLabel";
			resources.ApplyResources(this.toolStripLabel, "toolStripLabel");
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			//
			// toolStripButtonConfirm
			//
			this.toolStripButtonConfirm.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonConfirm, "toolStripButtonConfirm");
            this.toolStripButtonConfirm.Image = global::DrabeTix.Modules.Art.Properties.Resources.document_pinned;
			this.toolStripButtonConfirm.Name = "toolStripButtonConfirm";
			this.toolStripButtonConfirm.Click += new System.EventHandler(this.toolStripButtonConfirm_Click);
			//
			// toolStripButtonUnconfirm
			//
			this.toolStripButtonUnconfirm.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonUnconfirm, "toolStripButtonUnconfirm");
            this.toolStripButtonUnconfirm.Image = global::DrabeTix.Modules.Art.Properties.Resources.document_plain;
			this.toolStripButtonUnconfirm.Name = "toolStripButtonUnconfirm";
			this.toolStripButtonUnconfirm.Click += new System.EventHandler(this.toolStripButtonUnconfirm_Click);
			//
			// toolStripButtonExclude
			//
			this.toolStripButtonExclude.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonExclude, "toolStripButtonExclude");
            this.toolStripButtonExclude.Image = global::DrabeTix.Modules.Art.Properties.Resources.document_stop;
			this.toolStripButtonExclude.Name = "toolStripButtonExclude";
			this.toolStripButtonExclude.Click += new System.EventHandler(this.toolStripButtonExclude_Click);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			//
			// toolStripShowSamples
			//
			this.toolStripShowSamples.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripShowSamples, "toolStripShowSamples");
            this.toolStripShowSamples.Image = global::DrabeTix.Modules.Art.Properties.Resources.view;
			this.toolStripShowSamples.Name = "toolStripShowSamples";
			this.toolStripShowSamples.Click += new System.EventHandler(this.toolStripShowSamples_Click);
			//
			// toolStripButtonDelete
			//
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			//
			// toolStripButtonSaveImages
			//
			this.toolStripButtonSaveImages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonSaveImages, "toolStripButtonSaveImages");
            this.toolStripButtonSaveImages.Image = global::DrabeTix.Modules.Art.Properties.Resources.export1;
			this.toolStripButtonSaveImages.Name = "toolStripButtonSaveImages";
			this.toolStripButtonSaveImages.Click += new System.EventHandler(this.toolStripButtonSaveImages_Click);
			//
			// toolStripSeparator4
			//
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			//
			// toolStripButtonResetUsageCounters
			//
			this.toolStripButtonResetUsageCounters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonResetUsageCounters.Image = global::DrabeTix.Modules.Art.Properties.Resources.clock_reset;
			resources.ApplyResources(this.toolStripButtonResetUsageCounters, "toolStripButtonResetUsageCounters");
			this.toolStripButtonResetUsageCounters.Name = "toolStripButtonResetUsageCounters";
			this.toolStripButtonResetUsageCounters.Click += new System.EventHandler(this.toolStripButtonResetUsageCounters_Click);
			//
			// toolStripSeparator3
			//
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			//
			// toolStripButtonRefresh
			//
			this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRefresh.Image = global::DrabeTix.Modules.Art.Properties.Resources.refresh;
			resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			//
			// panelEditor
			//
			resources.ApplyResources(this.panelEditor, "panelEditor");
			this.panelEditor.Name = "panelEditor";
			//
			// RepositoryEditor
			//
			this.Controls.Add(this.panelEditor);
			this.Controls.Add(this.toolStrip1);
			this.Name = "RepositoryEditor";
			resources.ApplyResources(this, "$this");
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Toolstrip events

		/// <summary>
		/// Sets the selected samples to state "active", refreshes the list and tells the viewer's
		/// list to raise an update for its current item.
		/// </summary>
		private void toolStripButtonConfirm_Click(object sender, EventArgs e)
		{
			using (var engine = Engine.CreateEngine())
			{
				using (var training = engine.GetTrainingInterface())
				{
					engine.SetSettings(dataDisplay1.Model.RetrievalSettings.Settings.ComputerName,
						dataDisplay1.Model.RetrievalSettings.Settings.InstanceName,
						dataDisplay1.Model.RetrievalSettings.Settings.DatabaseName,
						dataDisplay1.Model.RetrievalSettings.Settings.RepositoryName,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginUser,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginPassword);
					training.UpdateState(dataDisplay1.SelectedItems, "active");
				}
			}
			RefreshRepository();
			if (samplesToShow != null)
			{
				samplesToShow.RaiseUpdateCurrent();
			}
		}

		/// <summary>
		/// Same sequence as confirm, but with state "unconfirmed".
		/// </summary>
		private void toolStripButtonUnconfirm_Click(object sender, EventArgs e)
		{
			using (var engine = Engine.CreateEngine())
			{
				using (var training = engine.GetTrainingInterface())
				{
					engine.SetSettings(dataDisplay1.Model.RetrievalSettings.Settings.ComputerName,
						dataDisplay1.Model.RetrievalSettings.Settings.InstanceName,
						dataDisplay1.Model.RetrievalSettings.Settings.DatabaseName,
						dataDisplay1.Model.RetrievalSettings.Settings.RepositoryName,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginUser,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginPassword);
					training.UpdateState(dataDisplay1.SelectedItems, "unconfirmed");
				}
			}
			RefreshRepository();
			if (samplesToShow != null)
			{
				samplesToShow.RaiseUpdateCurrent();
			}
		}

		/// <summary>
		/// Same sequence as confirm, but with state "excluded".
		/// </summary>
		private void toolStripButtonExclude_Click(object sender, EventArgs e)
		{
			using (var engine = Engine.CreateEngine())
			{
				using (var training = engine.GetTrainingInterface())
				{
					engine.SetSettings(dataDisplay1.Model.RetrievalSettings.Settings.ComputerName,
						dataDisplay1.Model.RetrievalSettings.Settings.InstanceName,
						dataDisplay1.Model.RetrievalSettings.Settings.DatabaseName,
						dataDisplay1.Model.RetrievalSettings.Settings.RepositoryName,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginUser,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginPassword);
					training.UpdateState(dataDisplay1.SelectedItems, "excluded");
				}
			}
			RefreshRepository();
			if (samplesToShow != null)
			{
				samplesToShow.RaiseUpdateCurrent();
			}
		}

		/// <summary>
		/// Resets usage counters for the whole repository, not only for the selected samples.
		/// </summary>
		private void toolStripButtonResetUsageCounters_Click(object sender, EventArgs e)
		{
			using (var engine = Engine.CreateEngine())
			{
				using (var training = engine.GetTrainingInterface())
				{
					engine.SetSettings(dataDisplay1.Model.RetrievalSettings.Settings.ComputerName,
						dataDisplay1.Model.RetrievalSettings.Settings.InstanceName,
						dataDisplay1.Model.RetrievalSettings.Settings.DatabaseName,
						dataDisplay1.Model.RetrievalSettings.Settings.RepositoryName,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginUser,
						dataDisplay1.Model.RetrievalSettings.Settings.LoginPassword);
					training.ResetUsageCounters();
				}
			}
			RefreshRepository();
		}

		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			RefreshRepository();
		}

		/// <summary>
		/// Redraws the list from the repository and clears the dirty marker.
		/// </summary>
		private void RefreshRepository()
		{
			dataDisplay1.Display();
			SetDirtyFlag(false);
		}

		private void toolStripShowSamples_Click(object sender, EventArgs e)
		{
			ShowSamples(new ReadOnlyCollection<int>(dataDisplay1.SelectedItems), dataDisplay1.Model.RetrievalSettings.Settings);
		}

		/// <summary>
		/// Deletion goes through samplesToShow, so selected IDs that are open in the viewer also
		/// leave its list.
		/// </summary>
		private void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			DeleteSamples(new ReadOnlyCollection<int>(dataDisplay1.SelectedItems), samplesToShow);
			RefreshRepository();
		}

		private void toolStripButtonSaveImages_Click(object sender, EventArgs e)
		{
			SaveSamples(new ReadOnlyCollection<int>(dataDisplay1.SelectedItems));
		}

		#endregion
	}
}
