/*
 * Abstract base for one request to a Content Server: it holds the parameter LLAssoc, an optional
 * upload stream, the text encoding and the time zone converter, and turns the server's reply into
 * an LLResponseAssoc. Subclasses supply the transport through Send, GetResponse and Close, and use
 * Parameters, SerializationParameters and UploadFile while sending. A caller first calls Send,
 * then either GetResponseAssoc, which reads the reply and disposes its reader, or OpenContent,
 * which parses the leading assoc and leaves the rest of the reply stream open for the caller. Both
 * paths share GetResponseAssocInternal, which turns parse failures and nonzero status codes into
 * exceptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using AlraVia.Utility;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// Parses a connection to a Content Server instance and manages data transport.
    /// </summary>
    /// <example>
	/// The following code creates instances of all be three kinds of request:
	/// <list type="number">
	/// <item>ReadVersionContents</item>
	/// <item>CreateDocument</item>
	/// <item>GetVersionHistory</item>
	/// </list> 
	/// </example>
	/// <code>
	/// using System;
	/// using System.Net;
	/// using System.IO;
	/// using AlraVia.Imaging.LLAPI;
	/// using AlraVia.Imaging.LLAPI.Base;
	/// using Legacy::AlraVia.Imaging.LLAPI;
	/// 
	/// namespace Examples
	/// {
	/// 	class LapiRequestClasses
	/// 	{
	/// 		void ReadVersionContentsExample( Connection connection )
	/// 		{
	/// 			using ( Legacy::AlraVia.Livelink.Service.Core.Connection llConnection =
	/// 				connection.ConvertToConnection() )
	/// 			{
	///                         LLAssoc parameters = new LLAssoc();
	/// 				parameters.Add( 0x17 );  // function code
	/// 				parameters.Add( llConnection.SessionID );
	/// 				parameters.Add( 2440501 );  // node ID
	/// 				parameters.Add( 3571 );  // version number
	///
	///                         using ( LapiRequest request = new LapiHttpRequest( llConnection.Host,
	///                                 llConnection.HttpContentPort, llConnection.LivelinkWebCGI,
	///                                 null, null, false, false, parameters, llConnection.EncodingClass,
	///                                 llConnection.ServerTimeZoneConverter, null ) )
	/// 			{
	///                             string outToDiskName = @"c:\mydir\mydoc.xml";
	///							using ( FileStream fileStream = File.Open( outToDiskName, FileMode.Create, FileAccess.Write, FileShare.None ) )
	/// 					{
	/// 						LLResponseAssoc response = request.OpenContent( out Stream stream );
	/// 
	/// 						// Check result as you need.
	/// 						long code = (long) response[LLAPICommon.ResponseNames.StatusCode];
	/// 						string error = (string) response[LLAPICommon.ResponseNames.Error];
	///
	///                                     AlraVia.Utility.FileUtility.CopyStream( stream, fileStream );
	/// 											// content is now saved at disk
	///                                     // while the output stream is still filled
	/// 					}
	/// 
	/// 					// Now it has to be checked
	/// 					// - whether the request indicates success
	/// 					// - whether the data from the response stream have been completely read
	///                         Console.WriteLine( "Response assoc: " + response );
	/// 				}
	/// 			}
	///         }
	///         void CreateDocumentExample( Connection connection, ServerTimeZoneConverter timeZoneConverter )
	/// 		{
	///             using ( Legacy::AlraVia.Livelink.Service.Core.Connection llConnection =
	///                 connection.ConvertToConnection() )
	/// 			{
	///                 string serializedNode = String.Empty;
	/// 				using ( Stream stream = File.Open( @"c:\mynodeserialied.txt", FileMode.Open, FileAccess.Read, FileShare.Read ) )
	/// 				using ( PeekableBinaryReader reader = new PeekableBinaryReader( stream, llConnection.EncodingClass ) )
	/// 				{
	/// 					serializedNode = reader.ReadToEnd();
	/// 				}
	///
	///                 LLAssoc parameters = new LLAssoc();
	///				    parameters.Parse( serializedNode, new DeserializationParameters( timeZoneConverter ) );
	///				    parameters.Add( 0x1c );  // function code
	///				    parameters.Add( llConnection.SessionID );
	///				    parameters.Add( false );  // if true: it is access via GetHttpVariable()
	///
	///                 using ( LapiRequest requestDocument = new LapiHttpRequest( llConnection.Host,
    ///                         llConnection.HttpContentPort, llConnection.LivelinkWebCGI,
    ///                         null, null, false, false, parameters, File.Open( @"c:\mysourcedoc.doc", FileMode.Open, FileAccess.Read, FileShare.Read ),
    ///                         "mysourcedoc.doc", llConnection.EncodingClass,
    ///                         llConnection.ServerTimeZoneConverter, null ) )
	/// 			{
	///			        LLAssoc argumentList = new LLAssoc();
	///                     argumentList.Add( LLAPICommon.ArgumentNames.MimeType, "any" );
	///                     argumentList.Add( "messageback-version-number", 1 );  // Didn't work with .NET 1.1!
	///			        requestDocument.Parameters.Add( argumentList );
	///
	///                     using ( Stream infoStream = new MemoryStream() )
	///                     using ( PeekableBinaryReader infoReader = new PeekableBinaryReader( infoStream, llConnection.EncodingClass ) )
	///                     {
	///                         requestDocument.Send();
	///						LLResponseAssoc response = requestDocument.GetResponseAssoc();
	///
	///                         infoReader.Read(
	///                             infoStream,
	///						    (int) ( requestDocument.FileLength > int.MaxValue ?
	///							    int.MaxValue : requestDocument.FileLength ) );
	///
	/// 				        infoStream.Position = 0;
	///				        infoReader.DiscardBufferedData();
	/// 
	///				        // Check result as you need.
	///                         DocumentVersion version = new DocumentVersion( llConnection, infoReader, requestDocument, requestDocument.FileName, response );
	///                         Node node = new Node( llConnection, parameters, version );
	///					    node.Version = version;
	/// 				    }
	/// 				}
	/// 			}
	/// 		}
	/// 
	/// 		void GetVersionHistoryExample( Connection connection )
	/// 		{
	/// 			using ( Legacy::AlraVia.Livelink.Service.Core.Connection llConnection =
	/// 				connection.ConvertToConnection() )
	/// 			{
	/// 				LLAssoc parameters = new LLAssoc();
	/// 				parameters.Add( 0x43 );  // function code
	/// 				parameters.Add( llConnection.SessionID );
	/// 				parameters.Add( 120 );  // Node ID
	/// 				parameters.Add( -1 );  // Max number of returned versions
	/// 				parameters.Add( "api-getversion-number" );
	/// 				parameters.Add( "api-getversion-comment" );
	/// 				parameters.Add( "api-getversion-date" );
	/// 				parameters.Add( "api-getversion-owner" );
	/// 
	///                         using ( LapiRequest request = new LapiHttpRequest( llConnection.Host,
	///                                 llConnection.HttpContentPort, llConnection.LivelinkWebCGI,
	///                                 null, null, false, false, parameters, llConnection.EncodingClass,
	///                                 llConnection.ServerTimeZoneConverter, null ) )
	/// 			{
	/// 				request.Send();
	///                     LLResponseAssoc response = request.GetResponseAssoc();
	///
	/// 				// Check result as you need.
	///						string result = "----------\r\n";
	///						for ( int i = 0; response.VBT.Length > i; i++ )
	///						{
	///							result += "Version Number: " + (string) response.VBT[i]["Data"]["api-getversion-number"] + "\r\n";
	///							result += "Comment:        " + (string) response.VBT[i]["Data"]["api-getversion-comment"] + "\r\n";
	///							result += "RDate:          " + (string) response.VBT[i]["Data"]["api-getversion-date"] + "\r\n";
	///							result += "Owner Name:     " + (string) response.VBT[i]["Data"]["api-getversion-owner"] + "\r\n";
	///							result += "----------\r\n";
	///						}
	///						Console.WriteLine( result );
	/// 			}
	/// 		}
	/// 	}
	/// }
	/// </code>
    public abstract class LapiRequest
    {
        /// <summary>
        /// Closes the connection.
        /// </summary>
        /// <exception cref="LapiResponseException">An protocol error occurred while closing.</exception>
        public abstract void Close();

        /// <summary>
        /// Sends the request across the wire.
        /// </summary>
        /// <exception cref="LapiResponseException">An protocol error occurred while sending.</exception>
        public abstract void Send();


        /// <summary>
        /// Provides access to the serialized content of the Content Server response.
        /// </summary>
        /// <returns>An open reader that points to the first character of the response.</returns>
        /// <exception cref="LapiResponseException">A server error occurred while handling the request.</exception>
        protected abstract PeekableBinaryReader GetResponse();

        /// <summary>
        /// Constructs a new <see cref="LapiRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        protected LapiRequest( LLAssoc parameters, Encoding encoding, ServerTimeZoneConverter timeZoneConverter )
            : this( parameters, null, encoding, timeZoneConverter )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="LapiRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="fileData">The file content uploaded to the server within the request.</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        protected LapiRequest( LLAssoc parameters, Stream fileData, Encoding encoding, ServerTimeZoneConverter timeZoneConverter )
        {
            // All three are needed later (parameters for serialization, encoding for writers and
            // readers, the converter for dates), so a missing one fails here rather than in the
            // middle of a send.
            if ( parameters == null )
            {
                throw new ArgumentNullException( "parameters" );
            }

            if ( encoding == null )
            {
                throw new ArgumentNullException( "encoding" );
            }

            if ( timeZoneConverter == null )
            {
                throw new ArgumentNullException( "timeZoneConverter" );
            }

            m_parameters = parameters;
            // A null fileData means there is no upload; the stream is kept as given and is read
            // later by UploadFile and FileLength.
            m_fileData = fileData;
            m_encoding = encoding;
            m_timeZoneConverter = timeZoneConverter;
        }

        /// <summary>
        /// Gets the parameters of the response of from the request.
        /// </summary>
        /// <returns>An <see cref="LLResponseAssoc"/> instance containing the response parameters.</returns>
        /// <exception cref="LapiFunctionException">An error occurred while processing the function.</exception>
        /// <exception cref="LapiResponseException">An communication error occurred while handling the request.</exception>
        public LLResponseAssoc GetResponseAssoc()
        {
            // The using block disposes the reader once the assoc is parsed, so anything after the
            // assoc in the reply is discarded; OpenContent is the path for replies that carry
            // content.
            using ( PeekableBinaryReader streamReader = GetResponse() )
            {
                return GetResponseAssocInternal( streamReader );
            }
        }

        /// <summary>
        /// Gets the header of the response from the request. The response content is
        /// retrieved in a separate <see cref="ReadContentStream"/> instance, which must
        /// be disposed separately.
        /// </summary>
        /// <param name="contentStream">
        /// A <see cref="Stream"/> object that provides read-only access to the response content.
        /// </param>
        /// <returns>An <see cref="LLResponseAssoc"/> instance containing the response parameters.</returns>
        /// <exception cref="LapiFunctionException">An error occurred while processing the function.</exception>
        /// <exception cref="LapiResponseException">An communication error occurred while handling the request.</exception>
        public LLResponseAssoc OpenContent( out Stream contentStream )
        {
            // On success the reader is left open because its underlying stream becomes
            // contentStream; the caller then owns that stream and must dispose it.
            PeekableBinaryReader reader = GetResponse();
            try
            {
                LLResponseAssoc responseAssoc = GetResponseAssocInternal( reader );
                // contentStream bypasses the reader, so a character the reader has peeked but not
                // consumed would be missing from the content; that state is reported instead of
                // returning a shortened stream.
                if ( reader.IsPeeked )
                {
                    throw new InvalidOperationException( "Response reader must not remain with a peeked character after parsing response assoc." );
                }

                contentStream = reader.Stream;
                return responseAssoc;
            }
            catch
            {
                // Any failure, including a LapiFunctionException for a nonzero status, disposes
                // the reader, and the original exception is rethrown unchanged.
                if ( reader != null )
                {
                    reader.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Gets the parameters of the request.
        /// </summary>
        /// <value>An <see cref="LLAssoc"/> instance containing the request parameters.</value>
        public LLAssoc Parameters
        {
            // Returns the instance passed to the constructor, so arguments added to it before Send
            // are serialized with the request.
            get { return m_parameters; }
        }

        /// <summary>
        /// Gets a value indicating whether a file is uploaded to the Content Server.
        /// </summary>
        /// <value>
        /// <c>true</c> if a file stream has been given, otherwise <c>false</c>.
        /// </value>
        public bool FileUpload
        {
            // True exactly when a non-null file stream was passed to the constructor.
            get { return m_fileData != null; }
        }

        /// <summary>
        /// Gets the length of the file uploaded to the Content Server.
        /// </summary>
        /// <value>
        /// A non-negative long value.
        /// </value>
        public long FileLength
        {
            // Reads Stream.Length, so an upload stream must support Length; the HTTP request uses
            // this value in its Content-Length. Zero when there is no upload.
            get { return m_fileData == null ? 0 : m_fileData.Length; }
        }

        /// <summary>
        /// Gets the character set used for serialization and deserialization purposes.
        /// </summary>
        /// <value>A <see cref="Encoding"/> class, for example <see cref="System.Text.ASCIIEncoding"/>.</value>
        public Encoding Encoding
        {
            get { return m_encoding; }
        }

        /// <summary>
        /// Milliseconds allowed for establishing the connection; 0, the default, keeps the
        /// transport's own limit, which for the socket request means waiting indefinitely.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Milliseconds allowed for sending and receiving; 0 keeps the transport default.
        /// </summary>
        public int SendAndReceiveTimeout { get; set; }

        protected SerializationParameters SerializationParameters
        {
            // Created on first use and reused afterwards, always with the constructor's converter
            // and the DateOnlyWithZeroedTime style.
            get { return m_serializationParameters ?? (m_serializationParameters = new SerializationParameters(m_timeZoneConverter, DateTimeSerializationStyle.DateOnlyWithZeroedTime)); }
        }

        protected DeserializationParameters DeserializationParameters
        {
            // Also created lazily; it parses the dates in the reply with the same converter used
            // for sending.
            get { return m_deserializationParameters ?? ( m_deserializationParameters = new DeserializationParameters( m_timeZoneConverter ) ); }
        }

        /// <summary>
        /// Uploads the file by writing it on the output stream.
        /// </summary>
        /// <param name="outputStream">The output stream of the request.</param>
        protected void UploadFile( Stream outputStream )
        {
            // Without an upload stream nothing is written, so this call has no effect on a plain
            // request.
            if ( m_fileData != null )
            {
                // Transports call this between the parameter block and any trailer, so the file
                // bytes land at that point in the output.
                FileUtility.CopyStream( m_fileData, outputStream );
            }
        }

        /// <summary>
        /// Shared by GetResponseAssoc and OpenContent; it consumes only the serialized assoc at the
        /// head of the reply, and OpenContent relies on the reader standing right after it.
        /// </summary>
        private LLResponseAssoc GetResponseAssocInternal( PeekableBinaryReader streamReader )
        {
            LLResponseAssoc responseAssoc = new LLResponseAssoc();
            try
            {
                // Any exception from parsing, including I/O errors on the connection, becomes a
                // LapiResponseException that keeps the original as its inner exception.
                responseAssoc.Deserialize( streamReader, DeserializationParameters );
            }
            catch ( Exception e )
            {
                throw new LapiResponseException( e, "Error.DeserializingLLResponseFailed" );
            }

            // A status of zero means success; any other status raises a LapiFunctionException
            // carrying both the request parameters and the parsed reply, thrown outside the try so
            // it is not wrapped again.
            if ( 0 != responseAssoc.StatusLong )
            {
                throw new LapiFunctionException( m_parameters, responseAssoc );
            }

            return responseAssoc;
        }

        /// <summary>
        /// Lazy caches behind the SerializationParameters and DeserializationParameters properties;
        /// null until first use.
        /// </summary>
        private SerializationParameters m_serializationParameters;
        private DeserializationParameters m_deserializationParameters;

        private readonly LLAssoc m_parameters;
        private readonly Stream m_fileData;
        private readonly Encoding m_encoding;
        private readonly ServerTimeZoneConverter m_timeZoneConverter;
    }
}
