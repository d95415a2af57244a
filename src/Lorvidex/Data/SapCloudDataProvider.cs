namespace Lorvidex.Data
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;

	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.Runtime.Link;

	using Lorvidex.Services;
	using Microsoft.Practices.Unity;
	using DalmeVia.Common;
	using DrabeTix.Runtime.Link.Connectors.SAP;
	using DrabeTix.Data.Xml;

	/// <summary>
	/// Contains the cloud data provider for the SAP adapter.
	/// </summary>
	public class SapCloudDataProvider : FlowDataProvider, INotifyPropertyChanged
	{
		/// <summary>
		/// Queue of prefetched work items. The head is the current document and stays in the list
		/// until PoolDone removes it.
		/// </summary>
		private readonly List<IActivity> activities;
		private readonly IUnityContainer services;
		private SapConnectorValidation sapConnectorValidation;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the count of documents to prefetch from the SAP system.
		/// </summary>
		public int PrefetchCount { get; set; }

		public SapCloudDataProvider(IUnityContainer services)
		{
			this.services = services;

			roleService = services.Resolve<IRoleService>();
			supportsSave = true;
			supportsCancel = true;
			supportsReject = false;
			supportsReload = false;
			hasBacklog = false;
			askOnClose = Properties.Resources.SubmitTheCurrentDocument;

			// Create an activity list to prefetch documents
			activities = new List<IActivity>();

			// Set your desired count of documents to prefetch here
			PrefetchCount = 1;

			ProjectManager.Instance.ProjectActivated += Instance_ProjectActivated;
			// Guarded because InitSapConnector reads CurrentProject without a null check.
			if (ProjectManager.Instance.CurrentProject != null)
			{
				this.SapConnectorValidation.SetApplicationType(!ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
			}

		}

		~SapCloudDataProvider()
		{
			ProjectManager.Instance.ProjectActivated -= Instance_ProjectActivated;
			if (sapConnectorValidation != null)
			{
				sapConnectorValidation.Activities -= sapAdapter_Activities;
			}
		}

		private void Instance_ProjectActivated(object sender, ProjectEventArgs e)
		{
			// Project changes that happen before the connector exists are ignored here.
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
		/// Contains a reference to the <see cref="SapConnectorValidation"/>
		/// object that wraps the SAP client and logs in this client
		/// to the SAP system, if necessary.
		/// <para>
		/// In a derived class that must use a different SAP adapter than the client
		/// adapter can be created and returned here.
		/// </para>
		/// </summary>
		public SapConnectorValidation SapConnectorValidation
		{
			get
			{
				// Lazy creation also subscribes to Activities and sets DocTypes, which requires a
				// current project.
				if (sapConnectorValidation == null)
				{
					Trace.WriteFine("Create the SAP connector");
					ApplicationConfiguration cfg = (ApplicationConfiguration)services.Resolve<ApplicationConfiguration>();
					sapConnectorValidation = new SapConnectorValidation(cfg);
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

		private void InitSapConnector()
		{
			sapConnectorValidation.Activities += sapAdapter_Activities;

			List<ArchiveDocumentType> archiveDocumentTypes = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ArchiveDocumentTypes;
			List<string> docTypes = new List<string>();
			if (archiveDocumentTypes != null)
			{
				foreach (ArchiveDocumentType docType in archiveDocumentTypes)
				{
					docTypes.Add(docType.Name);
				}
			}
			Trace.WriteFine("Document types count: " + docTypes.Count);
			// This is an empty array, not null, when the project defines no archive document
			// types.
			sapConnectorValidation.DocTypes = docTypes.ToArray();

		}

		void sapAdapter_Activities(object source, ActivitiesEventArgs e)
		{
			Trace.WriteFine("We received activities from the SAP adapter");

			// Check for errors (user may cancel polling)

			if (e.Error)
			{
				// Yes keeps polling with the queue unchanged. No stops the provider, so
				// HasMoreData stops requesting.
				if (MessageBox.Show(e.Message + "\n\n" + Properties.Resources.ContinuePolling, Properties.Resources.Error, MessageBoxButton.YesNo, MessageBoxImage.Stop) == MessageBoxResult.Yes)
				{
					// Try the next cycle, the SAP adapter will wait accordingly

					return;
				}
				else
				{
					// Immedately stop this provider

					Trace.WriteFine("Immediately stop provider");
					State = FlowDataProviderState.Stopped;
					return;
				}
			}

			// Store prefetched activities in our local queue

			Trace.WriteFine("Activities from SAP connector, count: " + e.Activities.Count);
			// New items are appended behind the current head, so the document in progress is not
			// replaced.
			this.activities.AddRange(e.Activities);

			// Notify other consumers immediately

			UpdateDocumentInfo();
		}


		/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='HasMoreData']/*"/>
		public override bool HasMoreData
		{
			get
			{
				// If we are still running (which also means that the provider was not stopped),
				// try to prefetch until our queue of prefetched activities is equal or greater to our
				// desired count

				if (State == FlowDataProviderState.Running && activities.Count < PrefetchCount)
				{
					// This getter requests only the shortfall. For example, PrefetchCount 1 with
					// one item queued asks for nothing. Items arrive through
					// sapAdapter_Activities.
					SapConnectorValidation.GetCActivities(PrefetchCount - activities.Count);
				}

				// Look if we have any activities. An empty queue tells the framework
				// that we are out of data.

				return activities.Count > 0;
			}
		}

		/// <include file="Include/IDataProvider.xml" path="descendant::method[@name='GetNextData']/*"/>
		public override IDataContext GetNextData()
		{
			// Do nothing if there are still no activities

			if (!HasMoreData)
			{
				// This tells the framework that we couldn't retrieve any data

				return null;
			}

			// There are still activities prefetched. Now change the state to "Stopping".
			// The next call of HasMoreData will return "false".

			Trace.WriteFine("Get next data");
			// Stopping blocks further fetches. Stopped is reached in PoolDone once the queue
			// drains, and nothing is dequeued here.
			State = FlowDataProviderState.Stopping;
			Trace.WriteFine("Set state to 'Stopping'");

			// Return the data context

			return new SapCloudDataContext(this, activities[0]);
		}

		/// <summary>
		/// Deliver the next document even if the user cancels the current one.
		/// This must be implemented as a special case that lets us miss a document.
		/// Do not use this method in productive scenarios because you might miss documents!
		/// </summary>
		/// <returns>Data context containing the next activity</returns>
		public override IDataContext SkipNextData(IDataContext idc)
		{
			int currentPrefetchCount = PrefetchCount;

			// Raises the target to 2 so HasMoreData fetches one item beyond the head while
			// Running. The old value is restored on both paths.
			PrefetchCount = 2;

			if (!HasMoreData)
			{
				PrefetchCount = currentPrefetchCount;
				return null;
			}

			PrefetchCount = currentPrefetchCount;
			state = FlowDataProviderState.Running;
			// activities[0] is read after Cancel, so the result reflects the head at that point.
			idc.Cancel();

			if (!HasMoreData)
			{
				return null;
			}

			// Return the data context

			return new SapCloudDataContext(this, activities[0]);
		}

		/// <summary>
		/// Stops the provider.
		/// </summary>
		public override void CancelProcessing()
		{
			Trace.WriteFine("Cancel processing");
			State = FlowDataProviderState.Stopped;
		}

		/// <summary>
		/// Public method called by derived contexts when the pool is done. It will then remove the
		/// underlying activity and delete its document directory.
		/// </summary>
		public void PoolDone()
		{
			Trace.WriteFine("Pool done");

			// Look for the activity for the current carbon data context

			IActivity activity = activities.Count == 0 ? null : activities[0];

			if (activity == null)
			{
				// Nothing to do when there is no current activity
				return;
			}

			Trace.WriteFine("Delete document directory " + activity.DocumentId);
			// The directory is deleted while the activity is still referenced, before it is
			// dequeued.
			this.SapConnectorValidation.DeleteDocumentDirectory(activity.DocumentId);

			// Remove the first activity from the queue

			Trace.WriteFine("Remove first descriptor");
			activities.RemoveAt(0);

			// Notify other consumers immediately

			UpdateDocumentInfo();

			// Check for stopping and now finally stop the provider

			if (State == FlowDataProviderState.Stopping && activities.Count == 0)
			{
				Trace.WriteFine("Set state to 'Stopped'");
				State = FlowDataProviderState.Stopped;
			}
		}

		/// <summary>
		/// Notifies consumers that the backlog and the document ID have changed.
		/// </summary>
		private void UpdateDocumentInfo()
		{
			if (PropertyChanged != null)
			{
				// These names must match the properties Backlog, HasDocID and DocID for bindings
				// to refresh.
				PropertyChanged(this, new PropertyChangedEventArgs("Backlog"));
				PropertyChanged(this, new PropertyChangedEventArgs("HasDocID"));
				PropertyChanged(this, new PropertyChangedEventArgs("DocID"));
			}
		}

		/// <summary>
		/// Starts the provider manually.
		/// </summary>
		public bool Start()
		{
			Trace.WriteFine("Start provider");

			// Running, which enables prefetching, is set only after a successful login.
			if (SapConnectorValidation.Login())
			{
				// Change the state of the provider to "Running". HasMoreData
				// and GetNextData may now be called

				State = FlowDataProviderState.Running;
				Trace.WriteFine("Login successful");
				return true;
			}

			return false;
		}

		// Additional user interface texts

		/// <include file="Include/IDataSourceProvider.xml" path="descendant::property[@name='PollingText']/*"/>
		public override string PollingText
		{
			get { return Properties.Resources.WaitingForData; }
		}

		/// <summary>
		/// Gets the backlog of carbons in queue as seen by the local provider.
		/// </summary>
		public int Backlog
		{
			get
			{
				// The head is the current document and is not counted. For example, 3 queued gives
				// 2, and empty gives 0 rather than -1.
				if (activities.Count == 0)
					return 0;
				else
					return activities.Count - 1;
			}
		}

		/// <include file="Include/IDataSourceProvider.xml" path="descendant::property[@name='DocID']/*"/>
		public override string DocID
		{
			get
			{
				if (!HasDocID)
				{
					return "";
				}

				// Return the activity ID of the first prefetched activity

				IActivity am = activities[0];
				return RemoveLeadingZeros(am.DocumentId);
			}
		}

		/// <include file="Include/IDataSourceProvider.xml" path="descendant::property[@name='HasDocID']/*"/>
		public override bool HasDocID
		{
			get
			{
				if (activities.Count == 0)
				{
					return false;
				}
				return true;
			}
		}
	}
}
