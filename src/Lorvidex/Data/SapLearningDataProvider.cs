/*
 * Feeds documents from the connector to the flow one at a time, through a queue of activities.
 * Start logs in and sets Running. HasMoreData then asks the connector for more items whenever the
 * queue is shorter than PrefetchCount, and new items arrive through the connector's Activities
 * event. GetNextData wraps the head of the queue and sets Stopping. PoolDone deletes the head's
 * document directory and dequeues it, and once the queue is empty it sets Stopped. The connector
 * is created on first use and is given the active project's document type names. Activating
 * another project clears the queue and reconfigures the connector.
 */
using Lorvidex.Services;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace Lorvidex.Data {
    public class SapLearningDataProvider : FlowDataProvider, INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        #region private fields
        /// <summary>
        /// This is the queue; index 0 is the document currently being worked on. Items stay queued
        /// until PoolDone removes them.
        /// </summary>
        readonly List<IActivity> activities;
        readonly IUnityContainer services;
        SapConnectorValidation sapConnectorValidation;
        #endregion

        /// <summary>
        /// This is the queue length that HasMoreData tries to reach. Example: with 1 and an empty
        /// queue, it asks the connector for 1 item.
        /// </summary>
        public int PrefetchCount { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SapLearningDataProvider"/> class.
        /// </summary>
        public SapLearningDataProvider() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SapLearningDataProvider"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public SapLearningDataProvider(IUnityContainer services) {
            this.services = services;
            this.roleService = services.Resolve<IRoleService>();

            // Save and cancel are offered; reject, reload and the backlog display are switched
            // off.
            this.supportsSave = true;
            this.supportsCancel = true;
            this.supportsReject = false;
            this.supportsReload = false;
            this.hasBacklog = false;

            askOnClose = Properties.Resources.SubmitTheCurrentDocument;

            activities = new List<IActivity>();

            PrefetchCount = 1;

            // Switching projects clears the queue and resets the connector so that items from
            // the old project are not carried over.
            ProjectManager.Instance.ProjectActivated += new ProjectManager.ProjectHandler(Instance_ProjectActivated);
        }


        ~SapLearningDataProvider() {
            // A new delegate instance still removes the handler, because delegate equality
            // compares the target and the method.
            ProjectManager.Instance.ProjectActivated -= new ProjectManager.ProjectHandler(Instance_ProjectActivated);
            if (sapConnectorValidation != null) {
                sapConnectorValidation.Activities -= new SapConnectorValidation.ActivitiesEventHandler(sapAdapter_Activities);
            }
        }

        public void UpdateDocumentInfo() {
            // Raises three notifications, or none if nothing is subscribed. Call it after each
            // change to activities, since Backlog, HasDocID and DocID all derive from the queue.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs("Backlog"));
                PropertyChanged(this, new PropertyChangedEventArgs("HasDocID"));
                PropertyChanged(this, new PropertyChangedEventArgs("DocID"));
            }
        }

        void Instance_ProjectActivated(object sender, ProjectEventArgs e) {
            // Unsubscribing before InitSapConnector keeps the handler from being attached twice
            // and rereads the document types from the newly active project. If no connector exists
            // yet, it is configured later when first created.
            sapConnectorValidation?.Reset();
            activities.Clear();
            UpdateDocumentInfo();
            if (sapConnectorValidation != null) {
                sapConnectorValidation.Activities -= new SapConnectorValidation.ActivitiesEventHandler(sapAdapter_Activities);
                InitSapConnector();
            }
        }

        public SapConnectorValidation SapConnectorValidation {
            get {
                // Created lazily, on first access, using the ApplicationConfiguration resolved
                // from services.
                if (sapConnectorValidation == null) {
                    Trace.WriteFine("Create the SAP connector");

                    var appCfg = this.services.Resolve<ApplicationConfiguration>();
                    sapConnectorValidation = new SapConnectorValidation(appCfg);
                    InitSapConnector();
                }
                return sapConnectorValidation;
            }
            set {
                sapConnectorValidation = value;
                InitSapConnector();
            }
        }

        void InitSapConnector() {
            // This requires a current project. Example: with two archive document types, DocTypes
            // becomes an array of their two names.
            sapConnectorValidation.Activities += new SapConnectorValidation.ActivitiesEventHandler(sapAdapter_Activities);

            var list = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ArchiveDocumentTypes;
            var docTypes = new List<String>();
            foreach (var docType in list)
                docTypes.Add(docType.Name);
            Trace.WriteFine("Document types count: " + docTypes.Count);
            sapConnectorValidation.DocTypes = docTypes.ToArray();
        }

        void sapAdapter_Activities(object source, ActivitiesEventArgs e) {

            if (e.Error) {
                // Yes keeps polling. Any other answer stops the provider. Either way the queue is
                // left untouched.
                if (MessageBox.Show(e.Message + "\n\n" + Properties.Resources.ContinuePolling, Properties.Resources.Error,
                    MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes) {
                    Trace.WriteFine("Immediately stop provider");
                    State = FlowDataProviderState.Stopped;
                }
                return;
            }

            Trace.WriteFine("Activities from SAP connector, count: " + e.Activities.Count);

            // The items in e.Activities must be IActivity instances. New items are appended behind
            // the ones already queued.
            activities.AddRange((IEnumerable<IActivity>)e.Activities);

            UpdateDocumentInfo();
        }

        public void PoolDone() {
            Trace.WriteFine("Pool done");

            IActivity activity = null;

            // This is a no-op on an empty queue.
            if (activities.Count > 0) {
                activity = activities[0];
            }

            if (activity == null)
                return;

            Trace.WriteFine($"Delete document directory {activity.DocumentId}");

            SapConnectorValidation.DeleteDocumentDirectory(activity.DocumentId);

            Trace.WriteFine("Remove first descriptor");
            activities.RemoveAt(0);
            UpdateDocumentInfo();
            // Stopped is reached only once the queue is empty; if items remain, the state stays
            // Stopping.
            if (State == FlowDataProviderState.Stopping && activities.Count == 0) {
                Trace.WriteFine("Set state to 'Stopped'");
                State = FlowDataProviderState.Stopped;
            }
        }

        public bool Start() {
            Trace.WriteFine("Start provider");
            // If login fails, the method returns false and State is unchanged.
            if (!SapConnectorValidation.Login()) {
                return false;
            }

            State = FlowDataProviderState.Running;
            Trace.WriteFine("Login successful");

            return true;
        }

        public override string PollingText {
            get { return Properties.Resources.WaitingForData; }
        }

        public int Backlog {
            // The head is excluded from the count. Example: 3 queued gives 2, and 0 queued gives
            // 0.
            get { return activities.Count == 0 ? 0 : activities.Count - 1; }
        }

        public override string DocID {
            get {
                if (!HasDocID) {
                    return "";
                }
                IActivity activity = activities[0];
                return RemoveLeadingZeros(activity.DocumentId);
            }
        }

        public override bool HasDocID {
            get { return activities.Count == 0 ? false : true; }
        }

        public override bool HasMoreData {
            get {
                // Reading this property has a side effect. The count is read right after the
                // request, so it returns true only if items are already queued or arrived before
                // it returned.
                if (State == FlowDataProviderState.Running && activities.Count < PrefetchCount) {
                    SapConnectorValidation.GetLActivities(PrefetchCount - activities.Count);
                }
                return (activities.Count > 0);
            }
        }

        public override IDataContext GetNextData() {
            if (!HasMoreData) {
                return null;
            }

            Trace.WriteFine("Get next data");
            // Stopping stops HasMoreData from requesting more while the head is processed;
            // PoolDone later moves the state to Stopped. The head must be an IValidationActivity,
            // or the cast throws.
            State = FlowDataProviderState.Stopping;
            Trace.WriteFine("Set state to 'Stopping'");
            return new SapLearningDataContext(this, (IValidationActivity)activities[0]);
        }

        public override void CancelProcessing() {
            Trace.WriteFine("Cancel processing");
            // Stops at once without clearing the queue.
            State = FlowDataProviderState.Stopped;
        }

        public override IDataContext SkipNextData(IDataContext idc) {
            (idc as SapLearningDataContext).SkipNextData(this);
            return idc;
        }
    }
}
