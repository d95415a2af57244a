/*
 * Coordinates the ACT design tools across sitemaps by keeping one ActSitemapManager per sitemap
 * name, created on first use and dropped when the sitemap closes. Most public operations take a
 * sitemap name and forward to that sitemap's manager. The manager also holds state that all
 * sitemaps share: the workbench, the wait and progress dialogs, the list of known server
 * connections and the training mode. Editor-closed events from the workbench are routed to the
 * matching sitemap manager. When the last sitemap closes, the temporary training folder is deleted
 * from disk.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Act.Engine;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml.Schema;
using DataSchema = DrabeTix.Data.Xml.Schema.DataSchema;
using DrabeTix.Act.Design;
using System.Xml;
using DrabeTix.Act.Core;
using System.Windows.Forms;

namespace DrabeTix.Act.Design
{
	public class ActManager
	{
		private static readonly ITrace trace=TraceManager.GetTracer(typeof(ActManager));

		/// <summary>
		/// Set through the Workbench property, which also moves the EditorClosed subscription from
		/// the previous workbench to the new one.
		/// </summary>
		private IWorkbench workbench;
		/// <summary>
		/// Either the folder supplied by startTraining or a fixed folder under the user's temp
		/// path; RemoveTempTrainFolder deletes it recursively.
		/// </summary>
		private string tempTrainingFolder;
		private IStartTraining startTraining;
		private bool runningInTrainClient;
		private bool hideOptimize;
		/// <summary>
		/// Connections remembered between repository selections; ActModuleManager.SelectRepository
		/// seeds its dialog from here and writes the dialog's list back.
		/// </summary>
		private ReadOnlyCollection<ServerConnection> computers;
		private bool trainingMode;
	    private IWaitDialog waitDialog=new WaitDialog();
	    private IProgressDialog progressDialog=new ProgressDialog();
	    /// <summary>
	    /// When true, editor names get a suffix with the module name (see
	    /// ActModuleManager.GetEditorNameExtension); when false the suffix is empty.
	    /// </summary>
	    public bool ShowModuleNameInEditor{get{return showModuleNameInEditor; } set { showModuleNameInEditor=value; } }
		private bool showModuleNameInEditor= true;
	    /// <summary>
	    /// Keyed by sitemap name; entries are created lazily by GetActSitemapManager and removed
	    /// only by SitemapClose.
	    /// </summary>
	    private Dictionary<string, ActSitemapManager> actSitemapManagers = new Dictionary<string, ActSitemapManager>();

		public ActManager(IStartTraining startTraining)
		{
			this.startTraining=startTraining;
			// A null startTraining or an empty TempTrainingFolder falls back to the shared folder
			// under the temp path.
			if(startTraining!=null && startTraining.TempTrainingFolder.Length > 0)
			{
				tempTrainingFolder = startTraining.TempTrainingFolder;
			}
			else
			{
                tempTrainingFolder = Path.Combine(Path.GetTempPath(), "DrabeTix Professional ACT Training");
            }
		}

		public bool HideOptimize { get { return hideOptimize; } set { hideOptimize=value; } }

	    public IWorkbench Workbench
		{
			get { return workbench; }
			set
			{
				// The handler is detached from the old workbench first, so a replaced workbench no
				// longer forwards EditorClosed here.
				if(workbench!=null)
					workbench.EditorClosed -= new EventHandler<EditorEventArgs>(workbench_EditorClosed);
				workbench=value;
                workbench.EditorClosed += new EventHandler<EditorEventArgs>(workbench_EditorClosed);
			}
		}

	    private void workbench_EditorClosed(object sender, EditorEventArgs e)
	    {
	        // Events for sitemaps that never got a manager are ignored instead of creating one.
	        if (actSitemapManagers != null && actSitemapManagers.ContainsKey(e.SitemapName))
	            actSitemapManagers[e.SitemapName].EditorClosed(e);
	    }

		public string TempTrainingFolder { get { return tempTrainingFolder; } }
		public IStartTraining IStartTraining { get { return startTraining; } set { startTraining = value; } }
	    public IWaitDialog WaitDialog { get { return waitDialog; } }
	    public IProgressDialog ProgressDialog { get { return progressDialog; } }
		public bool RunningInTrainClient{get{ return runningInTrainClient; } set{ runningInTrainClient=value; }}

		public event EventHandler ComputersChanged;

	    protected virtual void OnComputersChanged()
		{
			if(ComputersChanged!=null)
				ComputersChanged(this,EventArgs.Empty);
		}

		/// <summary>
		/// ComputersChanged is raised only when the new list differs from the old one by
		/// ComputersConnectionCollectionEqual; since a null on either side counts as different,
		/// assigning null always raises it.
		/// </summary>
		public ReadOnlyCollection<ServerConnection> Computers { get { return computers; } set { bool eventChanged=!ComputersConnectionCollectionEqual(value,computers); computers=value; if(eventChanged) { OnComputersChanged(); } } }
	    /// <summary>
	    /// Compares the two lists position by position with the != operator, so the same
	    /// connections in a different order count as different.
	    /// </summary>
	    static private bool ComputersConnectionCollectionEqual(ReadOnlyCollection<ServerConnection> computerConnections0,ReadOnlyCollection<ServerConnection> computerConnections1)
		{
			if(computerConnections0==null || computerConnections1==null) return false;
		  	if(computerConnections0.Count!=computerConnections1.Count) return false;
		  	for(int i=0;i<computerConnections0.Count;i++)
		  	{
		  		if(computerConnections0[i]!=computerConnections1[i]) return false;
		  	}
			return true;
		}

        public void RemoveActEditors(string sitemapName)
		{
            if(actSitemapManagers.ContainsKey(sitemapName))
                this.actSitemapManagers[sitemapName].RemoveActEditors();
		}
        public void RemoveActModuleEditors(string sitemapName, string moduleName)
        {
            if (actSitemapManagers.ContainsKey(sitemapName))
                this.actSitemapManagers[sitemapName].RemoveActModuleEditors(moduleName);
        }
        /// <summary>
        /// Called by SitemapClose once no sitemap manager is left. Failures are traced rather than
        /// thrown, and the wait dialog is hidden in every case by the finally block.
        /// </summary>
        internal void RemoveTempTrainFolder()
	    {
	        if (!Directory.Exists(tempTrainingFolder))
	            return;
	        try
	        {
	            trace.WriteFine("Removing directory "+tempTrainingFolder);
	            waitDialog.SetLabel("Removing temporary data from cache...");
	            waitDialog.Show();
                waitDialog.Refresh();
	            // Files in each "splitted" subfolder are reset to Normal attributes first, because
	            // Directory.Delete cannot remove read-only files and the recursive delete would
	            // fail.
	            foreach (string directory in Directory.GetDirectories(tempTrainingFolder))
	            {
	                string path = Path.Combine(directory, "splitted");
	                if (Directory.Exists(path))
	                {
	                    foreach (string file in Directory.GetFiles(path))
	                    {
                            File.SetAttributes(file, FileAttributes.Normal);

	                    }
                        
	                }
	            }
	            Directory.Delete(tempTrainingFolder, true);
	            trace.WriteFine("Directory " + tempTrainingFolder + " successfully removed.");
	        }
	        catch
	            (Exception ex)
	        {
	            trace.WriteError("Couldn't remove directory " + tempTrainingFolder + " completely.", ex);
	        }
	        finally
	        {
	            waitDialog.Hide();
	        }


	    }

        /// <summary>
        /// Any per-sitemap operation below that goes through this method creates the sitemap's
        /// manager if it does not exist yet.
        /// </summary>
        private ActSitemapManager GetActSitemapManager(string sitemapName)
        {
            if (!this.actSitemapManagers.ContainsKey(sitemapName))
                this.actSitemapManagers.Add(sitemapName, new ActSitemapManager(this, sitemapName));
            return actSitemapManagers[sitemapName];
        }

        public void SitemapClose(string sitemapName)
        {
            if (this.actSitemapManagers.ContainsKey(sitemapName))
            {
                this.actSitemapManagers[sitemapName].SitemapClose();
                this.actSitemapManagers.Remove(sitemapName);
            }
            // This also runs when sitemapName was never registered, so closing an unknown sitemap
            // while none are open still removes the temp folder.
            if (this.actSitemapManagers.Count == 0)
            {
                RemoveTempTrainFolder();
            }
        }
        public ActEngine InitModuleManager(string sitemapName,ParameterSerializer parameterSerializer)
        {
            return GetActSitemapManager(sitemapName).InitModuleManager(parameterSerializer);
        }

        public void StartTraining(string sitemapName, ParameterSerializer parameterSerializer)
        {
            GetActSitemapManager(sitemapName).StartTraining(parameterSerializer);
        }

	    public void AnalyzeCandidates(string sitemapName, ParameterSerializer parameterSerializer)
	    {
            GetActSitemapManager(sitemapName).AnalyzeCandidates(parameterSerializer);
        }
        public void ViewClasses(string sitemapName, ParameterSerializer parameterSerializer)
	    {
            GetActSitemapManager(sitemapName).ViewClasses(parameterSerializer);
        }
        public void Analyze(string sitemapName, ParameterSerializer parameterSerializer)
	    {
            GetActSitemapManager(sitemapName).Analyze(parameterSerializer);
        }
        public void SelectRepository(string sitemapName, ParameterSerializer parameterSerializer)
	    {
            GetActSitemapManager(sitemapName).SelectRepository(parameterSerializer);
        }
        public void ShowSamples(string sitemapName, ParameterSerializer parameterSerializer)
	    {
            GetActSitemapManager(sitemapName).ShowSamples(parameterSerializer);
	    }
        public void ExportToDirectories(string sitemapName, ParameterSerializer parameterSerializer,string savePath)
        {
            GetActSitemapManager(sitemapName).ExportToDirectories(parameterSerializer, savePath);
        }
        public void UpdateModule(string sitemapName, string name, XmlNode ndParameter,string basePath)
        {
            GetActSitemapManager(sitemapName).UpdateModule(name, ndParameter, basePath);
        }


        public bool TrainingMode
        {
            get { return trainingMode; }
            set
            {
                // Returns early when the value is unchanged, so sitemap managers are told only
                // about real changes.
                if(trainingMode==value)
                    return;
                // The field is assigned before the loop because ActModuleManager.SetTrainingMode
                // reads the new value back from this property.
                trainingMode = value;
                foreach(ActSitemapManager actSitemapManager in this.actSitemapManagers.Values )
                    actSitemapManager.SetTrainingMode();
            }
        }

        public void SetDataSchema(string sitemapName, DataSchema dataSchema)
        {
            GetActSitemapManager(sitemapName).SetDataSchema(dataSchema);
        }
    }
}
