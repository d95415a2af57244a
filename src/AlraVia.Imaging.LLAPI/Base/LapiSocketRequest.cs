/*
 * Carries a LapiRequest over a raw TCP connection. Send connects with an optional timeout, then
 * writes a fixed eight-byte header frame, the serialized parameters as encoded text, and any
 * upload file, all on one NetworkStream. GetResponse wraps that same stream in a buffered peekable
 * reader, checks a nine-byte reply header and returns the reader positioned after it. Each
 * instance sends only once, because the TcpClient field doubles as the already-sent flag, and
 * Close releases the stream and the client. Connect, SendHeader and SendParameters are virtual,
 * and the client and stream are exposed to subclasses, so each step can be replaced on its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AlraVia.Utility;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// A <see cref="LapiRequest"/> created using TCP/IP sockets.
    /// </summary>
    public class LapiSocketRequest : LapiRequest
    {
        /// <summary>
        /// Constructs a new <see cref="LapiSocketRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// <param name="hostName">The host name or IP address where the Content Server instance is running.</param>
        /// <param name="port">The port the socket is connecting to.</param>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        /// <exception cref="ArgumentNullException"><paramref name="hostName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The port number is invalid.</exception>
        public LapiSocketRequest( string hostName, int port, LLAssoc parameters, Encoding encoding, ServerTimeZoneConverter timeZoneConverter )
            : this( hostName, port, parameters, null, encoding, timeZoneConverter )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="LapiSocketRequest"/> instance using the provided
        /// arguments.
        /// </summary>
        /// <param name="hostName">The host name or IP address where the Content Server instance is running.</param>
        /// <param name="port">The port the socket is connecting to.</param>
        /// <param name="parameters">The serializable parameters for the request (including function code).</param>
        /// <param name="fileData">The file content uploaded to the server within the request.</param>
        /// <param name="encoding">The character set used for serialization and deserialization purposes.</param>
        /// <param name="timeZoneConverter">The time zone conversion used for serialization and deserialization purposes.</param>
        /// <exception cref="ArgumentNullException"><paramref name="hostName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The port number is invalid.</exception>
        public LapiSocketRequest( string hostName, int port, LLAssoc parameters, Stream fileData, Encoding encoding, ServerTimeZoneConverter timeZoneConverter )
            : base( parameters, fileData, encoding, timeZoneConverter )
        {
            // Checked at construction so that a missing host or a port outside 0 to 65535 fails
            // before any connection attempt.
            if ( hostName == null )
            {
                throw new ArgumentNullException( "hostName" );
            }
            if ( port < 0 || port > 65535 )
            {
                throw new ArgumentOutOfRangeException( "port", port, null );
            }

            m_hostName = hostName;
            m_port = port;
        }

        /// <summary>
        /// Gets the host name where the TCP/IP socket is connected to.
        /// </summary>
        public string HostName
        {
            get { return m_hostName; }
        }

        /// <summary>
        /// Gets the port the TCP/IP socket is connected to.
        /// </summary>
        public int Port
        {
            get { return m_port; }
        }

        /// <summary>
        /// Sends a request to the Content Server instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">The request is been already sent.</exception>
        /// <exception cref="LapiResponseException">An protocol error occurred while sending.</exception>
        public override void Send()
        {
            // A non-null client means Connect has already run, even if it failed afterwards, so
            // each instance can send only once.
            if ( m_tcpClient != null )
            {
                throw new InvalidOperationException( "The request has been already sent. You have to use a new object for another request." );
            }

            // The order matters: the server reads the header, the parameters and the file bytes
            // from one stream in this sequence.
            Connect();
            SendHeader();
            SendParameters();
            if ( FileUpload )
            {
                UploadFile( m_networkStream );
            }
        }

        /// <summary>
        /// Connects to the Content Server instance by invoking a TCP/IP socket.
        /// </summary>
        protected virtual void Connect()
        {
            // The connection is opened asynchronously only so that the wait below can be bounded;
            // the calling thread still blocks until it completes or times out.
            IAsyncResult asyncResult;
            using ( ManualResetEvent waitEvent = new ManualResetEvent( false ) )
            {
                m_tcpClient = new TcpClient();
                // The wait handle is passed as the async state; ConnectionCompleted sets it when
                // the attempt ends, whether it succeeded or not.
                asyncResult = m_tcpClient.BeginConnect( m_hostName, m_port, ConnectionCompleted, waitEvent );
                // A ConnectionTimeout of 0 waits indefinitely; otherwise, for example after 5000
                // ms without completion, the timeout exception is thrown and leaving the using
                // block disposes the event.
                if ( !waitEvent.WaitOne( ConnectionTimeout != 0 ? ConnectionTimeout : Timeout.Infinite, false ) )
                {
                    throw new LapiResponseException( "Error.ConnectionTimeout", m_hostName, m_port,
                        ConnectionTimeout );
                }
            }

            // Reached only after the callback has signalled; EndConnect rethrows any error from
            // the connection attempt, such as a refused connection.
            m_tcpClient.EndConnect( asyncResult );
            if ( SendAndReceiveTimeout != 0 )
            {
                // One value sets both directions; 0 keeps the client's defaults.
                m_tcpClient.ReceiveTimeout = m_tcpClient.SendTimeout = SendAndReceiveTimeout;
            }

            // This stream carries every write in Send and every read in GetResponse.
            m_networkStream = m_tcpClient.GetStream();
        }

        /// <summary>
        /// Callback for <see cref="Connect"/>.
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> instance representing the running connection.</param>
        protected virtual void ConnectionCompleted( IAsyncResult result )
        {
            try
            {
                ( (EventWaitHandle) result.AsyncState ).Set();
            }
            catch ( ObjectDisposedException )
            {
                // The connection attempt timed out and the wait handle was already released.
            }
        }

        /// <summary>
        /// Sends the request header.
        /// </summary>
        protected virtual void SendHeader()
        {
            // Eight bytes are sent; the two zero bytes at index 4 and 5 stay as written.
            byte[] relayBuffer = { kSoh, 0x00, kOpenRequest, kLLIConnectId, 0x00, 0x00, kStx, kEot };
            // The size byte at index iSize is taken from the array itself, so it equals 8 and
            // would track any change to the frame.
            relayBuffer[iSize] = (byte) relayBuffer.Length;
            m_networkStream.Write( relayBuffer, 0, relayBuffer.Length );
        }

        /// <summary>
        /// Sends the serializable parameters of the request.
        /// </summary>
        protected virtual void SendParameters()
        {
            // The writer is flushed but not disposed, because disposing a StreamWriter closes its
            // underlying stream, which is still needed for the file upload and the response.
            StreamWriter streamWriter = new StreamWriter( m_networkStream, Encoding );
            Parameters.Serialize( streamWriter, SerializationParameters );
            streamWriter.Flush();
        }

        /// <summary>
        /// Provides access to the serialized content of the Content Server response.
        /// </summary>
        /// <returns>An open reader that points to the first character of the response.</returns>
        /// <exception cref="LapiResponseException">A server error occurred while handling the request.</exception>
        protected override PeekableBinaryReader GetResponse()
        {
            // Buffering is layered over the network stream for the peekable reader; the reader is
            // returned to the caller, which disposes it.
            PeekableBinaryReader streamReader =
                new PeekableBinaryReader( new BufferedStream( m_networkStream ), Encoding );

            // Response
            byte[] buffer = new byte[kResponseLength];
            // The reply must start with exactly nine bytes, with byte iSize equal to 9 and byte
            // iData equal to kSoh; anything else is reported as an unexpected response.
            int readCount = streamReader.Read( buffer, 0, kResponseLength );
            if ( readCount != kResponseLength || buffer[iSize] != kResponseLength || buffer[iData] != kSoh )
            {
                // The message lists only the bytes actually read, so a short read shows fewer than
                // nine values.
                throw new LapiResponseException( "Error.UnexpectedServerResponse",
                    FormatResponseHeader( buffer, readCount ) );
            }

            return streamReader;
        }

        /// <summary>
        /// Formats the bytes as lowercase two-digit hex joined by ", ", so { 0x01, 0x09 } gives
        /// "0x01, 0x09"; the StringBuilder is returned as a substitution value whose ToString
        /// yields that text.
        /// </summary>
        private static object FormatResponseHeader( byte[] buffer, int length )
        {
            StringBuilder result = new StringBuilder();
            for ( int i = 0; i < length; i++ )
            {
                if ( i > 0 )
                {
                    result.Append( ", " );
                }
                result.AppendFormat( "0x{0:x2}", buffer[i] );
            }
            return result;
        }

        /// <summary>
        /// Closes the TCP/IP socket.
        /// </summary>
        public override void Close()
        {
            // Either field can be null if Send was never called or failed before creating it,
            // hence the checks; the stream is closed before its client.
            if ( m_networkStream != null )
                m_networkStream.Close();

            if ( m_tcpClient != null )
                m_tcpClient.Close();
        }

        /// <summary>
        /// These accessors let a subclass that overrides Connect install its own client and stream
        /// for the remaining steps.
        /// </summary>
        protected TcpClient TcpClient
        {
            get { return m_tcpClient; }
            set { m_tcpClient = value; }
        }

        protected NetworkStream NetworkStream
        {
            get { return m_networkStream; }
            set { m_networkStream = value; }
        }

        private readonly string m_hostName;
        private readonly int m_port;

        private TcpClient m_tcpClient;
        private NetworkStream m_networkStream;

        private const byte kOpenRequest = 0x01;
        private const byte kLLIConnectId = 0x03;
        private const byte kSoh = 0x01;
        private const byte kStx = 0x02;
        private const byte kEot = 0x04;
        private const int iSize = 0x01;
        private const int iData = 0x07;
        /// <summary>
        /// iSize and iData are byte indexes into a frame, and kResponseLength is the expected size
        /// of the reply header.
        /// </summary>
        private const int kResponseLength = 0x09;
    }
}
