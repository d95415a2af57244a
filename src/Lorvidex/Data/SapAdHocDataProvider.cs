namespace Lorvidex.Data
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Windows;

	using Lorvidex.Services;
	using DrabeTix.Data.Xml;
	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.Runtime.Link;
	using DrabeTix.Runtime.Link.Connectors.SAP;
	using Microsoft.Practices.Unity;
	using DalmeVia.Common;

	/// <summary>
	/// Contains the ad hoc data provider for the SAP adapter.
	/// </summary>
	/// <include file="Include/IDataProvider.xml" path="descendant::developerNote[1]"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::example[1]"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='Name']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='DocID']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='DocIDRange']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='HasDocID']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='PollingText']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='HasMoreData']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='State']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='SubmitAction']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='RejectAction']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='ReloadAction']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::property[@name='CancelAction']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::method[@name='GetNextData']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::method[@name='SkipNextData']/summary"/>
	/// <include file="Include/IDataProvider.xml" path="descendant::method[@name='CancelProcessing']/summary"/>
	public class SapAdHocDataProvider : FlowDataProvider, INotifyPropertyChanged
	{
		/// <summary>
		/// Queue of prefetched work items. The head (index 0) is the document currently being
		/// worked on and stays in the list until PoolDone removes it.
		/// </summary>
		private readonly List<IActivity> activities;
		private readonly IUnityContainer services;
		private SapConnectorValidation sapConnectorValidation;

		/// <include file="Include/IDataProvider.xml" path="descendant::event[@name='PropertyChanged']/*"/>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Gets or sets the count of documents to prefetch from the SAP system.
		/// </summary>
		public int PrefetchCount { get; set; }

		/// <include file="Include/IDataProvider.xml" path="descendant::constructor[1]"/>
		public SapAdHocDataProvider(IUnityContainer services)
		{
			this.services = services;

			roleService = services.Resolve<IRoleService>();
			metaService = services.Resolve<IApplicationMetaService>();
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
			// The connector is only created here when a project is already current, because
			// InitSapConnector reads CurrentProject without a null check.
			if (ProjectManager.Instance.CurrentProject != null)
			{
				this.SapConnectorValidation.SetApplicationType(!ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
			}

		}

		/// <include file="Include/IDataProvider.xml" path="descendant::destructor[1]"/>
		~SapAdHocDataProvider()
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
				if(sender != null)
				{
					sapConnectorValidation.SetApplicationType(!e.ProjectDescriptor.Project.ApplicationStrategy.ICCApplication);
				}
				// The connector is reset only while a role is set.
				if(ProjectManager.Instance.Role != Role.None)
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
				// Created lazily on first access. InitSapConnector then subscribes to Activities
				// and sets DocTypes, which requires ProjectManager.Instance.CurrentProject to be
				// non-null.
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
				// An assigned connector is subscribed and given the document types in the same way
				// as a lazily created one.
				InitSapConnector();
			}
		}

		private void InitSapConnector()
		{
			sapConnectorValidation.Activities += sapAdapter_Activities;

			List<string> docTypes = new List<string>();
			List<ArchiveDocumentType> archiveDocumentTypes = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ArchiveDocumentTypes;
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
				// Yes leaves the state and the queue untouched. No stops the provider, so
				// HasMoreData makes no further requests and only reports what is already queued.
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
			// New items are appended behind those still queued, so the current head document is
			// not replaced.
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
					// This getter has a side effect: it requests only the shortfall. For example,
					// PrefetchCount 1 with an empty queue asks for 1, and with one item queued it
					// asks for nothing. Results come back through sapAdapter_Activities, not as a
					// return value.
					SapConnectorValidation.GetAActivities(PrefetchCount - activities.Count, this.metaService);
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
			// Stopping blocks further fetches in HasMoreData. The provider becomes Stopped in
			// PoolDone once the queue is empty. The activity is not dequeued here.
			State = FlowDataProviderState.Stopping;
			Trace.WriteFine("Set state to 'Stopping'");

			// Return the data context

			return new SapAdHocDataContext(this, activities[0]);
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

			// Raising the target to 2 lets HasMoreData request one item beyond the current head,
			// but only while State is Running. The old value is restored on both return paths.
			PrefetchCount = 2;

			if (!HasMoreData)
			{
				PrefetchCount = currentPrefetchCount;
				return null;
			}

			PrefetchCount = currentPrefetchCount;
			state = FlowDataProviderState.Running;
			// activities[0] is read after Cancel, so the returned context gets whatever is at the
			// head at that point.
			idc.Cancel();

			if (activities.Count == 0)
			{
				return null;
			}

			// Return the data context

			return new SapAdHocDataContext(this, activities[0]);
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
		/// underlying activity from the queue.
		/// </summary>
		public void PoolDone()
		{
			Trace.WriteFine("Pool done");

			// Look for the activity for the current carbon data context

			IActivity activity = activities.Count == 0 ? null : activities[0];

			// With an empty queue, repeated calls do nothing.
			if (activity == null)
			{
				// Nothing to do when there is no current activity
				return;
			}

			Trace.WriteFine("Delete document directory " + activity.DocumentId);

			// Remove the first activity from the queue

			Trace.WriteFine("Remove first descriptor");
			// Dequeues the finished head, so the next queued item becomes the one shown by DocID.
			activities.RemoveAt(0);

			// Notify other consumers immediately

			UpdateDocumentInfo();

			// Check for stopping and now finally stop the provider

			if (State == FlowDataProviderState.Stopping && activities.Count == 0)
			{
				// The provider stops only after the last queued item is done, so items prefetched
				// before GetNextData are still drained.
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
				// These names must match the properties Backlog, HasDocID and DocID exactly, or
				// bound consumers will not refresh.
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

			// Running is set only after a successful login, and that state is what enables
			// prefetching in HasMoreData.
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
				// The head item is the current document and is not counted. For example, 3 queued
				// gives a backlog of 2, and an empty queue gives 0 rather than -1.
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
				// Empty string when nothing is queued, so activities[0] is never read on an empty
				// list.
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
