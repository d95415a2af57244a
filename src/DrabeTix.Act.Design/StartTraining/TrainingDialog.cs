using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Act.Design.Training;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design.StartTraining
{
	/// <summary>
	/// Dialog to start an ACT-Training. The new documents to train are selected in a IClassNamesTrainingExtension.
	/// </summary>
	public class TrainingDialog : Form
	{
		private System.Windows.Forms.Label labelSource;
		private System.Windows.Forms.ComboBox comboBoxSources;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private ActEngine engine;
		private IRuntime rt;
		private ITrainingExtension currentTrainingExtension;
		private string tempTrainingTestFolder;
		private string moduleName = "";
        private string sTempTrainingFolder = "";
		private List<TrainingItem> currentDocuments = new List<TrainingItem>();
		private List<int> errorDocuments = new List<int>();
		private List<TrainingItem> runDocuments = new List<TrainingItem>();
		/// <summary>
		/// Extension for the editor to add an extension to the module name.
		/// </summary>
		private string editorNameExtension = "";
				
		private System.Windows.Forms.GroupBox groupBoxSelectDocuments;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonImportTest;
		private string basePath;

		private bool analyzeCandidates = false;
		private ActTrainResources resources;
		private bool runCanceled = false;
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(TrainingDialog));

		/// <summary>
		/// Gets or sets whether the analyse window is opened.
		/// </summary>
		public bool AnalyzeCandidates
		{
			get { return analyzeCandidates; }
			set
			{
				if (value)
					this.Text = "New Candidates for Analysis";

				analyzeCandidates = value;
			}
		}

		/// <summary>
		/// Ereignishandler zum Auslösen von ResourcesSelected.
		/// </summary>
		public event EventHandler<ResourcesEventArgs> ResourcesSelected;
		/// <summary>
		/// Löst das Ereignis Resources aus.
		/// </summary>
		protected virtual void OnResourcesSelected()
		{
			if (ResourcesSelected != null)
			{
				ResourcesSelected(this, new ResourcesEventArgs(resources));
			}
		}

		/// <summary>
		/// Second trigger event (to close the form)
		/// </summary>
		public event EventHandler<ResourcesEventArgs> ResourcesSelected2;
		/// <summary>
		/// Löst das Ereignis Resources aus.
		/// </summary>
		protected virtual void OnResourcesSelected2()
		{
			if (ResourcesSelected2 != null)
			{
				ResourcesSelected2(this, new ResourcesEventArgs(resources));
			}
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="tempTrainingFolder">The temp directory.</param>
		/// <param name="runtime">The runtime plugin.</param>
		/// <param name="trainingExtensions">The training extensions.</param>
		/// <param name="basePath">The base path.</param>
		public TrainingDialog(string tempTrainingFolder, IRuntime runtime, List<ITrainingExtension> trainingExtensions, string basePath)
		{
			InitializeComponent();
			this.basePath = basePath;
            rt = runtime;
            sTempTrainingFolder = tempTrainingFolder;
			// The test folder sits under the user's temp path and is shared by every instance; the
			// import button is shown only if that folder already exists when the dialog is built.
			tempTrainingTestFolder = Path.Combine(Path.GetTempPath(), "DrabeTix Professional ACT Training-Test");
			if (Directory.Exists(tempTrainingTestFolder))
				buttonImportTest.Visible = true;

			LoadExtensions(trainingExtensions);
		}
		
		/// <summary>
		/// Releases all resources used by this Form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Detaches the handlers added in LoadExtensions so the extensions, which may outlive
			// this form, no longer hold a reference to it or call into it after disposal.
			foreach (ITrainingExtension ext in comboBoxSources.Items)
			{
				ext.ClearMyDocumentsToTrainFolder -= new EventHandler(TrainingDialog_ClearMyDocumentsToTrainFolder);
			}

			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrainingDialog));
            this.labelSource = new System.Windows.Forms.Label();
            this.comboBoxSources = new System.Windows.Forms.ComboBox();
            this.groupBoxSelectDocuments = new System.Windows.Forms.GroupBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonImportTest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSource
            // 
            this.labelSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelSource, "labelSource");
            this.labelSource.Name = "labelSource";
            // 
            // comboBoxSources
            // 
            this.comboBoxSources.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxSources, "comboBoxSources");
            this.comboBoxSources.Name = "comboBoxSources";
            this.comboBoxSources.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // groupBoxSelectDocuments
            // 
            resources.ApplyResources(this.groupBoxSelectDocuments, "groupBoxSelectDocuments");
            this.groupBoxSelectDocuments.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSelectDocuments.Name = "groupBoxSelectDocuments";
            this.groupBoxSelectDocuments.TabStop = false;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonImportTest
            // 
            resources.ApplyResources(this.buttonImportTest, "buttonImportTest");
            this.buttonImportTest.Name = "buttonImportTest";
            this.buttonImportTest.Click += new System.EventHandler(this.buttonImportTest_Click);
            // 
            // TrainingDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonImportTest);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelSource);
            this.Controls.Add(this.comboBoxSources);
            this.Controls.Add(this.groupBoxSelectDocuments);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrainingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.TrainingDialog_HelpRequested);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loads the extensions.
		/// </summary>
		/// <param name="extensions">The extensions.</param>
		public void LoadExtensions(List<ITrainingExtension> extensions)
		{
			// Clearing first keeps a second call from listing an extension twice and attaching its
			// ClearMyDocumentsToTrainFolder handler twice.
			comboBoxSources.Items.Clear();
			if (extensions.Count == 0)
			{
				MessageBox.Show("No ACT Training Extensions installed.",
								"DrabeTix ACT Start Training",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
				// With no extensions the dialog closes immediately; the rest of the class assumes
				// a selected extension, so nothing else may run in this case.
				Close();
				return;
			}
			foreach (ITrainingExtension trainingExtension in extensions)
			{
				comboBoxSources.Items.Add(trainingExtension); // the Tostring-Method is overridden
				trainingExtension.ClearMyDocumentsToTrainFolder +=new EventHandler(TrainingDialog_ClearMyDocumentsToTrainFolder);
			}
			// Select first item
			if (comboBoxSources.Items.Count > 0)
			{
				// Setting the index raises SelectedIndexChanged, which builds the selection
				// control and sets currentTrainingExtension; OCRDocuments depends on that having
				// happened.
				comboBoxSources.SelectedIndex = 0;
			}
			// only 1 Client-Document Retrievel extension is installed, then make the combobox disabled
			if (comboBoxSources.Items.Count == 1) comboBoxSources.Enabled = false;
		}

		public string EditorNameExtension
		{
			get { return editorNameExtension; }
			set { editorNameExtension = value; }
		}

		/// <summary>
		/// Opens the dialog for a new model.
		/// </summary>
		/// <param name="engine">The engine.</param>
		public void OpenDialog(ActEngine engine)
		{
			this.engine = engine;
			// for each training extension load Classnames

			ClassNames classNames;
			// Reading ClassNames can touch the file system, so access and IO failures are caught
			// here and the dialog is not opened.
			try
			{
				// Try to load the btcnames file
				classNames = engine.Parameters.ClassNames;
			}
			catch (UnauthorizedAccessException exc)
			{
				trace.WriteError("Unauthorized file access to the Classnames file.", exc);
				MessageBox.Show(exc.Message, "DrabeTix ACT");
				return;
			}
			catch (IOException exc)
			{
				trace.WriteError("IO failed for the classnames file.", exc);
				MessageBox.Show(exc.Message, "DrabeTix ACT");
				return;
			}

			// Only extensions that handle class names receive the shared ClassNames object;
			// OCRDocuments later reloads, extends and saves this same instance.
			foreach (object tExtension in comboBoxSources.Items)
			{
				if (tExtension is IClassNamesTrainingExtension)
				{
					((IClassNamesTrainingExtension)tExtension).ClassNames = classNames;
				}

			}

			OpenDialog(engine.Parameters.ModuleName);
		}

		/// <summary>
		/// Opens the dialog for the subsequent model.
		/// </summary>
		/// <param name="moduleName">Name of the module.</param>
		public void OpenDialog(string moduleName)
		{
			OpenDialog(moduleName, false);
		}

		/// <summary>
		/// Opens the dialog.
		/// </summary>
		/// <param name="moduleName">Name of the module.</param>
		/// <param name="silent">if set to <c>true</c> [silent].</param>
		public void OpenDialog(string moduleName, bool silent)
		{
			// Check if Runtime is running
			if (rt.IsRunning)
			{
				MessageBox.Show("You cannot start the training while documents are in process.\nPlease try it later again.", "DrabeTix ACT Start Training", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			
			this.moduleName = moduleName;

			// An empty editor extension gives a plain title; otherwise the module name is added to
			// it.
			if (editorNameExtension == "")
			{
				this.Text = string.Format("{0}", AnalyzeCandidates ? "Analyze Candidates" : "Start Training");
			} 
			else 
			{
				this.Text = string.Format("{0} for Module '{1}'", AnalyzeCandidates ? "Analyze Candidates" : "Start Training", moduleName);
			}

			if(rt == null)
			{
				throw new ArgumentException("RuntimePlugin not available.");
			}

			// sign up to the events
			rt.SingleRunFinished += new EventHandler<RunEventArgs>(rt_SingleRunFinished);
			rt.RunFinished += new EventHandler(rt_RunFinished);

			if (silent)
			{
				OCRDocuments();
			}
			else
			{
				ShowDialog();
			}

			rt.SingleRunFinished -= new EventHandler<RunEventArgs>(rt_SingleRunFinished);
			rt.RunFinished -= new EventHandler(rt_RunFinished);
		}

		private void rt_RunFinished(object sender, EventArgs e)
		{
			// Runtime events may come from a worker thread; the handler marshals itself onto the
			// UI thread before touching controls.
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(rt_RunFinished),
					new object[] { sender, e });
				return;
			}
			ControlBox = true;
			buttonCancel.Enabled = true;

			// checks for each document if it must be autotrained
			int trainedDocuments = AnalyzeCandidates ? 0 : resources.AutoTrain();
			if (resources.DocumentCount == 0)
			{				
				string message;
				if(trainedDocuments > 0)
				{
					// There are documents in the enumeration, but no trained documents
					if (trainedDocuments == 1)
						message = "One document has been trained.";
					else
						message = trainedDocuments.ToString() + " documents have been trained.";

					MessageBox.Show(message, "DrabeTix ACT");
					Close();
				}
				else
				{
					// No document in the enumeration
					message = "No documents could be processed. Please have a look in the trace, and try again.";
					trace.WriteError(message);
					buttonOK.Enabled = true;
					MessageBox.Show(message, "DrabeTix.ACT");
				}
				return;
			}

			// A canceled run skips handing resources to subscribers but still closes the dialog
			// and suppresses the error report below.
			if (!runCanceled)
			{
				// Create Sample Collections from documents
				bool allowedToTrain = false;
				if (engine == null)
				{
					allowedToTrain = true;
				}
				else
				{
					// The repository check repeats until the call succeeds or the user answers No;
					// with No, allowedToTrain stays false and nothing is passed on.
					bool retry;
					// loop until the connection is ok or the user choose to cancel
					do
					{
						retry = false;
						try
						{
							engine.GetModificationCount();
							allowedToTrain = true;
						}
						catch (System.Data.SqlClient.SqlException exc)
						{
							if(MessageBox.Show(string.Format(CultureInfo.InvariantCulture,
															"Repository is not accessable because {0}." + Environment.NewLine +
															"In order to start the training, please establish the connection." + Environment.NewLine +
															"Do you want to try the connection again?", exc.Message),
											"DrabeTix ACT Training",
											MessageBoxButtons.YesNo,
											MessageBoxIcon.Question) == DialogResult.Yes)
							{
								retry = true;
							}
						}
					} while(retry);
				}
				if (allowedToTrain)
				{
					try
					{
						OnResourcesSelected();
					}
					catch (RepositoryIsReadOnlyException exc)
					{
						trace.WriteError(exc.Message, exc);
						MessageBox.Show(exc.Message, "DrabeTix ACT");
					}
					catch (System.Data.SqlClient.SqlException exc)
					{
						// Training may already have stored part of the batch, so the user is asked
						// to remove those documents before trying again.
						string message = string.Format(CultureInfo.InvariantCulture, "Couldn't train all of the selected {0} documents. Please remove the recently trained documents from the repository and train again.", resources.DocumentCount);
						trace.WriteError(message, exc);
						MessageBox.Show(message, "DrabeTix ACT Training");
					}
					catch (UnauthorizedAccessException exc)
					{
						trace.WriteError("Unauthorized file access in training documents.", exc);
						MessageBox.Show("Unauthorized file access in training documents.", "DrabeTix ACT");
					}
					catch (IOException exc)
					{
						trace.WriteError("File IO problems in training documents.", exc);
						MessageBox.Show("File IO problems in training documents.", "DrabeTix ACT");
					}
				}
			}
			buttonOK.Enabled = true;
			Close();
			// report document errors
			if (!runCanceled && errorDocuments.Count > 0)
			{
				// errorDocuments holds indices into runDocuments; this relies on the runtime
				// keys being the positions used when the batch was built.
				for (int i=0; i<errorDocuments.Count; i++)
				{
					TrainingItem item = runDocuments[errorDocuments[i]];
					trace.WriteWarning(string.Format(CultureInfo.InvariantCulture, "Couldn't train {0} of {1}: {2}", i+1, errorDocuments.Count, item.FileName));
				}
				MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Couldn't train {0} documents. Please train these documents again.", errorDocuments.Count), "DrabeTix ACT");
			}
		}

		private void rt_SingleRunFinished(object sender, RunEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler<RunEventArgs>(rt_SingleRunFinished),
					new object[] { sender, e });
				return;
			}

			try
			{
				foreach (string key in e.RuntimeDocuments.Keys)
				{
					// One error flag covers the whole event, so every key in it is counted as
					// failed together.
					if (e.ContainsError == true)
					{
						// Keys are the invariant-culture indices created in OCRDocuments, so
						// parsing them back with the invariant culture gives the same number.
						errorDocuments.Add(int.Parse(key, CultureInfo.InvariantCulture));
					}
					else 
					{
						// Create Document Objects
						DataPool pool = new DataPool((XmlDocument)e.RuntimeDocuments[key]); // no DocumentId needed!
                        
                        // Check if data came from a Document Retrieval Extansion
						if (pool.RootNode.Annotations["ACTTrainingDocuments"] != null)
						{
							Annotation tranDocAnnotation = pool.RootNode.Annotations["ACTTrainingDocuments"];
							string originalFileName = "";
							Annotation tranOriginalFileName = pool.RootNode.Annotations["OriginalFileName"];
							if (tranOriginalFileName != null)
							{
								originalFileName = tranOriginalFileName.Value;
							}
							foreach (NameValue nv in tranDocAnnotation.Attributes)
							{
								// ignore the 'key' attribute
								if (nv.Name != "key")
								{
									// for the filename take the current filename instead of the original filename
									resources.Add(new ActTrainDocumentResource(nv.Value, originalFileName, 0, resources));
								}
							}
                            
						}
						else
						{
							// Output for each source file goes into its own subfolder named after
							// the file name hash, so equal file names from different folders
							// normally do not collide.
							string destPoolFilePath = GetDestinationFilePath(pool.RootNode.Annotations["OriginalFileName"].Value);
							string destDir = Path.GetDirectoryName(destPoolFilePath);
							if (!Directory.Exists(destDir))
							{
								Directory.CreateDirectory(destDir);
							}
                            
							// save current location of data files for later calculation of azdocument url
							List<int> ocrQualities = new List<int>();
							// Icons of the pages in the gui
							foreach (ImageSource source in pool.SelectNodes("//image"))
							{
								// Copies both the page image and its OCR text into the training
								// folder and rewrites the URLs, so the saved pool points at the
								// copies and not at the originals.
								StoreFile(source, destDir); // Bild
                                
                                SourceInstance fulltextSource = source.SelectInstance("fulltext");
                                StoreFile(fulltextSource, destDir); // Fulltext OCR
								ActResource.GetOcrQualityOfPage(ocrQualities, fulltextSource.Url);
							}
							// The document quality is the average of its page qualities, as
							// computed by ActResource.
							int ocrQuality = ActResource.GetOcrQualitiesAverage(ocrQualities);
							// store transformed datapool
							pool.Save(destPoolFilePath);
							resources.Add(new ActTrainDocumentResource(destPoolFilePath, pool.RootNode.Annotations["OriginalFileName"].Value, ocrQuality, resources));
							
						}
					}
				}
			}
			catch (Exception exc)
			{
				trace.WriteError("Exception in run document.", exc);
				return;
			}
		}
		//from the pool collection the labelref source must be copied
		private string GetDestinationFilePath(string originalFileName)
		{
			// string.GetHashCode is not guaranteed stable across runtimes or processes, so the
			// existence check in OCRDocuments only finds pools written under the same hashing
			// behavior.
			return sTempTrainingFolder + "\\" + originalFileName.GetHashCode().ToString() +
					"\\" + Path.GetFileNameWithoutExtension(originalFileName) + ".data";
		}

		/// <summary>
		/// Move file to training folder
		/// </summary>
		/// <param name="source">original File</param>
		/// <param name="destDir">destination directory</param>
		private static void StoreFile(ISource source, string destDir)
		{
			if (source.IsEmbedded)
			{
				source.MakeDeembedded(destDir);
				return;
			}
			string destFileName = Path.Combine(destDir, Path.GetFileName(source.Url));
			// A file that already exists at the target is kept, not overwritten; two different
			// sources with the same file name share one copy.
			if (!File.Exists(destFileName))
			{
				File.Copy(source.Url, destFileName);
			}
			source.Url = Path.Combine(destDir, Path.GetFileName(source.Url));
		}

		public static string EmbedDataPool(DataPool data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			// Returns the id of the first image that was newly embedded, or an empty string when
			// every image was already embedded or none exists.
			string taggedImage = string.Empty;
			// Embed XML pools
			foreach (DrabeTix.Data.Xml.Source source in data.RootNode.SelectNodes("//sources/image"))
			{
				if (source is ImageSource && source.IsEmbedded == false)
				{
					ImageSource imageSource = (ImageSource)source;
					string xmlPoolUrl = Path.Combine(Path.GetDirectoryName(imageSource.Url), Path.GetFileNameWithoutExtension(imageSource.Url) + ".xml");
					// A sibling .xml next to an image is attached as a resource once, only if it
					// exists and no resource of that name is present.
					if (data.RootNode.Resources[Path.GetFileName(xmlPoolUrl)] == null && File.Exists(xmlPoolUrl))
					{
						Resource xmlResponse = new Resource(data, Path.GetFileName(xmlPoolUrl), xmlPoolUrl, false);
						data.RootNode.Resources.Add(xmlResponse);
					}
					source.MakeEmbedded(Path.GetFileName(imageSource.Url));
					if (taggedImage == string.Empty)
					{
						taggedImage = source.Id;
					}
				}
			}
			return taggedImage;
		}
		
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			ITrainingExtension tExtension = (ITrainingExtension)comboBoxSources.SelectedItem;
			UserControl trainingControl = tExtension.GetSelectionDialog();
			if (trainingControl != null)
			{
				// The form grows or shrinks by the height difference between the extension control
				// and the group box, plus a margin of 20 pixels.
				Size = new Size(Width, Height + trainingControl.Height - groupBoxSelectDocuments.ClientSize.Height + 20);
				groupBoxSelectDocuments.Controls.Clear();
				groupBoxSelectDocuments.Controls.Add(trainingControl);
				trainingControl.Dock = DockStyle.Fill;
				tExtension.Init(basePath);
				currentTrainingExtension = tExtension;
			}
			else
			{
				MessageBox.Show("Cannot load extension. Extension provides no control.", "DrabeTix ACT Training", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// the training documents are determined in a client-specific extension!
			OCRDocuments();
		}

		/// <summary>
		/// Runs the PES and pattern detection for the new documents.
		/// </summary>
		private void OCRDocuments()
		{
			// Get list of Documents to train
			currentDocuments = currentTrainingExtension.GetTrainingItems();

			// retrieve class-names to include
			if (currentTrainingExtension is IClassNamesTrainingExtension && !AnalyzeCandidates)
			{
				ClassNames newClassNames = ((IClassNamesTrainingExtension)currentTrainingExtension).NewClassNames;
				// Only if there are new classnames!
				if (newClassNames != null && newClassNames.GetClassNames().Length != 0)
				{	// What if there are no new classnames? - Retrainig Documents.
					ClassNames classNames = ((IClassNamesTrainingExtension)currentTrainingExtension).ClassNames;
					// Lock the file
					try
					{
						// The file is reloaded before merging so class names saved by others since
						// loading are kept; AddIfNotExists avoids duplicates.
						classNames.ReloadClassNames();
						foreach (string cn in newClassNames.GetClassNames())
						{
							classNames.AddIfNotExists(cn);
						}
						classNames.Save();
					}
					catch (UnauthorizedAccessException exc)
					{
						trace.WriteError("Unauthorized file access to the Classnames file.", exc);
						MessageBox.Show(exc.Message, "DrabeTix ACT");
						return;
					}
					catch (IOException exc)
					{
						trace.WriteError("IO failed for the classnames file.", exc);
						MessageBox.Show(exc.Message, "DrabeTix ACT");
						return;
					}
				}
				// The DocumentToTrainRetrieval is responsible to store the new data fields in the datafield-file. Maybe the extension will do it!
			}

			if (currentDocuments.Count == 0)
			{
				MessageBox.Show("No Documents selected.", "DrabeTix ACT Training", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
            }

			resources = new ActTrainResources(engine);

			Hashtable documents = new Hashtable();
			runDocuments = new List<TrainingItem>();
			int documentIndex = 0;
			foreach (TrainingItem ti in currentDocuments)
			{
				// Check if minimum processing is needed (only for training)
				if (!ti.NeedsProcessing)
				{
					resources.Add(new ActTrainDocumentResource(ti.FileName, ti.FileName, 0, resources));
					continue;
				}
				// Check for datapool if it exists
				string destinationFilePath = GetDestinationFilePath(ti.FileName);
				// A pool left by an earlier run is reused to skip OCR; its quality is read back
				// from the OCR XML next to each page image.
				if (File.Exists(destinationFilePath))
				{
					int ocrQualityPool = GetOcrQualityOfDatapool(destinationFilePath);
					resources.Add(new ActTrainDocumentResource(destinationFilePath, destinationFilePath, ocrQualityPool, resources));
					continue;
                }

				// Convert to DataPool
				DataPool data = new DataPool();
				if (ti.IsDocument)
				{
					// read the pool from disk						
					data.Load(ti.FileName);
					// check if data is for the correct ACT-Module
					if (data.RootNode.Documents.Count == 1)
					{	// Only one document and the modulename is equal than do not transform
						Annotation isActDoc = data.RootNode.Documents[0].Annotations["ClassName"];
						Annotation moduleDoc = data.RootNode.Documents[0].Annotations["ACTModuleName"];

						// A single document already classified for this module is skipped
						// entirely: it is neither run nor added to resources.
						if (isActDoc != null && moduleDoc != null && moduleDoc.Value == moduleName)
						{
							continue;
						}
					}
				}
				else
				{
					ImageSource tempSource = new ImageSource(data, ti.Name, ti.FileName, Path.GetExtension(ti.FileName).Replace(".", ""));
					data.RootNode.Sources.Add(tempSource);
				}

				// These annotations travel with the pool through the runtime; rt_SingleRunFinished
				// reads OriginalFileName back to locate the destination path.
				Annotation tempAnno = new Annotation(data, "NoSampleCollection", "true");
				data.RootNode.Annotations.Add(tempAnno);
				tempAnno = new Annotation(data, "ACTModuleName", moduleName);
				data.RootNode.Annotations.Add(tempAnno);
				tempAnno = new Annotation(data, "TempTrainingFolder", sTempTrainingFolder);
				data.RootNode.Annotations.Add(tempAnno);
				tempAnno = new Annotation(data, "OriginalFileName", ti.FileName);
				data.RootNode.Annotations.Add(tempAnno);

				if (ti.ClassName != null)
				{
					tempAnno = new Annotation(data, "ClassName", ti.ClassName);
					data.RootNode.Annotations.Add(tempAnno);

					// A null class name adds no annotation; an empty one adds ClassName but never
					// AutoTrain.
					if (!string.IsNullOrEmpty(ti.ClassName) && AnalyzeCandidates == false)
					{
						tempAnno = new Annotation(data, "AutoTrain", "true");
						data.RootNode.Annotations.Add(tempAnno);
					}
				}

				documents.Add(documentIndex.ToString(CultureInfo.InvariantCulture), data);
				runDocuments.Add(ti);
				documentIndex++;
            }
			// Pages in Data Stores are stored with a document name annotation

			if (documents.Count > 0)
			{
				// Store Classifier bevor run (because run is not synchronized)
				if (engine != null)
				{
					// The runtime may read the classifier while it runs, so pending classifier
					// changes are saved before starting.
					engine.SaveClassifierToCacheFileIfDirty();
				}

				errorDocuments = new List<int>();
				runCanceled = false;
				try
				{
                    // Controls stay disabled until rt_RunFinished re-enables them, or the catch
                    // below does on failure.
                    ControlBox = false;
                    buttonOK.Enabled = false;
                    buttonCancel.Enabled = false;

                    // Hier  : OCR-läuft durch!
                    rt.RunSync(documents);
                }
				catch (Exception exc)
				{
                    MessageBox.Show(string.Format("Exception in run Documents: {0}", exc.Message), "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
					trace.WriteError("Exception in run Documents", exc);
					ControlBox = true;
					buttonOK.Enabled = true;
					buttonCancel.Enabled = true;
				}
			}
			else
			{
				// Only simply train documents 
				int trainedDocuments = AnalyzeCandidates ? 0 : resources.AutoTrain();
				if(trainedDocuments>0)
				{
					string message;
					if(trainedDocuments==1)
						message = "One document has been trained.";
					else
						message = trainedDocuments.ToString()+" documents have been trained.";

					MessageBox.Show(message, "DrabeTix ACT");
				}
				// Allow plugins subscribe to this event and fill the resources with the item of the train
				if(resources.DocumentCount > 0)
					OnResourcesSelected();
				
				Close();
			}
			// Allow trigger for the subscriber to the resources selected event to close the form.
			OnResourcesSelected2();
		}

		/// <summary>
		/// Returns the OCR-Result for the document
		/// </summary>
		/// <param name="destinationFilePath">Destination path of the selected document</param>
		/// <returns>Average OCR Result</returns>
		private static int GetOcrQualityOfDatapool(string destinationFilePath)
		{
			DataPool pool = new DataPool();
			pool.Load(destinationFilePath);
			List<int> ocrQualities = new List<int>();
			foreach (Document doc in pool.RootNode.Documents)
			{
				foreach (DrabeTix.Data.Xml.Source source in doc.Sources)
				{
					if (source is ImageSource)
					{
						// The page OCR result is expected as an .xml file with the image's base
						// name, e.g. page1.tif gives page1.xml.
						string xmlPath = Path.ChangeExtension(source.Url, "xml");
						ActResource.GetOcrQualityOfPage(ocrQualities, xmlPath);
					}
				}
			}
			return ActResource.GetOcrQualitiesAverage(ocrQualities);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void buttonImportTest_Click(object sender, EventArgs e)
		{
			resources = new ActTrainResources(engine);

			DirectoryInfo testDir = new DirectoryInfo(tempTrainingTestFolder);
			foreach (DirectoryInfo ocrDir in testDir.GetDirectories())
			{
				string parent = ocrDir.FullName;
				string splitted = System.IO.Path.Combine(parent, "splitted");
				string[] dataFiles = Directory.GetFiles(parent, "*.data");
				foreach (string dataFile in dataFiles)
				{
					DataPool tempData = new DataPool();
					tempData.Load(dataFile);
					// repair the href-link
					foreach (DataNode imageNode in tempData.SelectNodes("//image"))
					{
						XmlElement imageElement = (XmlElement)imageNode.InnerXmlNode;
						string imageUrl = imageElement.GetAttribute("href");
						// Image links are redirected to the 'splitted' subfolder of the same test
						// directory, keeping only the file name, and each pool is saved back in
						// place.
						imageUrl = System.IO.Path.Combine(splitted, System.IO.Path.GetFileName(imageUrl));
						imageElement.SetAttribute("href", imageUrl);
					}
					tempData.Save(dataFile);
					resources.Add(new ActTrainDocumentResource(dataFile, dataFile, 0, resources));
				}
			}
			int documents = resources.DocumentCount;
			int trainedDocuments = AnalyzeCandidates ? 0 : resources.AutoTrain();
			if (resources.DocumentCount == 0)
			{
				string message;
				if(trainedDocuments > 0)
				{
					// There are documents in the enumeration, but no trained documents
					if (trainedDocuments == 1)
						message = "One document has been trained.";
					else
						message = trainedDocuments.ToString() + " documents have been trained.";

					MessageBox.Show(message, "DrabeTix ACT");
					Close();
				}
				else
				{
					// No document in the enumeration
					message = "No documents could be processed. Please have a look in the trace, and try again.";
					trace.WriteError(message);
					buttonOK.Enabled = true;
					MessageBox.Show(message, "DrabeTix.ACT");
				}
				return;
			}
			// After AutoTrain, documents still in resources are the ones that could not be
			// trained.
			MessageBox.Show(string.Format("{0} documents from {1} could not be trained.", trainedDocuments, documents), "DrabeTix.ACT");
			Close();
		}

		private void btnCancelOcr_Click(object sender, EventArgs e)
		{
            // The stop is recorded only if a run is active, so a cancel click while idle does not
            // suppress the next run's processing.
            if (rt.IsRunning)
            {
                rt.Stop();
				runCanceled = true;
			}
        }
        
		///
		/// Help Area
		///

		private void TrainingDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// The help file path is relative to the working directory of the process, not to the
			// assembly location.
			Help.ShowHelp(this, @".\Doc\ActAdminGuide.chm", "selectdocumentsfortraining.htm");
			
			hlpevent.Handled = true;
		}

		private void TrainingDialog_ClearMyDocumentsToTrainFolder(object sender, EventArgs e)
		{
			engine.OnClearMyDocumentsToTrainFolder();
		}
	}
}
