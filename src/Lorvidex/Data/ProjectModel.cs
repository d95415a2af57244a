/*
 * Wraps one ProjectDescriptor as a bindable list entry for the project manager view. It exposes
 * the entry's name, description, job counts and document count, and raises change notifications
 * for the bound UI. Commands drive its life cycle: OpenCommand closes any active project and makes
 * this one current, and ClearCommand deletes it after confirmation. CreateProject fills an unused
 * (Deleted) slot with a generated name and builds the project on a worker thread before returning
 * to the dispatcher. Whether the entry is current is never stored locally; it is read from
 * ProjectManager.Model.CurrentProject by Id.
 */
namespace Lorvidex.Data
{
	#region Using-Directives
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;
	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.Runtime.Base;
	using DalmeVia.Common;
	using Microsoft.Practices.Composite.Presentation.Commands;
	using Microsoft.Practices.Unity;
	using Mouse = System.Windows.Input.Mouse;
    using System.CodeDom.Compiler;
	using Lorvidex.Services;
    #endregion Using-Directives

    public class ProjectModel : ViewModel, IEditableObject
    {
        #region Fields

	    private bool hasError;
	    private string errorMessage;
	    /// <summary>
	    /// The parent passed to the constructor, kept typed so the visibility properties can read
	    /// IsUserMode without casting Parent.
	    /// </summary>
	    private readonly ProjectManagerModel model;
	    private ITrace trace;
	    /// <summary>
	    /// Name captured by BeginEdit so CancelEdit, or an EndEdit with a clashing name, can
	    /// restore it.
	    /// </summary>
	    private string prevEditName;

        #endregion

        #region Properties
        public ProjectDescriptor Descriptor { get; private set; }

        public BaseApplicationStrategy Strategy { get; set; }

        public bool HasError
        {
            get { return hasError; }
            internal set
            {
                hasError = value;
                SendPropertyChanged("HasError");
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            internal set
            {
                errorMessage = value;
                SendPropertyChanged("ErrorMessage");
            }
        }

        public int DataInputJobsCount
        {
            get { return Descriptor.DataInputJobsCount; }
        }

        public int TotalJobsCount
        {
            get { return Descriptor.TotalJobsCount; }
        }

        public int ErrorJobsCount
        {
            // Sums regular and input error jobs; e.g. 2 and 3 give 5, which also makes
            // HasErrorJobsCount true.
            get { return Descriptor.ErrorJobsCount + Descriptor.InputErrorJobsCount; }
        }

        public bool HasErrorJobsCount
        {
            get { return ErrorJobsCount != 0; }
        }

        public ProjectManagerModel ProjectManager
        {
            get { return Parent as ProjectManagerModel; }
        }

        public string Description
        {
            get
            {
                // Puts the modification text on its own line: Modification "Edited" and
                // Description "Test" give "Edited\nTest", and an empty Modification gives just
                // "Test". The setter writes only Descriptor.Description, so the prefix is not
                // stored back.
                string description = Descriptor.Modification;
                if (description.Length > 0)
                {
                    description += "\n";
                }
                return description + Descriptor.Description;
            }
            set
            {
                Descriptor.Description = value;
                SendPropertyChanged("Description");
            }
        }

        public bool IsUsed
        {
            get { return Descriptor.IsUsed(); }
        }

        public bool IsProjectVisible
        {
            // The entry shows when its descriptor is in use or while IsWorking is true.
            get { return IsUsed || IsWorking; }
        }

        public string Id
        {
            get { return Descriptor.Id; }
        }

        public string DocCount
        {
            get
            {
                // Combines the AppType prefix, the workspace manager's worklist text and the
                // document count; a null Info returns an empty string, which also keeps AppType
                // from reading a null Info.
                if (Descriptor.Info != null)
                {
                    return AppType + ProjectManager.WorkspaceManager.WorklistText + Descriptor.Info.ApplicationDocCount.ToString();
                }
                return "";
            }
        }

        private string AppType
        {
            get
            {
                string appType = "";
                // BC, IES and vim map to fixed four-character prefixes; any other ApplicationType
                // yields an empty prefix.
                switch (Descriptor.Info.ApplicationType)
                {
                    case ApplicationType.BC:
                        appType = "BC: ";
                        break;
                    case ApplicationType.IES:
                        appType = "IES:";
                        break;
                    case ApplicationType.vim:
                        appType = "VIM:";
                        break;
                }
                return appType;
            }
        }

        public Visibility DescriptionVisibility
        {
            // DescriptionVisibility and AdHocValidationVisibility are complementary: in user mode
            // only the ad-hoc validation element shows, otherwise only the description.
            get { return !model.IsUserMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility AdHocValidationVisibility
        {
            get { return !model.IsUserMode ? Visibility.Collapsed : Visibility.Visible; }
        }

        public Visibility HasDocCount
        {
            get
            {
                // A negative document count counts as no count, so the element is hidden just as
                // when Info is missing.
                if (Descriptor.Info == null || Descriptor.Info.ApplicationDocCount < 0)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string Name
        {
            get { return Descriptor.Name; }
            set
            {
                Descriptor.Name = value;
                SendPropertyChanged("Name");
                // IsNameValid is raised too, since it compares this name against the other
                // projects.
                SendPropertyChanged("IsNameValid");
            }
        }

        public bool IsNameValid
        {
            // Passes this as the item to skip, so the entry never clashes with its own name.
            get { return !IsApplicationName(Name, this); }
        }

        public bool IsCurrent
        {
            get
            {
                // Compares the model's current project Id with this descriptor's Id, so activating
                // another project changes the result; OnProjectActivated re-raises the
                // notification for that case.
                if (ProjectManager.Model.CurrentProject == null)
                {
                    return false;
                }
                return ProjectManager.Model.CurrentProject.Id.Equals(Descriptor.Id);
            }
            set
            {
                if (IsCurrent == value)
                {
                    return;
                }

                // Only true triggers work; setting false changes no state here and only raises the
                // notifications below.
                if (value)
                {
                    try
                    {
                        // A ProjectLoadException is shown as is; any other failure closes the
                        // current project, logs the exception and each inner message, then
                        // reports.
                        ProjectManager.Model.SetCurrentProject(Descriptor);
                    }
                    catch (ProjectLoadException ex)
                    {
                        MessageBox.Show(ex.Message, "Open Application", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    catch (Exception ex)
                    {
                        ProjectManager.Model.CloseCurrentProject();
                        trace.WriteError(ex.Message, ex);
                        for (Exception inner = ex; inner.InnerException != null; inner = inner.InnerException)
                        {
                            trace.WriteError(inner.Message);
                        }

                        if (ex.InnerException != null)
                        {
                            // Takes the text between the first two apostrophes as the plugin name;
                            // e.g. "Could not load 'Foo'" splits into three parts and shows Foo.
                            // With no apostrophe the generic error is shown.
                            string[] parts = ex.InnerException.Message.Split('\'');
                            if (parts.Length >= 2)
                            {
                                MessageBox.Show("Cannot open application. Missing plugin: " + parts[1], "Open Application", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }

                        MessageBox.Show("Cannot open application. Unknown internal error.", "Open Application", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                SendPropertyChanged("IsCurrent");
                ProjectManager.SendPropertyChanged("CurrentProject");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProjectModel(IUnityContainer services, ProjectManagerModel parent, ProjectDescriptor pojectDescriptor) : base(services, parent)
        {

            trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);

            Descriptor = pojectDescriptor;
            model = parent;
            // Re-raises IsCurrent whenever a project is activated, since the value is derived from
            // the model's current project.
            ProjectManager.Model.ProjectActivated += OnProjectActivated;

			// Clear and Open share one gate, descriptor in use and not current; UpdateUI raises
			// CanExecuteChanged so these predicates are re-evaluated.
			ClearCommand = new DelegateCommand<object>(e => Clear(), e => CanClear());
			OpenCommand = new DelegateCommand<object>(e => Open(), e => CanOpen());
            BeginEditCommand = new DelegateCommand<object>(e => BeginEdit(), e => true);

            // An unused descriptor starts as Deleted, the only state CreateProject accepts.
            if (Descriptor.IsUsed())
            {
                State = ViewModelState.Ready;
            }
            else
            {
                State = ViewModelState.Deleted;
            }
        }
		#endregion
		#region Track editing

		public void BeginEdit()
		{
			prevEditName = this.Name;
			IsInEditMode = true;
		}
		public void CancelEdit()
		{
			this.Name = prevEditName;
			IsInEditMode = false;
		}
		public void EndEdit()
		{
			// A name clashing, ignoring case, with another used project is rejected by restoring
			// the name saved in BeginEdit.
			if (!IsNameValid)
			{
				CancelEdit();
				return;
			}
			IsInEditMode = false;
		}

		private bool isInEditMode;

		public bool IsInEditMode
		{
			get { return isInEditMode; }
			private set { isInEditMode = value; SendPropertyChanged("IsInEditMode"); }
		}

		#endregion

		internal void Open()
        {
            // CloseProjectInternal returning false cancels the open, so nothing is loaded or made
            // current.
            if (ProjectManager.HasActiveProject)
            {
                if (!ProjectManager.CloseProjectInternal())
                {
                    return;
                }
            }

            // An unloaded project is imported first; the third ImportFromSap argument is true only
            // for the Publisher role, and IsCurrent is set only if the import did not throw.
            if (Descriptor.ProjectNotLoaded)
            {

                try
                {
                    SapConfigurationHelper helper = new SapConfigurationHelper();

                    if (global::DalmeVia.Common.ProjectManager.Instance.Role == Role.Publisher)
                    {
                        helper.ImportFromSap(this.Descriptor.Configuration, this.Descriptor.Info, true);
                        IsCurrent = true;
                    }
                    else
                    {
                        helper.ImportFromSap(this.Descriptor.Configuration, this.Descriptor.Info, false);
                        IsCurrent = true;
                    }
                }
                catch (Exception ex)
                {
                    // Joins the whole inner-exception chain, one message per line, into the
                    // message box text.
                    String strErrMessage = ex.Message;
                    while (ex.InnerException != null)
                    {
                        ex =ex.InnerException;
                        strErrMessage = strErrMessage + "\n" + ex.Message;
                    }
                    MessageBox.Show(strErrMessage, "Open Application", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (IsCurrent) { IsCurrent = false; }
                }
            }
            else
            {
                IsCurrent = true;
            }
        }

        private bool CanOpen()
        {
            return Descriptor.IsUsed() && !IsCurrent;
        }

        /// <summary>
        /// Flow: confirm when interactive, mark a loaded project as deleting, delete and save, then
        /// mark this entry Deleted so CreateProject can reuse it.
        /// </summary>
        private void Clear()
        {
            if (!CanClear())
            {
                return;
            }

            IMessageBoxService dialogService = Services.Resolve<IMessageBoxService>();

            if (dialogService.IsInteractive)
            {
                string caption = string.Format(Lorvidex.Properties.Resources.DeleteApplication, Name);
                string message = Lorvidex.Properties.Resources.ReallyDeleteThisApplication;
                MessageBoxResult result = dialogService.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // For a loaded project, marks it as deleting and clears the invoice strategy's
                // keep flags for training and download data; exceptions in this step are swallowed
                // so deletion still goes ahead.
                if (!this.Descriptor.ProjectNotLoaded)
                {
                    Descriptor.Deleting = true;

                    InvoiceApplicationStrategy suTeStr = Descriptor.Project.ApplicationStrategy as InvoiceApplicationStrategy;
                    if (suTeStr != null)
                    {
                        suTeStr.KeepTrainingData = false;
                        suTeStr.KeepDownloadData = false;
                    }

                }
            }
            catch (Exception) { }

            try
            {
                ProjectManager.Model.Delete(Descriptor);
                ProjectManager.Model.Save();
            }
            catch (Exception ex)
            {
                // On failure the entry keeps its state and the error surfaces through ErrorMessage
                // and HasError; the cursor is reset here because the method returns early.
                ErrorMessage = string.Format(Lorvidex.Properties.Resources.DeletingOfTheApplicationFailed0, ex.Message);
                HasError = true;
                Mouse.OverrideCursor = null;
                return;
            }

            State = ViewModelState.Deleted;

            IsCurrent = false;

			UpdateUI();
			Mouse.OverrideCursor = null;
        }

        private bool CanClear()
        {
            return Descriptor.IsUsed() && !IsCurrent;
        }

		private void OnProjectActivated(object sender, ProjectEventArgs e)
		{
			SendPropertyChanged("IsCurrent");
		}
		#region State handling
		/// <summary>
		/// Turns an unused slot into a new project: names it, makes it current, marks it Working
		/// and hands construction to a worker thread.
		/// </summary>
		internal void CreateProject()
        {
            if (State != ViewModelState.Deleted)
            {
                // avoid doubletap
                return;
            }
            Name = GetNewApplicationName();
            // The entry is made current before it is marked Working. PrepareNewProject then
            // reads Model.CurrentProject.
            IsCurrent = true;
            State = ViewModelState.Working;
            Description = string.Empty;

            UpdateUI();
            ConstructionStrategy.QueueUserWorkItem(PrepareNewProject);
        }

        /// <summary>
        /// Runs on a worker thread. It marks the current project in use and saves before
        /// CreateProject, so that flag is persisted even if creation fails; any exception moves the
        /// entry to WorkingError.
        /// </summary>
        protected void PrepareNewProject(object state)
        {
            try
            {
                ProjectManager.Model.CurrentProject.IsInUse = true;
                ProjectManager.Model.Save();

                ProjectManager.Model.CreateProject(Descriptor,Strategy);
               
            }
            catch
            {
                State = ViewModelState.WorkingError;
            }
            // Runs back on the dispatcher at ContextIdle; only a still Working entry becomes Ready
            // and enters rename mode through BeginEdit, so a failed creation stays WorkingError.
            ConstructionStrategy.BeginInvoke(Dispatcher, DispatcherPriority.ContextIdle,
                                             new ThreadStart(() =>
                                                                 {
                                                                     if (State == ViewModelState.Working)
                                                                     {
                                                                         State = ViewModelState.Ready;
                                                                         BeginEdit();
                                                                     }
                                                                     UpdateUI();
                                                                 }));
        }

        internal void UpdateUI()
        {
            UpdateUI(false);
        }

        /// <summary>
        /// Passing true also refreshes the whole manager; both overloads re-evaluate the Clear and
        /// Open commands.
        /// </summary>
        internal void UpdateUI(bool complete)
        {
            SendPropertyChanged("IsUsed");
            SendPropertyChanged("IsCurrent");
            SendPropertyChanged("IsProjectVisible");
            SendPropertyChanged("Name");
            SendPropertyChanged("Description");
            SendPropertyChanged("DocCount");
            SendPropertyChanged("AppType");
			
            if (complete)
            {
                ProjectManager.UpdateUI();
            }

            ClearCommand.RaiseCanExecuteChanged();
            OpenCommand.RaiseCanExecuteChanged();
        }

        private void OnPollingTimerTick(object sender, EventArgs e)
        {
            // The job counts read straight from the descriptor and have no setters, so a refresh
            // like this is how bindings pick up new values.
            SendPropertyChanged("DataInputJobsCount");
            SendPropertyChanged("TotalJobsCount");
            SendPropertyChanged("ErrorJobsCount");
            SendPropertyChanged("HasErrorJobsCount");
        }
		#endregion
		#region Commands

		public DelegateCommand<object> ClearCommand { get; private set; }

		public DelegateCommand<object> OpenCommand { get; private set; }

		public DelegateCommand<object> BeginEditCommand { get; private set; }
		#endregion
		#region Name related

		#region Name change detection

		/// <summary>
		/// Tries Application-1, Application-2 and so on, returning the first name no used project
		/// has; e.g. with Application-1 and Application-2 taken it returns Application-3.
		/// </summary>
		private string GetNewApplicationName()
		{
			int i = 1;
			while (true)
			{
				string name = "Application-" + i;

				if (!IsApplicationName(name, null))
				{
					return name;
				}
				i++;
			}
		}

		private bool IsApplicationName(string name, Data.ProjectModel dropItem)
		{
			// Only used projects count and dropItem is skipped; a null or empty name never
			// matches, and case is ignored, so Foo and FOO clash.
			foreach (Data.ProjectModel project in ProjectManager.Projects)
			{
				if (project.IsUsed)
					if ((dropItem == null) || (!dropItem.Equals(project)))
					{
						string s = project.Name;
						if (!String.IsNullOrEmpty(name) && (name.Equals(s, StringComparison.InvariantCultureIgnoreCase)))
							return true;
					}
			}

			return false;
		}
        #endregion
		#endregion

    }
}
