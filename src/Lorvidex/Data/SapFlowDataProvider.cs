/*
 * Feeds the review flow with activities obtained from a connector object, SapConnectorValidation.
 * Pulling is on demand: HasMoreData asks the connector for enough activities to reach
 * PrefetchCount while the provider is Running. The connector then delivers them through its
 * Activities event into a local queue. GetNextData exposes the head of the queue and moves to
 * Stopping; PoolDone deletes that activity's document directory, dequeues it and stops once the
 * queue is empty. The connector is created lazily and is told the application type and reset when
 * a project is activated.
 */
using Lorvidex.Services;
using DrabeTix.Runtime.Link;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Lorvidex.Data
{
    public class SapFlowDataProvider : FlowDataProvider, INotifyPropertyChanged
    {
        /// <summary>
        /// Queue of activities delivered by the connector; index 0 is the one under review.
        /// </summary>
        private readonly List<IActivity> activities;
        private readonly IUnityContainer services;
        private SapConnectorValidation sapConnectorValidation;

        public int PrefetchCount { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public SapFlowDataProvider(IUnityContainer services)
        {
            this.services = services;
            roleService = services.Resolve<IRoleService>();

            supportsSave = true;
            supportsCancel = true;
            supportsReject = false;
            supportsReload = false;
            hasBacklog = false;
            askOnClose = Properties.Resources.SubmitTheCurrentDocument;

            this.activities = new List<IActivity>();
            PrefetchCount = 1;

            ProjectManager.Instance.ProjectActivated += Instance_ProjectActivated;
            // Reading SapConnectorValidation here creates the connector, whose setup reads the
            // current project, so this is only done when a project is loaded.
            if (ProjectManager.Instance.CurrentProject != null)
            {
                this.SapConnectorValidation.SetApplicationType(!ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
            }
        }

        ~SapFlowDataProvider()
        {
            ProjectManager.Instance.ProjectActivated -= Instance_ProjectActivated;
            if (sapConnectorValidation != null)
            {
                sapConnectorValidation.Activities -= sapAdapter_Activities;
            }
        }

        /// <summary>
        /// Acts only if the connector already exists. A non-null sender updates the application
        /// type from the activated project, and any role other than None resets the connector.
        /// </summary>
        private void Instance_ProjectActivated(object sender, ProjectEventArgs e)
        {
            if (sapConnectorValidation != null)
            {
                if (sender != null)
                {
                    sapConnectorValidation.SetApplicationType(!e.ProjectDescriptor.Project.ApplicationStrategy.ICCApplication);
                }

                if (ProjectManager.Instance.Role != Role.None)
                {
                    sapConnectorValidation.Reset();
                }
            }
        }

        /// <summary>
        /// Lazily builds the connector from the container's ApplicationConfiguration on first read.
        /// Both creation and assignment run InitSapConnector, which subscribes to Activities and
        /// needs a current project.
        /// </summary>
        public SapConnectorValidation SapConnectorValidation
        {
            get
            {
                if (sapConnectorValidation == null)
                {
                    Trace.WriteFine("Create the SAP connector");
                    ApplicationConfiguration sapCfg = services.Resolve<ApplicationConfiguration>();
                    sapConnectorValidation = new SapConnectorValidation(sapCfg);
                    InitSapConnector();
                }

                return sapConnectorValidation;
            }

            set
            {
                sapConnectorValidation = value;
                InitSapConnector();
            }
        }

        /// <summary>
        /// Passes the names of the project's archive document types to the connector; a null list
        /// gives an empty array.
        /// </summary>
        private void InitSapConnector()
        {
            sapConnectorValidation.Activities += sapAdapter_Activities;
            List<ArchiveDocumentType> certTypes = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ArchiveDocumentTypes;
            List<string> docTypes = new List<string>();
            if (certTypes != null)
            {
                foreach (ArchiveDocumentType certType in certTypes)
                {
                    docTypes.Add(certType.Name);
                }
            }

            Trace.WriteFine("Document types count: " + docTypes.Count);
            sapConnectorValidation.DocTypes = docTypes.ToArray();
        }

        /// <summary>
        /// Receives either an error or a batch of activities. For an error, the user chooses
        /// whether polling continues: Yes leaves the state unchanged and No stops the provider.
        /// Delivered activities are appended to the queue and the bound document properties are
        /// refreshed.
        /// </summary>
        private void sapAdapter_Activities(object source, ActivitiesEventArgs e)
        {
            if (e.Error)
            {
                if (System.Windows.MessageBox.Show(e.Message + "\n\n" + Properties.Resources.ContinuePolling,
                                                                            Properties.Resources.Error,
                                                                            System.Windows.MessageBoxButton.YesNo,
                                                                            System.Windows.MessageBoxImage.Error) == System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }

                Trace.WriteFine("Immediately stop provider");
                State = FlowDataProviderState.Stopped;
            }
            else
            {
                Trace.WriteFine("Activities from SAP connector, count: " + e.Activities.Count);
                activities.AddRange((IEnumerable<IActivity>)e.Activities);
                UpdateDocumentInfo();
            }
        }

        /// <summary>
        /// Has a side effect: while Running, it asks the connector for the shortfall up to
        /// PrefetchCount, e.g. with PrefetchCount 1 and an empty queue it asks for 1. It reports
        /// the queue as it stands after that call, because new items arrive through
        /// sapAdapter_Activities.
        /// </summary>
        public override bool HasMoreData
        {
            get
            {
                if (State == FlowDataProviderState.Running && activities.Count < PrefetchCount)
                {
                    this.SapConnectorValidation.GetActivities(PrefetchCount - activities.Count);
                }

                return activities.Count > 0;
            }
        }

        public override IDataContext GetNextData()
        {
            if (!HasMoreData) return null;

            Trace.WriteFine("Get next data");
            // Stopping means later HasMoreData reads no longer request activities while this
            // document is open.
            this.State = FlowDataProviderState.Stopping;
            Trace.WriteFine("Set state to 'Stopping'");

            return new SapFlowDataContext(this, (IValidationActivity)activities[0]);
        }

        /// <summary>
        /// Raises PrefetchCount to 2 for one HasMoreData call so that a second activity is asked
        /// for beside the current head. It then sets the state field to Running, cancels the
        /// skipped context and returns a context for the activity now at the head, if there is one.
        /// </summary>
        public override IDataContext SkipNextData(IDataContext idc)
        {
            int prefetchCount = this.PrefetchCount;
            this.PrefetchCount = 2;

            if (!this.HasMoreData) return null;

            this.PrefetchCount = prefetchCount;

            state = FlowDataProviderState.Running;
            idc.Cancel();

            if (activities.Count == 0) return null;

            return new SapFlowDataContext(this, (IValidationActivity)activities[0]);
        }

        public override void CancelProcessing()
        {
            Trace.WriteFine("Cancel processing");
            State = FlowDataProviderState.Stopped;
        }

        /// <summary>
        /// Does nothing on an empty queue. Otherwise it deletes the head activity's document
        /// directory through the connector, dequeues it, and stops the provider when it was
        /// Stopping and nothing is left.
        /// </summary>
        public void PoolDone()
        {
            Trace.WriteFine("Pool done");
            IActivity activity = activities.Count == 0 ? null : activities[0];
            if (activity == null)
            {
                return;
            }

            Trace.WriteFine("Delete document directory " + activity.DocumentId);
            this.SapConnectorValidation.DeleteDocumentDirectory(activity.DocumentId);

            Trace.WriteFine("Remove first descriptor");
            activities.RemoveAt(0);
            UpdateDocumentInfo();
            if (this.State == FlowDataProviderState.Stopping && activities.Count == 0)
            {
                Trace.WriteFine("Set state to 'Stopped'");
                State = FlowDataProviderState.Stopped;
            }
        }

        private void UpdateDocumentInfo()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Backlog"));
                PropertyChanged(this, new PropertyChangedEventArgs("HasDocID"));
                PropertyChanged(this, new PropertyChangedEventArgs("DocID"));
            }
        }

        /// <summary>
        /// Logs in through the connector; only a successful login sets Running, which enables
        /// fetching in HasMoreData.
        /// </summary>
        public bool Start()
        {
            Trace.WriteFine("Start provider");
            if (this.SapConnectorValidation.Login())
            {
                State = FlowDataProviderState.Running;
                Trace.WriteFine("Login successful");
                return true;
            }

            return false;
        }

        public override string PollingText => Properties.Resources.WaitingForData;

        public int Backlog
        {
            get
            {
                // The head activity is the current document and is not counted, so 4 queued
                // activities give a backlog of 3.
                return activities.Count == 0 ? 0 : activities.Count - 1;
            }
        }

        public override string DocID
        {
            get
            {
                // With an empty queue DocID is an empty string; otherwise it is the head
                // activity's DocumentId passed through RemoveLeadingZeros.
                if (!HasDocID)
                {
                    return "";
                }

                IActivity activity = activities[0];
                return RemoveLeadingZeros(activity.DocumentId);
            }
        }

        public override bool HasDocID => activities.Count == 0 ? false : true; 
    }
}
