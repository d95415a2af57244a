using System;
using System.ComponentModel;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

// Written from its callers (the repository, the documents, the candidate proxies and the design's
// save commands): the events the client raises around the documents of the repository, and their
// data.
namespace DrabeTix.ArtClient
{
	/// <summary>
	/// A document is about to be saved to the repository; a listener may change it or cancel.
	/// </summary>
	public class ArtDocumentSavingEventData : CancelEventArgs
	{
		private Document document;
		private DataSchema schema;

		public ArtDocumentSavingEventData(Document document, DataSchema schema, bool cancel)
			: base(cancel)
		{
			this.document = document;
			this.schema = schema;
		}

		public Document Document
		{
			get { return document; }
		}

		public DataSchema Schema
		{
			get { return schema; }
		}
	}

	/// <summary>
	/// The empty training document of a candidate was made; a listener may fill it.
	/// </summary>
	public class TrainingDocumentCreatedEventData : EventArgs
	{
		private Document document;
		private DataSchema schema;

		public TrainingDocumentCreatedEventData(Document document, DataSchema schema)
		{
			this.document = document;
			this.schema = schema;
		}

		public Document Document
		{
			get { return document; }
		}

		public DataSchema Schema
		{
			get { return schema; }
		}
	}

	/// <summary>
	/// Something happens to documents of the repository of a session.
	/// </summary>
	public class DocumentEventData : EventArgs
	{
		private ISession session;

		public DocumentEventData(ISession session)
		{
			this.session = session;
		}

		public ISession Session
		{
			get { return session; }
		}
	}

	public class DocumentsDeletingEventData : DocumentEventData
	{
		private DocumentInfoCollection documents;

		public DocumentsDeletingEventData(DocumentInfoCollection documents, ISession session)
			: base(session)
		{
			this.documents = documents;
		}

		public DocumentInfoCollection Documents
		{
			get { return documents; }
		}
	}

	public class DocumentsDeletedEventData : DocumentsDeletingEventData
	{
		public DocumentsDeletedEventData(DocumentInfoCollection documents, ISession session)
			: base(documents, session)
		{
		}
	}

	public class DocumentUpdatingEventData : DocumentEventData
	{
		private IDocumentInfo document;

		public DocumentUpdatingEventData(ISession session, IDocumentInfo document)
			: base(session)
		{
			this.document = document;
		}

		public IDocumentInfo Document
		{
			get { return document; }
		}
	}

	public class DocumentUpdatedEventData : DocumentUpdatingEventData
	{
		public DocumentUpdatedEventData(ISession session, IDocumentInfo document)
			: base(session, document)
		{
		}
	}

	public class DocumentInsertingEventData : DocumentEventData
	{
		public DocumentInsertingEventData(ISession session)
			: base(session)
		{
		}
	}

	public class DocumentInsertedEventData : DocumentUpdatingEventData
	{
		public DocumentInsertedEventData(ISession session, IDocumentInfo document)
			: base(session, document)
		{
		}
	}

	/// <summary>
	/// The events of the client, for every listener of the process.
	/// </summary>
	public class ArtClientEvents
	{
		private static readonly ArtClientEvents instance = new ArtClientEvents();

		public static ArtClientEvents Instance
		{
			get { return instance; }
		}

		public event EventHandler<ArtDocumentSavingEventData> ArtDocumentDataSourceSaving;
		public event EventHandler<TrainingDocumentCreatedEventData> TrainingDocumentDataSourceCreated;
		public event EventHandler<DocumentsDeletingEventData> DocumentsDeleting;
		public event EventHandler<DocumentsDeletedEventData> DocumentsDeleted;
		public event EventHandler<DocumentUpdatingEventData> DocumentUpdating;
		public event EventHandler<DocumentUpdatedEventData> DocumentUpdated;
		public event EventHandler<DocumentInsertingEventData> DocumentInserting;
		public event EventHandler<DocumentInsertedEventData> DocumentInserted;

		public void FireArtDocumentDataSourceSavingEvent(object sender, ArtDocumentSavingEventData e)
		{
			Fire(ArtDocumentDataSourceSaving, sender, e);
		}

		public void FireTrainingDocumentDataSourceCreatedEvent(object sender, TrainingDocumentCreatedEventData e)
		{
			Fire(TrainingDocumentDataSourceCreated, sender, e);
		}

		public void FireDocumentsDeletingEvent(object sender, DocumentsDeletingEventData e)
		{
			Fire(DocumentsDeleting, sender, e);
		}

		public void FireDocumentsDeletedEvent(object sender, DocumentsDeletedEventData e)
		{
			Fire(DocumentsDeleted, sender, e);
		}

		public void FireDocumentUpdatingEvent(object sender, DocumentUpdatingEventData e)
		{
			Fire(DocumentUpdating, sender, e);
		}

		public void FireDocumentUpdatedEvent(object sender, DocumentUpdatedEventData e)
		{
			Fire(DocumentUpdated, sender, e);
		}

		public void FireDocumentInsertingEvent(object sender, DocumentInsertingEventData e)
		{
			Fire(DocumentInserting, sender, e);
		}

		public void FireDocumentInsertedEvent(object sender, DocumentInsertedEventData e)
		{
			Fire(DocumentInserted, sender, e);
		}

		private static void Fire<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
		{
			if (handler != null)
				handler(sender, e);
		}
	}
}
