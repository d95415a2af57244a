using System;
using DrabeTix.Data.Xml;
using System.Drawing.Text;
using System.Drawing;
using System.IO;
using BELRAVEL.Data.Xml.Document;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.ArtClient.Utility;
using DrabeTix.ArtClient.Properties;
using System.ComponentModel;
using DrabeTix.Art.Engine;
using BELRAVEL.Imaging;
using BELRAVEL.Data.Provider;
using Services = DrabeTix.Data.Xml.Design.Services;
using Page = BELRAVEL.Data.Xml.Document.Page;

namespace DrabeTix.ArtClient
{
	public class CandidateBindingViewProxy : CandidateBindingProxy, ISupportServices, IDisposable
	{
		public static string TrainedArtDocumentIdPropertyName = "TrainedArtDocumentId";

		public static string ArtResultPropertyName = "ArtResult";
		public static string HasArtResultPropertyName = "HasArtResult";

		public static string DocumentDataSourceArtResultPropertyName = "DocumentDataSourceArtResult";
		public static string HasDocumentDataSourceArtResultPropertyName = "HasDocumentDataSourceArtResult";
		public static string DocumentDataSourceTrainingPropertyName = "DocumentDataSourceTraining";
		public static string HasDocumentDataSourceTrainingPropertyName = "HasDocumentDataSourceTraining";

		public CandidateBindingViewProxy() { }

		public CandidateBindingViewProxy( DataSchema schema, ICandidateProxy proxy )
			: base( schema, proxy )
		{ }

		public bool HasDocumentDataSourceArtResult
		{
			get
			{
				return documentDataSourceArtResult != null;
			}
		}

		/// <summary>
		/// Gets the document data source around the ARt sample document.
		/// </summary>
		public DocumentDataSource DocumentDataSourceArtResult
		{
			get
			{
				// Built once from the ART result and cached as read-only; ResetArtResult clears
				// it.
				if ( documentDataSourceArtResult != null )
				{
					return documentDataSourceArtResult;
				}

				DataPool result = OriginalDataPool;
				if ( result == null )
				{
					return null;
				}

				DocumentBindingViewProxy proxy = new DocumentBindingViewProxy( Schema, DataPoolUtil.GetFirstDocument( result ) );
				if ( Schema == null )
				{
					documentDataSourceArtResult = new DocumentDataSource( proxy, BELRAVELDocument );
				}
				else
				{
					documentDataSourceArtResult = new DocumentDataSource( proxy, BELRAVELDocument, Schema );
				}

				documentDataSourceArtResult.ReadOnly = true;

				return documentDataSourceArtResult;
			}
		}

		public bool HasDocumentDataSourceTraining
		{
			get
			{
				return documentDataSourceTraining != null;
			}
		}

		/// <summary>
		/// Lazy initializes the document data source holding the data used for training.
		/// </summary>
		public void CreateDocumentDataSourceTraining()
		{
			// Cleared first, so any early return below leaves no training source behind.
			documentDataSourceTraining = null;

			DataPool artResult = OriginalDataPool;
			if ( artResult == null )
			{
				return;
			}

			DataPool result = DataPoolUtil.Copy( artResult );
			if ( result == null )
			{
				return;
			}

			ISession session = Session;
			if ( session == null )
			{
				return;
			}

			// The copy is converted to a document type valid in the session schema before its
			// fields are emptied.
			result = DataPoolUtil.ChangeToValidDocumentType( session.Schema, result );


			if ( result.RootNode.Documents.Count > 0 )
			{
				foreach ( Field field in result.RootNode.Documents[ 0 ].Fields )
				{
					// Values, zones and table rows are cleared so training starts from empty
					// fields on the same structure.
					field.Value = "";
					field.Zone = Rectangle.Empty;

					if ( field is Table )
					{
						Table table = ( field as Table );
						table.Rows.Clear();
					}
				}
			}

			DrabeTix.Data.Xml.Document document = DataPoolUtil.GetFirstDocument( result );
			// Completes the document against the schema so fields the schema defines but the
			// result lacks also exist.
			DataPoolUtil.ComleteData( session.Schema, document );

			TrainingDocumentCreatedEventData eventData = new TrainingDocumentCreatedEventData( document, session.Schema );
			// Listeners may still change the document before the data source is built around it.
			ArtClientEvents.Instance.FireTrainingDocumentDataSourceCreatedEvent( this, eventData );

			DocumentBindingViewProxy proxy = new DocumentBindingViewProxy( session.Schema, document );

			documentDataSourceTraining = new DocumentDataSource( proxy, BELRAVELDocument, session.Schema );

			UpdateProperty( HasDocumentDataSourceTrainingPropertyName );
			UpdateProperty( DocumentDataSourceTrainingPropertyName );
		}

		/// <summary>
		/// Gets the document data source holding the data used for training.
		/// </summary>
		public DocumentDataSource DocumentDataSourceTraining
		{
			get
			{
				return documentDataSourceTraining;
			}
		}

		/// <summary>
		/// Gets the session for the parent chain of this instance.
		/// </summary>
		public ISession Session
		{
			get
			{
				ISupportSession session = GetAncestor<ISupportSession>( this );
				if ( session == null )
					return null;
				else
					return session.Session;
			}
		}

		/// <summary>
		/// Gets a color indicating the sample and candidate status.
		/// </summary>
		public Color StateColor
		{
			get
			{
				// Reading this property can start a classification run when no result is cached
				// yet.
				ForceArtResult( false );

				if ( Proxy == null || !Proxy.IsValid || OriginalDataPool == null || ( this.ArtResult != null && !this.ArtResult.IsValid ) )
				{
					return Colors.StateBackColorError;
				}
				else if ( !ConfidenceOk )
				{
					return Colors.StateBackColorToTrain;
				}
				else
				{
					return Colors.StateBackColor;
				}
			}
		}
		/// <summary>
		/// Gets the confidence factor of the ART result.
		/// </summary>
		public long Confidence
		{
			get
			{
				ForceArtResult( false );

				if ( artResult != null )
					return artResult.Confidence;
				else
					return 0;
			}
		}
		/// <summary>
		/// Gets whether the confidence factor of the ART result
		/// is beyond the training threshold or not.
		/// </summary>
		public bool ConfidenceOk
		{
			get
			{
				ForceArtResult( false );

				// Needs an attached proxy and a data source ancestor, or it throws; a sample id of
				// 0 or less never passes.
				if ( !Proxy.IsValid || SampleDocumentId <= 0 || Confidence < DataSource.ConfidenceThreshold )
				{
					return false;
				}
				else
				{
					return true;
				}

			}
		}
		/// <summary>
		/// Gets whether this candidate has valid art results and therefore
		/// could be trained.
		/// </summary>
		public bool WasTrained
		{
			get
			{
				// Reads the fields directly and never triggers classification, so this is false
				// until a result has been produced.
				return
					artResult != null &&
					Proxy != null &&
					Proxy.Candidate != null &&
					Proxy.IsValid &&
					sampleDocumentId > 0 &&
					artResult.Confidence >= DataSource.ConfidenceThreshold;
			}
		}
		/// <summary>
		/// Gets the sample document id identified by ART.
		/// </summary>
		public int SampleDocumentId
		{
			get
			{
				ForceArtResult( false );

				return sampleDocumentId;
			}
		}
		/// <summary>
		/// Gets the corrected document if the candidate has been trained.
		/// </summary>
		public int TrainedArtDocumentId
		{
			get
			{
				return trainedDocumentId;
			}

			set
			{
				trainedDocumentId = value;
				UpdateProperty( TrainedArtDocumentIdPropertyName );
			}
		}
		/// <summary>
		/// Gets a references to the underlying ICandidate object.
		/// </summary>
		public string CandidateId
		{
			get
			{
				ForceArtResult( false );

				if ( Proxy != null && Proxy.Candidate != null )
				{
					return Proxy.Candidate.Id;
				}
				else
				{
					return string.Empty;
				}
			}
		}
		/// <summary>
		/// Gets the ART result.
		/// </summary>
		public ArtResult ArtResult
		{
			get
			{
				ForceArtResult( false );
				return artResult;
			}
		}
		/// <summary>
		/// Gets whether this instance has ART results.
		/// </summary>
		public bool HasArtResult
		{
			get
			{
				return artResult != null;
			}
		}
		/// <summary>
		/// Gets the original data pool result of the candidate object
		/// when processed by the ART repository.
		/// </summary>
		public DataPool OriginalDataPool
		{
			get
			{
				ForceArtResult( false );
				return originalDataPool;
			}
		}
		/// <summary>
		/// Gets the data pool documents for this view.
		/// </summary>
		public IDocument BELRAVELDocument
		{
			get
			{
				ForceArtResult( false );

				ArtResult artResult = this.ArtResult;
				if ( artResult == null )
					return null;

				DataPool datapool = artResult.Data;
				// An invalid result from CreateUnknownDocument can have null data, which yields
				// no document.
				if ( datapool == null || datapool.RootNode == null )
					return null;

				// Returns null unless there is exactly one root document.
				if ( datapool.RootNode.Documents.Count != 1 )
					return null;

				IDocument belravelDocument = new BELRAVEL.Data.Xml.Document.Document();

				// Invalid results have no text files, so each page is built directly from the
				// source image.
				if ( !artResult.IsValid )
				{
					// This document is not based on a sample.

					foreach ( ImageSource img in datapool.RootNode.Documents[ 0 ].Sources )
					{
						try
						{
							BELRAVEL.Imaging.Image holder = new BELRAVEL.Imaging.Image( img.Url );

							Pages pages = (Pages)belravelDocument.Pages;
							Page page = pages.Create();

							MemoryStream stream = new MemoryStream();
							holder.Save( stream );
							stream.Flush();
							stream.Position = 0;
							page.Image.Data.Data = stream.ToArray();
							page.FileName = img.Url;

							pages.Append( page );
						}
						catch
						{
							/// Cannot load image, since it will not exist in the future!!!
						}
					}
				}
				else
				{
					// Based on sample ->

					Provider prov = new Provider();

					foreach ( ImageSource img in datapool.RootNode.Documents[ 0 ].Sources )
					{
						string belravelFileName = Proxy.GetFullTextFileName( img );

						// A missing text file name for any source gives up on the whole document.
						if ( belravelFileName == null )
							return null;

						int preCount = belravelDocument.Pages.Count;

						if ( System.IO.File.Exists( belravelFileName ) )
						{
							prov.PrepareFile( belravelFileName, ref belravelDocument );
						}
						else
						{
							try
							{
								BELRAVEL.Imaging.Image holder = new BELRAVEL.Imaging.Image( img.Url );

								Pages pages = (Pages)belravelDocument.Pages;
								Page page = pages.Create();

								MemoryStream stream = new MemoryStream();
								holder.Save( stream );
								stream.Flush();
								stream.Position = 0;

								page.Image.Data.Data = stream.ToArray();
								page.FileName = img.Url;

								pages.Append( page );
							}
							catch
							{
								/// Cannot load image, since it will not exist in the future!!!
							}
						}

						// The orientation is written only when exactly one page was added from an
						// existing text file.
						if ( belravelDocument.Pages.Count == preCount + 1 )
						{
							/// New Page was added ->
							if ( System.IO.File.Exists( belravelFileName ) )
							{
								BELRAVELDocumentProvider.WriteOrientation( belravelFileName, belravelDocument.Pages.Last );
							}
						}
					}
				}

				return belravelDocument;
			}
		}
		/// <summary>
		/// Discards the training data.
		/// </summary>
		public void ResetTrainingData()
		{
			documentDataSourceTraining = null;
		}
		/// <summary>
		/// Discards the ARt results.
		/// </summary>
		public void ResetArtResult()
		{
			artResult = null;
			// -1 marks "no result yet", separate from the 0 that Provide returns when no sample
			// matched.
			sampleDocumentId = -1;
			originalDataPool = null;

			documentDataSourceArtResult = null;

			UpdateArtResultProperties();
		}
		/// <summary>
		/// Updates all property change consumers for the Art result
		/// properties.
		/// </summary>
		public void UpdateArtResultProperties()
		{
			UpdateProperty( "SampleDocumentId" );
			UpdateProperty( "StateColor" );
			UpdateProperty( "OriginalDataPool" );
			UpdateProperty( "BELRAVELDocument" );
			UpdateProperty( DocumentDataSourceArtResultPropertyName );
			UpdateProperty( ArtResultPropertyName );
		}

		private void UpdateArtResult()
		{
			originalDataPool = null;

			IBindingProxyArtProvider provider = GetAncestor<IBindingProxyArtProvider>( this );
			if ( provider == null )
				return;

			IArtProvider artProvider = provider.ArtProvider;
			if ( artProvider == null )
				return;

			artResult = artProvider.Provide( Proxy );

			if ( artResult == null )
				return;

			// Invalid results keep their data, but the sample id stays unchanged and no change
			// notifications are raised.
			if ( ( !artResult.IsValid ) && artResult.Data != null )
			{
				originalDataPool = artResult.Data;
				return;
			}

			originalDataPool = artResult.Data;
			// The sample id is only updated and properties only notified on a valid result.
			sampleDocumentId = (int)artResult.SampleId;

			UpdateArtResultProperties();
		}

		private void ForceArtResult( bool refresh )
		{
			if ( refresh )
			{
				artResult = null;
			}

			// A cached result is reused; a null result is retried on every read, and a null
			// provider means no result at all.
			if ( artResult != null )
			{
				return;
			}

			UpdateArtResult();
		}

		#region IDisposable Members

		public void Dispose()
		{
			IDisposable disposable = Proxy as IDisposable;
			if ( disposable != null )
			{
				disposable.Dispose();
			}
		}
		#endregion

		private ArtResult artResult;
		private DataPool originalDataPool;
		private DocumentDataSource documentDataSourceArtResult;
		private DocumentDataSource documentDataSourceTraining;
		private Services services = new Services();
		private int sampleDocumentId = -1;
		private int trainedDocumentId = -1;

		#region ISupportServices Members

		public T GetService<T>()
		{
			return services.GetService<T>();
		}

		public void SetService<T>( object service )
		{
			services.SetService<T>( service );
		}

		public void RemoveService<T>()
		{
			services.RemoveService<T>();
		}

		#endregion
	}
}
