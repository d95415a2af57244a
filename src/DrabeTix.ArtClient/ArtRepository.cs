/*
 * Wraps an ISession to provide lazily created ART engines, a cached list of repository documents,
 * and document-type recognition for candidates. Provide copies the candidate's sitemap data, runs
 * it through the transformer engine, and reads the sample document id and confidence from the
 * result; an invalid candidate or a failure yields an "Unknown" document instead. The ART engine's
 * debug output is routed back into this class's tracer. Dispose releases both engines; the getters
 * create them again on next use.
 */
using DrabeTix.Art.Repository;
using System;
using DrabeTix.Data.Xml;
using System.Data.SqlClient;
using System.Globalization;
using DrabeTix.Art.Engine;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.ArtClient.Utility;
using DrabeTix.Modules.Art;

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// Represents an ART Repository in the ClientAPI.
	/// </summary>
	public sealed class ArtRepository : IDisposable, IArtProvider
	{
		/// <summary>
		/// Creates a new instance of the object.
		/// </summary>
		/// <param name="session"></param>
		public ArtRepository( ISession session )
		{
			// The tracer is set before the session check so the constructor's own trace line can
			// be written.
			trace = TraceManager.GetTracer( GetType() );
			trace.WriteFinest( "ArtRepository cto" );

			Guard.ArgumentNotNull( session, "session" );
			this.session = session;
		}

		private ISession session;
		private DocumentInfoCollection documents;
		private DrabeTix.Art.Engine.Engine artEngine;
		private ITrace trace;
		private ArtTransformerEngine artTransformerEngine;

		/// <summary>
		/// The ART Engine, used to Enumerate physical document properties.
		/// </summary>
		public DrabeTix.Art.Engine.Engine ArtEngine
		{
			get
			{
				if ( artEngine == null )
				{
					trace.WriteFinest( "Create a new ART engine." );

					artEngine = Art.Engine.Engine.CreateEngine();

					int debugLevel = 0;

					// Picks the most verbose enabled tracer level: Finest gives 4, Finer 3, Fine
					// or Info 2, Warning 1, otherwise 0.
					if ( trace.IsFinestEnabled )
					{
						debugLevel = 4;
					}
					else if ( trace.IsFinerEnabled )
					{
						debugLevel = 3;
					}
					else if ( trace.IsFineEnabled )
					{
						debugLevel = 2;
					}
					else if ( trace.IsInfoEnabled )
					{
						debugLevel = 2;
					}
					else if ( trace.IsWarningEnabled )
					{
						debugLevel = 1;
					}
					else
					{
						debugLevel = 0;
					}

				// Engine messages come back through OnTraceCallback, which maps these numbers to
				// the matching trace methods.
				artEngine.ActivateDebugOutput( new TraceCallback( OnTraceCallback ), debugLevel );
				}
				else
				{
					trace.WriteFinest( "Return the existing ART engine." );
				}

				return artEngine;
			}
		}

		/// <summary>
		/// The ART TransformerEngine, used to generate new DataPools.
		/// </summary>
		public ArtTransformerEngine ArtTransformerEngine
		{
			get
			{
				// Created and configured from the session's transformer settings and sitemap on
				// first access, so the first Provide call does the configuration.
				if (artTransformerEngine == null)
				{
					artTransformerEngine = new ArtTransformerEngine();
					artTransformerEngine.Configure(session.ArtTransformerSettings, session.Sitemap);
				}

				return artTransformerEngine;
			}
		}

		public bool IsConfigured
		{
			get
			{
				// Reading this never creates the engine; it turns false again after Dispose.
				if (artTransformerEngine == null)
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Returns the session associated with this instance.
		/// </summary>
		public ISession Session
		{
			get
			{
				return session;
			}
		}

		public DocumentInfoCollection DocumentInfos
		{
			get
			{
				trace.WriteFinest( "GetDocumentInfos" );

				// A cached list is returned without checking the connection; only a reload after
				// ResetDocumentInfos or DeleteDocuments requires a connected session.
				if ( documents != null )
				{
					return documents;
				}

				Guard.SessionIsConnected( session );

				Art.Repository.DocumentV3[] array = session.DataAccess.GetAllDocuments( false );

				// A null array is cached as an empty collection, so the data access layer is not
				// queried again until the cache is reset.
				if ( array == null )
				{
					documents = new DocumentInfoCollection( 0 );
				}
				else
				{
					DocumentInfoCollection documentInfos = new DocumentInfoCollection( array.Length );

					foreach ( DocumentV3 document in array )
					{
						documentInfos.Add( new ArtDocument( session, document.DocumentId, document.Name, document.DocumentType ) );
					}

					documents = documentInfos;
				}

				if ( documents != null )
				{
					return documents;
				}
				else
				{
					return new DocumentInfoCollection( 0 );
				}
			}
		}

		/// <summary>
		/// Provide the document type based on a stream of values.
		/// </summary>
		/// <param name="candidateProxy"></param>
		/// <returns>The result of this operation.</returns>
		public ArtResult Provide(ICandidateProxy candidateProxy)
		{
			trace.WriteFinest("Provide");

			int sampleId = 0;
			int confidence = 0;
			bool isValidResult = false;
			string message = "";

			DataPool data = null;
			// An invalid candidate skips the transformation and gets a one-document "Unknown"
			// pool, sample id 0, confidence 0 and the proxy's StateMessage.
			if (!candidateProxy.IsValid)
			{
				data = new DataPool();
				data.RootNode.Documents.Add(new Document(data, "Unknown"));
				return new ArtResult(data, sampleId, confidence, false, candidateProxy.StateMessage, candidateProxy.Candidate.OriginalFile);
			}

			try
			{
				// The transformer works on the result of Clone, not on SitemapData itself.
				data = (DataPool)candidateProxy.SitemapData.Clone();

				// Run the transformation.
				ArtTransformerEngine.Transform(data);

				// The recognized document is the first child of the first root document; it
				// replaces all root documents so the result holds just that one. If either level
				// is empty, the indexer throws and the catch path runs.
				Document document = data.RootNode.Documents[0].Documents[0];
				data.RootNode.Documents.Clear();
				data.RootNode.Documents.Add(document);

				// Now try to get the sample document id.
				DataNode sampleDocumentIdNode = (DataNode)document.SelectSingleNode("ART/SampleDocumentId");
				// Without an ART/SampleDocumentId node the result is still valid with sample id 0
				// and confidence 0; text that int.Parse rejects goes to the catch.
				if (sampleDocumentIdNode != null)
				{
					sampleId = int.Parse(sampleDocumentIdNode.Text);
					confidence = document.Confidence;
				}
				isValidResult = true;
			}
			catch (Exception e)
			{
				message = e.Message;

				// With throwException false, this returns null when the sitemap data has no
				// documents, so the result's data can be null.
				data = CreateUnknownDocument(candidateProxy, false);
			}

			return new ArtResult(data, sampleId, confidence, isValidResult, message, candidateProxy.Candidate.OriginalFile);
		}

		/// <summary>
		/// Releases all resources associated with this instance.
		/// </summary>
		public void Dispose()
		{
			trace.WriteFinest("Dispose ArtRepository");

			// The null checks make repeated Dispose calls harmless.
			if (artTransformerEngine != null)
				artTransformerEngine.Dispose();
			artTransformerEngine = null;

			if (artEngine != null)
				artEngine.Dispose();
			artEngine = null;
		}

		/// <summary>
		/// Resets the document infos.
		/// </summary>
		public void ResetDocumentInfos()
		{
			documents = null;
		}

		/// <summary>
		/// Deletes the specified documents in this repository.
		/// </summary>
		/// <param name="documents"></param>
		public void DeleteDocuments( DocumentInfoCollection documents )
		{
			trace.WriteFinest( "DeleteDocuments" );

			Guard.SessionIsConnected( session );

			// The deleting event fires before any removal and the deleted event after the cache is
			// cleared, both with the same collection.
			ArtClientEvents.Instance.FireDocumentsDeletingEvent( this, new DocumentsDeletingEventData( documents, session ) );

			foreach ( IDocumentInfo document in documents )
			{
				// Removal goes through the session's repository transformer engine rather than
				// this instance's ArtEngine property.
				Session.Repository.ArtTransformerEngine.ArtEngine.RemoveDocument( document.DocumentId );
			}

			// The parameter shares the field's name, hence this; clearing the field makes
			// DocumentInfos reload.
			this.documents = null;

			ArtClientEvents.Instance.FireDocumentsDeletedEvent( this, new DocumentsDeletedEventData( documents, session ) );
		}

		private void OnTraceCallback( int level, string message, string source, int line, string method, string category )
		{
			string formattedMessage = "Level: " + level.ToString() + "\r\nMessage: " + message + "\r\nSource: " + source + "\r\nLine: " + line.ToString() + "\r\nMethod: " + method + "\r\nCategory: " + category;

			// Levels 0 to 3 map to error, warning, fine and finer; 4 and any other value go to
			// finest.
			if ( level == 0 )
			{
				trace.WriteError( new MessageDetails( message, formattedMessage ) );
			}
			else if ( level == 1 )
			{
				trace.WriteWarning( new MessageDetails( message, formattedMessage ) );
			}
			else if ( level == 2 )
			{
				trace.WriteFine( new MessageDetails( message, formattedMessage ) );
			}
			else if ( level == 3 )
			{
				trace.WriteFiner( new MessageDetails( message, formattedMessage ) );
			}
			else
			{
				trace.WriteFinest( new MessageDetails( message, formattedMessage ) );
			}
		}

		private static string BuildRepositoryConnectionString( string computerName, RepositoryMode repositoryMode, string loginUser, string loginPassword, string repositoryName )
		{
			// Joins the mode's ToString text and the repository name with a dollar sign, e.g. "M"
			// and "R" give "M$R".
			return BuildDatabaseConnectionString( computerName, repositoryMode, loginUser, loginPassword, string.Format( CultureInfo.InvariantCulture, "{0}${1}", repositoryMode.ToString(), repositoryName ) );
		}
		private static string BuildDatabaseConnectionString( string computerName, RepositoryMode repositoryMode, string loginUser, string loginPassword, string databaseName )
		{
			Guard.ArgumentNotNullOrEmptyString( databaseName, "DatabaseName" );
			// Appends the catalog directly, relying on the server part ending with a semicolon.
			string connectionString = string.Format( CultureInfo.InvariantCulture, "{0}Initial Catalog={1}", BuildServerConnectionString( computerName, loginUser, loginPassword ), databaseName );
			return connectionString;
		}
		private static string BuildServerConnectionString( string computerName, string loginUser, string loginPassword )
		{
			Guard.ArgumentNotNull( computerName, "ComputerName" );

			// With computerName "srv" and no user the result is "Persist Security
			// Info=False;Packet Size=4096;Data Source=srv;Integrated Security=SSPI;".
			string connectionString = "Persist Security Info=False;Packet Size=4096" + ";Data Source=" + computerName;

			connectionString += ";";

			// A non-empty user selects a SQL login instead of integrated security; the password
			// part is added only when it is non-empty.
			if ( loginUser != null && loginUser.Length > 0 )
			{
				connectionString += "User ID=" + loginUser + ";";
				if ( loginPassword != null && loginPassword.Length > 0 )
				{
					connectionString += "Password=" + loginPassword + ";";
				}
				return connectionString;
			}

			return connectionString + "Integrated Security=SSPI;";
		}

		/// <summary>
		/// Create a DataPool containing an unkown Document.
		/// </summary>
		/// <returns>A DataPool containing an unkown Document.</returns>
		private static DataPool CreateUnknownDocument( ICandidateProxy candidateProxy, bool throwException )
		{
			DataPool result = null;

			if ( candidateProxy.SitemapData.RootNode.Documents.Count > 0 )
			{
				result = new DataPool();
				Document target = new Document( result, "Unknown" );
				Document source = candidateProxy.SitemapData.RootNode.Documents[ 0 ];

				// The first sitemap document's image sources are imported into the new pool, so
				// the "Unknown" document keeps the candidate's pages.
				foreach ( ImageSource imageSource in source.Sources )
				{
					target.Sources.Add( (ImageSource)result.ImportNode( imageSource ) );
				}

				result.RootNode.Documents.Add( target );
			}
			else if ( throwException )
			{
				// An empty sitemap yields null unless throwException is true.
				throw new Exception( "Sitemap result did not contain a document." );
			}

			return result;
		}
	}
}
