/*
 * Holds at most one open sitemap and runs it over a set of documents. Opening and closing a
 * sitemap raise events, switch the File and Project menu items and update a recent-files list.
 * RunSync passes its inputs to the Synchronizer's BeginInvoke, which calls RunRuntimeInThread.
 * That method clones each DataPool's XML, runs it through a Server, and raises per-document and
 * whole-run events. Stop only sets a flag that the run loop reads before each document. StartUp
 * and ShutDown load and save the plugin's settings under its type name.
 * IWorkbenchExtension.StartUp must supply the workbench before any menu-touching method runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml ;
using System.Xml.Serialization;
using System.Windows.Forms ;
using System.ComponentModel ;
using System.ComponentModel.Design;

using Infragistics.Win ;

using DrabeTix.Ide ;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Ide.Plugins.Tracing ;
using DrabeTix.Runtime.Configuration ;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Diagnostics.Tracing ;
using DrabeTix.Data.Xml;

using DrabeTix.Runtime.Design;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The main plugin for runtime environment
	/// </summary>
	public class RuntimePlugin : IWorkbenchExtension, ICoreExtension
	{
		/// <summary>
		/// One tracer, keyed on this type, shared by every instance.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer( typeof(RuntimePlugin) ) ;

		/// <summary>
		/// Null means no sitemap is open; OpenSitemap throws while this is set, and CloseSitemap
		/// resets it.
		/// </summary>
		private ISitemap sitemap = null ;
		/// <summary>
		/// Set only by the explicit IWorkbenchExtension.StartUp; the open, close and run paths
		/// dereference it unchecked.
		/// </summary>
		private IWorkbench workbench ;

		private CommandItem closeCommand ;
		private CommandItem runCommand ;
		private CommandItem runAgainCommand ;

		/// <summary>
		/// True from the start to the end of RunRuntimeInThread.
		/// </summary>
		private bool isRunning = false ;
		/// <summary>
		/// Write time taken when a sitemap is opened by file name; workbench_WorkbenchActivated
		/// compares against it to notice outside edits.
		/// </summary>
		private DateTime lastChangeTime;
		/// <summary>
		/// Set by both Stop overloads, cleared at the start of each run, and read by the run loop
		/// before each document.
		/// </summary>
		private bool stopExecution = false;

		public event RunStartedEventHandler RunStarted;
		public event RunFinishedEventHandler RunFinished;

		public event SingleRunFinishedEventHandler SingleRunFinished;

		public event SitemapOpenEventHandler SitemapOpen;
		public event SitemapCloseEventHandler SitemapClose;
		public event SitemapClosingEventHandler SitemapClosing;

		/// <summary>
		/// Carries RunRuntimeInThread calls via BeginInvoke; disposed in ShutDown.
		/// </summary>
		private Synchronizer sync = new Synchronizer();

		/// <summary>
		/// Input set of the most recent RunSync, replayed by RunAgain.
		/// </summary>
		private Hashtable runtimeDocuments = new Hashtable();

		/// <summary>
		/// Form which is shown when stopping execution.
		/// </summary>
		FormStop formStop;

		/// <summary>
		/// Constructor
		/// </summary>
		public RuntimePlugin ()
		{
			trace.WriteFine("Create RuntimePlugin");

			// One wait dialog is built up front and reused: the Stop handler shows it and the end
			// of a run closes it.
			formStop = new Design.FormStop();
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~RuntimePlugin ()
		{
			// Finalization takes the same path as ShutDown: sync is disposed and settings are
			// serialized.
			ShutDown();
		}
		/// <summary>
		/// Opens the sitemap specified by filename.
		/// </summary>
		/// <param name="">file</param>
		public void OpenSitemap(string file)
		{
			//the DateTime when the sitemap was opened.
			lastChangeTime = File.GetLastWriteTime(file);
			// If the loaded sitemap's Filename is empty, nothing is opened and no error is raised
			// here.
			DrabeTix.Runtime.Sitemap.Sitemap sitemap = new DrabeTix.Runtime.Sitemap.Sitemap(file);
			if (sitemap.Filename != String.Empty) {
				OpenSitemap(sitemap);
			}
		}
		/// <summary>
		/// Opens the specified sitemap.
		/// </summary>
		/// <param name="">sitemap</param>
		public void OpenSitemap(ISitemap sitemap)
		{
			// Only one sitemap may be open; the menu handlers call CloseSitemap before reaching
			// this.
			if (this.sitemap != null)
			{
				throw new Exception("Sitemap already open. Please close existing sitemap before.");
			}
			if (sitemap == null)
			{
				throw new Exception("Sitemap is null.");
			}
			// Assigned before SitemapOpen is raised, so handlers reading the Sitemap property
			// already see the new one.
			this.sitemap = sitemap;
			OnSitemapOpen(this.sitemap);
			workbench.EnableMenuItem("File", "Close");
			workbench.EnableMenuItem("Project", "Run");
			// AddToRecentFiles skips names already in the list, compared without case.
			AddToRecentFiles(sitemap.Filename);
		}

		/// <summary>
		/// Closes the current sitemap.
		/// </summary>
		/// <returns></returns>
		public bool CloseSitemap()
		{
			// Having nothing to close counts as success, so shutdown and the open-file flows go
			// on.
			if (sitemap == null)
			{
				return true;
			}
			// A SitemapClosing handler that sets Cancel vetoes the close; the sitemap and menu
			// states stay as they are and false is returned.
			if (OnSitemapClosing())
			{
				return false;
			}
			// SitemapClose is raised while the field still holds the sitemap; it is cleared only
			// afterwards.
			OnSitemapClose(sitemap);
			sitemap = null;
			workbench.DisableMenuItem("File", "Close");
			workbench.DisableMenuItem("Project", "Run");
			workbench.DisableMenuItem("Project", "Run Again");
			return true;
		}
		/// <summary>
		/// Returns the current sitemap
		/// </summary>
		[Browsable(false)]
		public ISitemap Sitemap
		{
			get
			{
				return sitemap;
			}
		}
		/// <summary>
		/// Defaults to true, so output is cleared before each run unless settings turn it off.
		/// </summary>
		bool clearOutputBeforeRun = true;

		/// <summary>
		/// Clear all messages in the output view for each job.
		/// </summary>
		[
		Description("Clear all messages in the output view for each job.")
		]
		public bool ClearOutputBeforeRun
		{
			get
			{
				return clearOutputBeforeRun;
			}
			set
			{
				clearOutputBeforeRun = value;
			}
		}
		/// <summary>
		/// true if the runtime is executing the current sitemap.
		/// </summary>
		[Browsable(false)]
		public bool IsRunning
		{
			get
			{
				return isRunning;
			}
		}

		/// <summary>
		/// Stops the current execution
		/// </summary>
		public void Stop()
		{
			// Only sets the flag; a running loop finishes its current document before it sees it.
			stopExecution = true;
		}
		/// <summary>
		/// Runs the current sitemap in an array of runtime documents.
		/// </summary>
		/// <param name="">rtDocuments</param>
		public void RunSync(ArrayList rtDocuments)
		{

			// Each element gets a fresh Guid string as its key, so equal elements become separate
			// entries; the run loop casts every value to DataPool.
			Hashtable documents = new Hashtable();

			foreach(object o in rtDocuments)
			{
				documents.Add(Guid.NewGuid().ToString(), o);
			}
			RunSync(documents);
		}
		/// <summary>
		/// Runs the current sitemap with a Hashtable of DataPool[] (runtime documents).
		/// </summary>
		/// <param name="">rtDocuments</param>
		public void RunSync(Hashtable rtDocuments)
		{
			// A null or empty input, or no open sitemap, returns silently without raising any
			// event.
			if (rtDocuments == null)
			{
				return;
			}
			if (rtDocuments.Count == 0)
			{
				return;
			}
			if (sitemap == null)
			{
				return;
			}

			if( clearOutputBeforeRun ) {
				// The tracing plugin is looked up by its full type name and cast directly.
				TracingPlugin tp = (TracingPlugin) Platform.Instance.GetPlugin("DrabeTix.Ide.Plugins.Tracing.TracingPlugin");
				tp.Clear();
			} 
			// Only in Remote mode is a dirty sitemap saved to its own file before running; other
			// modes skip the save.
			if (startUpMode == StartUpMode.Remote && sitemap.IsDirty)
			{
				sitemap.Save(sitemap.Filename);
				trace.WriteFine("Sitemap saved because of runtime invoke in remote mode.");
			}
			trace.WriteFine("RunSync");
			// Stored before the run starts, so RunAgain can replay the same inputs.
			this.runtimeDocuments = rtDocuments;
			// The sitemap and mode are captured as arguments here, so the run keeps this sitemap
			// reference even if the field changes later.
			sync.BeginInvoke(new RunDelegate(RunRuntimeInThread), new object[] {rtDocuments, sitemap, startUpMode});
		}

		private delegate void RunDelegate(Hashtable rtDocuments, DrabeTix.Runtime.Sitemap.ISitemap sitemap, StartUpMode startUpMode);

		/// <summary>
		/// Switches the Project menu to its running state, raises RunStarted, runs each document
		/// through one Server instance, then restores the menus, raises RunFinished and closes the
		/// wait dialog if it is showing.
		/// </summary>
		private void RunRuntimeInThread (Hashtable rtDocuments, DrabeTix.Runtime.Sitemap.ISitemap sitemap, StartUpMode startUpMode)
		{
			workbench.DisableMenuItem("Project", "Run");
			workbench.DisableMenuItem("Project", "Run Again");
			workbench.EnableMenuItem("Project", "Stop");
			isRunning = true;
			stopExecution = false;
			trace.WriteInfo("Start with "+rtDocuments.Count.ToString()+" Document(s).");
			OnRunStarted(rtDocuments);
			Server runtimeServer = new Server(startUpMode);
			// This local shadows the field: it collects outputs under the same keys, while the
			// field keeps the inputs.
			Hashtable runtimeDocuments = new Hashtable();
			int i = 1;
			bool containsError = false;
			foreach( string fileId in rtDocuments.Keys) {
				if (stopExecution) {
					break;
				}
				// The pool's XML is copied through OuterXml into a new document, so the run works
				// on a copy and not on the input pool.
				DataPool inClonedDataPool = (DataPool) rtDocuments[fileId];
				XmlDocument outXmlDocument = new XmlDocument();
				try {
					outXmlDocument.LoadXml(inClonedDataPool.XmlDocument.OuterXml);
					// Server.Run returns the output document, which replaces the copy.
					outXmlDocument = runtimeServer.Run(sitemap, outXmlDocument);
					runtimeDocuments.Add(fileId, outXmlDocument);
					trace.WriteInfo(new MessageDetails("Document " + i.ToString()+ "/" +
						rtDocuments.Count.ToString()+" processed successfully.", 
						"Please refer to the cache folder for detailed information about this run."));
					containsError = false;
				} catch ( Exception e ) {
					trace.WriteError(String.Format("Document {0}/{1} processed with the exception '{2}' ", i.ToString() ,
						rtDocuments.Count.ToString(), e.Message ),  e );
					containsError = true;
				}
				// Counts documents for the "i/N" messages: the third of five is reported as
				// "Document 3/5".
				i++;
				OnSingleRunFinished(fileId, outXmlDocument, containsError);
				containsError = false;
			}
			// The server is shut down once the loop ends, whether every document ran or a stop
			// request broke the loop.
			runtimeServer.Shutdown();
			runtimeServer = null;
			// RunFinished receives only the outputs of documents that succeeded.
			OnRunFinished(runtimeDocuments);
			workbench.SetStatusBarText("Ready");
			workbench.EnableMenuItem("Project", "Run");
			workbench.EnableMenuItem("Project", "Run Again");
			workbench.DisableMenuItem("Project", "Stop");
			isRunning = false;
			// Closes the wait dialog that the Stop handler opened with ShowDialog.
			if (formStop.Visible) {
				formStop.Close();
			}
		}
		/// <summary>
		/// This event is fired when the sitemap execution has started.
		/// </summary>
		/// <param name="">e</param>
		public void OnRunStarted(Hashtable runtimeDocuments)
		{
			if (RunStarted != null)
			{
				RunStarted(this, new RunEventArgs(runtimeDocuments));
			}
		}
		/// <summary>
		/// This event is fired when the runtime has finished processing.
		/// </summary>
		public void OnRunFinished(Hashtable runtimeDocuments)
		{
			if (RunFinished != null)
			{
				RunFinished(this, new RunEventArgs(runtimeDocuments));
			}
		}
		/// <summary>
		/// Wraps the single document in a one-entry table keyed by its input id.
		/// </summary>
		public void OnSingleRunFinished(string name, XmlDocument runtimeDocument, bool containsError)
		{
			if (SingleRunFinished != null)
			{
				SingleRunFinished(this, new RunEventArgs(name, runtimeDocument, containsError));
			}
		}

		public void OnSitemapOpen(ISitemap sitemap)
		{
			if (SitemapOpen != null)
			{
				SitemapOpen(this, new SitemapEventArgs(sitemap));
			}
		}

		public void OnSitemapClose(ISitemap sitemap)
		{
			if (SitemapClose != null)
			{
				SitemapClose(this, new SitemapEventArgs(sitemap));
			}
		}

		/// <summary>
		/// Returns true when the close is to be cancelled. All handlers share one args object, so
		/// the Cancel value left by the last handler decides.
		/// </summary>
		public bool OnSitemapClosing()
		{
			if (SitemapClosing != null)
			{
				SitemapCancelEventArgs e = new SitemapCancelEventArgs();
				SitemapClosing(this, e);
				return e.Cancel;
			}
			return false;
		}

		/// <summary>
		/// Disposes sync, then serializes this plugin to the local user configurator under its full
		/// type name, the same key StartUp reads from.
		/// </summary>
		public void ShutDown ()
		{
			trace.WriteFine("Shutdown RuntimePlugin");
			if (sync != null) 
			{
				sync.Dispose();
			}
			XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator() ;
			configurator.Serialize(this, this.GetType().ToString ()) ;
		}

		/// <summary>
		/// Restores the saved settings; the RecentFiles setter appends to the list rather than
		/// replacing it.
		/// </summary>
		public void StartUp (ICore host)
		{
			XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
			configurator.Configure(this, this.GetType().ToString());
		}

		/// <summary>
		/// Shutdown is allowed only if the sitemap closes, so a SitemapClosing veto also blocks
		/// shutdown.
		/// </summary>
		public bool RequestShutDown ()
		{
			return CloseSitemap();
		}

		void IWorkbenchExtension.StartUp(IWorkbench workbench)
		{
			this.workbench = workbench;
		}
		#region IWorkbenchExtension Members
		public void InitializeLayout(IWorkbench workbench)
		{
		}
		public void StartUpComplete(IWorkbench workbench)
		{
		}
		public void InitializeLayoutComplete()
		{
		}
		protected void RunWith(object sender, CommandItemEventArgs e)
		{
		}
		/// <summary>
		/// Sets the stop flag and shows the wait dialog modally; ShowDialog returns when the run
		/// loop closes the dialog after the loop ends.
		/// </summary>
		protected void Stop(object sender, CommandItemEventArgs e)
		{
			stopExecution = true;
			trace.WriteInfo("Execution cancelled by user.");
			if (!formStop.Visible) {
				formStop.ShowDialog();
			}
		}
		/// <summary>
		/// Replays the last RunSync inputs and shows any exception in a message box.
		/// </summary>
		protected void RunAgain(object sender, CommandItemEventArgs e)
		{
			try {
				RunSync(this.runtimeDocuments);
			} catch ( Exception ex ) {
				MessageBox.Show(ex.Message, "Capture Document Reader", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// The file is chosen first, then the current sitemap is closed; if that close is vetoed,
		/// the chosen file is not opened.
		/// </summary>
		protected void MenuOpenSitemap(object sender, CommandItemEventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.RestoreDirectory = true;
			ofd.Title = "Open Sitemap";
			ofd.Filter = "Sitemap files (*.sitemap)|*.sitemap";
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				if (!CloseSitemap())
				{
					return;
				}
				OpenSitemap(ofd.FileName);
			}
		}
		protected void MenuCloseSitemap(object sender, CommandItemEventArgs e)
		{
			CloseSitemap();
		}
		public void OpenSitemapDialog()
		{
			// Passes nulls; MenuOpenSitemap does not read its arguments.
			MenuOpenSitemap(null, null);
		}
		#endregion

		#region IWorkbenchExtension Members
		/// <summary>
		/// Rebuilds the submenu newest first by walking recentFiles from its end. Each missing file
		/// raises the limit by one, so with a limit of 5 and one missing file, up to 6 existing
		/// entries can be listed. i numbers only the entries that are shown.
		/// </summary>
		private void RefreshRecentFilesMenu()
		{
			int i = 1;
			workbench.ClearSubMenu("Recent Projects");
			int maxFiles = maxRecentFiles;
			for ( int j = recentFiles.Count - 1; j >= 0; j--)
			{
				string recentFile = recentFiles[j].ToString();
				if ( !File.Exists(recentFile )){
					maxFiles++;
				} else {
					if ( i <= maxFiles) {
						string displayFile= recentFile.ToString();
						// Je länger en File wird destor unleserlicher wird sie im File Menu dargestellt
						// deswegen jetzt hier mal eine Reduzierung
						if ((displayFile.Length) > 100){
							char empty = Path.DirectorySeparatorChar;
							string filename = Path.GetFileName(displayFile);
							string drive = Path.GetPathRoot(displayFile);
							string folder = displayFile.Substring(drive.Length,displayFile.Length-drive.Length-filename.Length);
							int sec = folder.Length-100+drive.Length+filename.Length;
							if ((sec>=folder.Length) || (sec<0)) continue;
							folder = folder.Substring(sec);
							displayFile = folder.Substring(folder.IndexOf(empty)); 
							displayFile = drive + "..." + displayFile + filename;
						}
						// "&" plus the number gives a keyboard accelerator; Tag keeps the full
						// path, while the text may be shortened.
						CommandItem commandItem = new CommandItem("&" + i.ToString() + " " + displayFile,
							new CommandItemEventHandler(OpenFromRecentFiles), CommandItemType.Button);
						workbench.AddMenuItem("File/Recent Projects|&Recent Projects", commandItem, true);
						commandItem.Tag = recentFile;
						i++;
					}
				}
			}
		}

		private void AddToRecentFiles(string filename)
		{
			// A name already present, compared without case, returns early with no menu refresh.
			foreach(string s in recentFiles)
			{
				if (s.ToLower() == filename.ToLower())
				{
					return;
				}
			}

			// When the list is full, the oldest entry (index 0) is dropped before appending. For
			// example, with a limit of 5 and 5 entries, the first goes and the new name becomes
			// the newest. The Count > 0 check keeps RemoveAt off an empty list when the limit is
			// 0.
			if (recentFiles.Count == maxRecentFiles && recentFiles.Count > 0)
			{
				recentFiles.RemoveAt(0);
			}
			recentFiles.Add(filename);
			RefreshRecentFilesMenu();
		}
		[Category("Runtime")]
		[Description("Select the mode to start the Runtime Environment.")]
		public StartUpMode StartUpMode
		{
			get
			{
				return startUpMode;
			}
			set
			{
				startUpMode = value;
			}
		}
		private StartUpMode startUpMode = StartUpMode.Local;
		private int maxRecentFiles = 5;

		[Browsable(false)]
		public int RecentFilesCount
		{
			get
			{
				return maxRecentFiles;
			}
			set
			{
				maxRecentFiles = value;
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public SystemConfiguration SystemConfiguration
		{
			get
			{
				// Each read builds a new object from the system configurator; changes made to it
				// are written back only by assigning it to this property.
				SystemConfiguration sysConfig = new SystemConfiguration();
				XmlConfigurator configurator = ConfiguratorManager.GetSystemConfigurator() ;
				configurator.Configure(sysConfig, sysConfig.GetType().ToString());
				return sysConfig;
			}
			set
			{
				SystemConfiguration sysConfig = value;
				XmlConfigurator configurator = ConfiguratorManager.GetSystemConfigurator() ;
				configurator.Serialize(sysConfig, sysConfig.GetType().ToString());
			}
		}
		/// <summary>
		/// Ordered oldest first, newest last.
		/// </summary>
		ArrayList recentFiles = new ArrayList();

		[Browsable(false)]
		public string RecentFiles
		{
			get
			{
				// Joins the paths with '|' for storage; for ["a", "b"] the result is "a|b".
				string s = String.Empty;
				foreach (string str in recentFiles)
				{
					if (s == String.Empty) {
						s = str;
					} else {
						s = s + "|" + str;
					}
				}
				return s;
			}
			set
			{
				string s = value;
				// An empty string leaves the list unchanged; otherwise every part is appended
				// after the existing entries.
				if (s != String.Empty)
				{
					string[] arrString = s.Split('|');
					foreach (string str in arrString)
					{
						recentFiles.Add(str);
					}
				}
			}
		}

		protected void Empty(object sender, CommandItemEventArgs e)
		{
		}

		/// <summary>
		/// If the file is missing, a message is shown and the menu is rebuilt. Otherwise the
		/// current sitemap is closed, and a veto aborts. The entry is then moved to the end as
		/// newest and opened. AddToRecentFiles then finds it present and returns without refreshing
		/// the menu.
		/// </summary>
		protected void OpenFromRecentFiles(object sender, CommandItemEventArgs e)
		{
			if (!File.Exists(((CommandItem) sender).Tag.ToString()))
			{
				MessageBox.Show("Project " + ((CommandItem) sender).Tag?.ToString() + " is not found.");
				this.RefreshRecentFilesMenu();
				return;
			}
			if (!CloseSitemap())
			{
				return;
			}
			string fileName = (string) ((CommandItem) sender).Tag;
			recentFiles.Remove(fileName);
			recentFiles.Add(fileName);
			OpenSitemap(fileName);
		}

		#endregion

		#region IWorkbenchExtension Members
		public object GetParametrization(string name, string group)
		{
			// The plugin itself is returned for every name and group.
			return this;
		}

		#endregion

		#region IWorkbenchExtension Members


		public void EnvironmentIsClosing()
		{
		}

		#endregion

		#region IWorkbenchExtension Members

		public void Closed()
		{
		}

		#endregion

		private void workbench_WorkbenchActivated(object sender, EventArgs e)
		{
			// With no sitemap, or with its file gone, there is nothing to compare.
			if ((sitemap == null) || !File.Exists(sitemap.Filename))
			{
				return ;
			}
			if ( File.GetLastWriteTime(sitemap.Filename) != lastChangeTime)
			{
				// The stored time is updated before asking, so answering No does not bring the
				// prompt back until the file changes again.
				lastChangeTime = File.GetLastWriteTime(sitemap.Filename);
				if (MessageBox.Show("Sitemap '" + sitemap.Name + "' has changed by an external program.\n Do you want to reload it?",
						"Sitemap changed", MessageBoxButtons.YesNo)	== DialogResult.Yes)
				{
					// The dirty flag is cleared before CloseSitemap, then the same file is opened
					// again through the file-name path.
					sitemap.IsDirty = false;
					string file = sitemap.Filename;
					CloseSitemap ();
					OpenSitemap(file);
				}
			}
		}

		#region Nested type: RunFinishedEventHandler
		public delegate void RunFinishedEventHandler(object sender, RunEventArgs e);
		#endregion
		#region Nested type: RunStartedEventHandler
		public delegate void RunStartedEventHandler(object sender, RunEventArgs e);
		#endregion

		#region Nested type: SingleRunFinishedEventHandler
		public delegate void SingleRunFinishedEventHandler(object sender, RunEventArgs e);
		#endregion
		#region Nested type: SitemapCloseEventHandler
		public delegate void SitemapCloseEventHandler(object sender, SitemapEventArgs e);
		#endregion
		#region Nested type: SitemapClosingEventHandler
		public delegate void SitemapClosingEventHandler(object sender, SitemapCancelEventArgs e);
		#endregion
		#region Nested type: SitemapOpenEventHandler
		public delegate void SitemapOpenEventHandler(object sender, SitemapEventArgs e);
		#endregion

	}

	/// <summary>
	/// Carries documents keyed by id: the input table for RunStarted, the successful outputs for
	/// RunFinished, or one entry for SingleRunFinished.
	/// </summary>
	public class RunEventArgs :EventArgs
	{
		private Hashtable runtimeDocuments;
		/// <summary>
		/// Name of the current rt document.
		/// </summary>
		/// <param name="">runtimeDocuments</param>
		public RunEventArgs (Hashtable runtimeDocuments): base()
		{
			this.runtimeDocuments = runtimeDocuments;
		}
		/// <summary>
		/// Name of the current rt document.
		/// </summary>
		/// <param name="">runtimeDocuments</param>
		/// <param name="">containsError</param>
		public RunEventArgs (Hashtable runtimeDocuments, bool containsError): base()
		{
			this.containsError = containsError;
			this.runtimeDocuments = runtimeDocuments;
		}
		/// <summary>
		/// Single-document form: the one document is stored under its id in a new table.
		/// </summary>
		public RunEventArgs (string name, XmlDocument runtimeDocument, bool containsError): base()
		{
			this.containsError = containsError;
			runtimeDocuments = new Hashtable();
			runtimeDocuments.Add(name, runtimeDocument);
		}
		public Hashtable RuntimeDocuments
		{
			get
			{
				return runtimeDocuments;
			}
		}
		private bool containsError = false;
		/// <summary>
		/// True if the rtDocument contains an error information.
		/// </summary>
		public bool ContainsError
		{
			get 
			{
				return containsError;
			}
		}
	}

	/// <summary>
	/// Cancel starts false; a SitemapClosing handler sets it to true to veto the close.
	/// </summary>
	public class SitemapCancelEventArgs: EventArgs
	{
		private bool cancel = false;
 
		public SitemapCancelEventArgs(): base()
		{
		}

		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
	}

	public class SitemapEventArgs: EventArgs
	{
		private ISitemap sitemap;

		public SitemapEventArgs(ISitemap sitemap): base()
		{
			this.sitemap = sitemap;
		}
		public ISitemap Sitemap
		{
			get
			{
				return sitemap;
			}
		}
	}
}
