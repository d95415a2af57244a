/*
 * Base class that runs a server in a child process and talks to it through .NET Remoting.
 * GetServer marshals this object and starts the executable named by the subclass, passing the
 * proxy URL and extra parameters on the command line. It then blocks until the child calls
 * ProcessReady with the URL of its service object. SetTimer arms a one-shot timer whose callback
 * kills the child and sets timeoutOccured, which subclasses inspect after a failed call.
 * DisposeServer tears the child down so the next GetServer starts a new one, and the object
 * sponsors its own remoting lease until disposed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Server;
using Microsoft.Win32;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Agent class for hosting server processes.
    /// </summary>
    public abstract class Proxy : MarshalByRefObject,
                                  IServerProxyCallback,
                                  ISponsor,
                                  IDisposable
    {
        #region Inner types

        /// <summary>
        /// Handles debug traces
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Proxy));

        /// <summary>
        /// Defines the timeout until which the server process has to call back that is ready
        /// </summary>
        private static TimeSpan serverReadyTimeout = TimeSpan.FromSeconds(30);

        #endregion

        /// <summary>
        /// Extraction timeout.
        /// </summary>
        private TimeSpan timeout = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Created lazily by SetTimer and disposed by DisposeServer; there is one timer per
        /// instance, so only one call at a time can be timed.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Number of extraction retries in case of extraction server crashes.
        /// </summary>
        protected int retries = 1;
        /// <summary>
        /// Working counter that subclasses reload from retries at the start of each call and
        /// decrement on each attempt.
        /// </summary>
        protected int retryCount = 0;

        /// <summary>
        /// Pages until extraction server process gets killed to avoid memory leaks. 0 means never.
        /// </summary>
        protected int resetCycle = 0;

        /// <summary>
        /// Counter of number pages since last cleanup.
        /// </summary>
        protected int pagesSinceLastReset = 0;

        /// <summary>
        /// Server process object.
        /// </summary>
        protected Process serverProcess = null;

        /// <summary>
        /// Server instance.
        /// </summary>
        private IDisposable server = null;

        /// <summary>
        /// ObjRef of the marshaled proxy.
        /// </summary>
        private ObjRef objref = null;

        /// <summary>
        /// The uri of the Proxy.
        /// </summary>
        private string objuri = null;

        /// <summary>
        /// Path to the channel where all servers are registered to.
        /// </summary>
        private static string channelUrl = string.Empty;


        /// <summary>
        /// Is set by timeout timer, indicating the timeout has occured.
        /// </summary>
        protected bool timeoutOccured = false;

        /// <summary>
        /// Initialize static stuff.
        /// </summary>
        static Proxy()
        {
            // create remoting channel
            channelUrl = RemotingChannel.RegisterChannel();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Proxy()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="retries">Number of calls to retry.</param>
        public Proxy(int retries)
        {
            // Goes through the setter, so values outside 0 to 10 throw
            // ArgumentOutOfRangeException.
            this.Retries = retries;
        }

        /// <summary>
        /// Gets the server instance. If not existend, server gets initialized.
        /// </summary>
        /// <returns></returns>
        protected IDisposable GetServer()
        {
            // A process is started only when none is recorded; after DisposeServer or a failed
            // start serverProcess is null again, and the next call launches a new one.
            if (null == serverProcess)
            {
                // Marshal object for argument to server process
                if (null == objref)
                {
                    // Marshaled once per instance and reused across server restarts; the GUID
                    // keeps several proxies in one process from sharing a URI.
                    objuri = string.Format("{0}.{1}", GetType().FullName, Guid.NewGuid().ToString());
                    objref = RemotingServices.Marshal(this, objuri);
                }

                // Get fully qualified url to proxy
                Uri exUri = new Uri(channelUrl);
                // Scheme and port come from the channel registered in the static constructor, and
                // the host is fixed to the loopback address so the child connects locally.
                string baseUrl = string.Format("{0}://127.0.0.1:{1}", exUri.Scheme, exUri.Port);
                string proxyUrl = string.Format("{0}/{1}", baseUrl, objuri);

                trace.WriteFine(string.Format("Proxy object marshaled, uri={0}.", proxyUrl));

                // Build command line to start application
                string fileName = this.ServerProcessPath;
                // The child receives this process id so it can watch for its exit, and the proxy
                // URL so it can call ProcessReady on this object.
                string arguments = string.Format("-parentProcessId:{0} -proxyUrl:{1} {2}",
                                                 Process.GetCurrentProcess().Id.ToString(),
                                                 proxyUrl,
                                                 ProcessParameters);
                // Reset before the start so a signal left from an earlier server cannot satisfy
                // the wait below.
                syncServerReady.Reset();
                try
                {
                    // If managed executable:
                    // Start application using ProcessStartInfo
                    // This allows us to hide the command window
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = fileName;
                    psi.Arguments = arguments;
                    // The working directory is the executable's folder, so relative paths used by
                    // the server resolve there.
                    psi.WorkingDirectory = Path.GetDirectoryName(fileName);
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.CreateNoWindow = true;
                    serverProcess = Process.Start(psi);

                    trace.WriteFine(string.Format("Starting server process succeeded: {0} {1}", fileName, arguments));
                }
                catch (Exception ex)
                {
                    Exception exception = new Exception(string.Format("Starting server failed: {0} {1}", fileName, arguments), ex);
                    trace.WriteFine(exception.Message, exception);
                    // A failed start leaves serverProcess null, so a later call tries again.
                    throw exception;
                }
                // Waits up to 30 seconds for ProcessReady. On time-out the child is killed and
                // forgotten, so the next call starts over.
                if (false == syncServerReady.WaitOne(serverReadyTimeout, false))
                {
                    try
                    {
                        if (!serverProcess.HasExited) serverProcess.Kill();
                        serverProcess.Close();
                    }
                    catch (Exception e)
                    {
                        trace.WriteError("Killing server failed.", e);
                    }
                    serverProcess = null;
                    Exception exception = new Exception("Starting server process failed, server did not response in time.");
                    trace.WriteError(exception.Message, exception);
                    throw exception;
                }
            }

            // server was set by ProcessReady on a remoting thread; when a process was already
            // running, this returns the object from that process.
            return server;
        }

        /// <summary>
        /// Releases extraction allocated resources.
        /// </summary>
        public void Dispose()
        {
            // Set first so Renewal stops extending the lease from this point on.
            disposed = true;
            DisposeServer();

            try
            {
                if (objref != null) RemotingServices.Unmarshal(objref);
                objref = null;
            }
            catch (Exception e)
            {
                trace.WriteError("Unmarshaling proxy object failed.", e);
            }
        }

        /// <summary>
        /// Releases extraction allocated resources.
        /// </summary>
        protected void DisposeServer()
        {
            // Reset timer
            SetTimer(false);
            // SetTimer(false) above creates the timer if none exists, so it is never null here;
            // the next SetTimer creates a new one.
            timer.Dispose();
            timer = null;

            if (server != null)
            {
                try
                {
                    // Asks the child to shut itself down over remoting. If that call fails, the
                    // child is unreachable and is killed instead unless it has already exited.
                    server.Dispose();
                    trace.WriteFine("Recognition server disposed successfully.");
                }
                catch
                {
                    // nicht annehmen, wenn der Prozess vorher abgestuerzt ist
                    try
                    {
                        if (serverProcess.HasExited) trace.WriteFine("Killing server not necessary, server process already exited.");
                        else
                        {
                            serverProcess.Kill();
                            trace.WriteFine("Server killed.");
                        }
                    }
                    catch (Exception e)
                    {
                        trace.WriteError("Killing server failed.", e);
                    }
                }
            }

            try
            {
                // Releases the local Process handle, whether the child ended through Dispose, a
                // kill or on its own.
                if (serverProcess != null) serverProcess.Close();
            }
            catch (Exception e)
            {
                trace.WriteError("Closing server failed.", e);
            }

            // Both references are cleared so GetServer starts a fresh process next time.
            server = null;
            serverProcess = null;
        }

        /// <summary>
        /// Signalled by ProcessReady and awaited by GetServer. It is a manual-reset event, so the
        /// signal stays set until GetServer resets it before the next start.
        /// </summary>
        ManualResetEvent syncServerReady = new ManualResetEvent(false);
        /// <summary>
        /// Read by Renewal; once true, the lease is no longer extended.
        /// </summary>
        bool disposed = false;

        #region IServerProxyCallback Members

        /// <summary>
        /// Notifies the proxy that the server ist ready.
        /// </summary>
        /// <param name="url"></param>
        public void ProcessReady(string url)
        {
            trace.WriteFine(string.Format("Process ready"));
            // Get object of server process to actually use on extraction.
            server = (IDisposable)Activator.GetObject(typeof(IDisposable), url);
            // Wakes GetServer. server is assigned before this, so the waiting thread sees it.
            syncServerReady.Set();
        }

        #endregion

        #region Properties

        protected abstract String ProcessParameters { get; }
        protected abstract String ServerProcessPath { get; }

        /// <summary>
        /// Gets or sets retries.
        /// </summary>
        public int Retries
        {
            get { return retries; }
            set
            {
                // Accepts 0 to 10 inclusive; for example, 3 gives up to four attempts per
                // ExtractionProxy call.
                if (value < 0 || value > 10)
                    throw new ArgumentOutOfRangeException("retries", "Retries must be in the range 0 to 10");
                retries = value;
            }
        }

        /// <summary>
        /// Gets or sets cleanup cycle.
        /// </summary>
        public int ResetCycle
        {
            get { return resetCycle; }
            // Not validated; zero or a negative value disables the periodic reset, because
            // subclasses act only when resetCycle > 0.
            set { resetCycle = value; }
        }

        /// <summary>
        /// Gets or sets the extraction timeout. If zero, no timeout is used.
        /// </summary>
        public TimeSpan Timeout
        {
            get { return timeout; }
            // Read when SetTimer arms the timer, so a change applies from the next timed call.
            set { timeout = value; }
        }

        #endregion

        /// <summary>
        /// Sets the extraction timer on or off.
        /// </summary>
        /// <param name="on"></param>
        protected void SetTimer(bool on)
        {
            // Every call clears the flag, so it only reports a timeout that fired since the last
            // SetTimer.
            timeoutOccured = false;
            if (timer == null) timer = new System.Threading.Timer(TimerCallback);
            // A due time with a period of -1 ms fires once, and -1 for both values disarms the
            // timer. With the default 10 minutes, the callback fires 10 minutes after
            // SetTimer(true) unless SetTimer(false) comes first.
            if (on && timeout != TimeSpan.Zero)
                timer.Change(timeout, TimeSpan.FromMilliseconds(-1));
            else timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Timer callback. Kills extraction process in case of timeout occured and sets a flag to mark the timeout.
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            // Runs on a thread-pool thread while the remote call is blocked. Killing the child
            // makes that call fail, so the caller's catch finds the flag set.
            try
            {
                if (serverProcess.HasExited) trace.WriteFine("Killing server not necessary, server process already exited.");
                else
                {
                    serverProcess.Kill();
                    trace.WriteFine("Timeout, server killed.");
                }
            }
            catch (Exception exception)
            {
                trace.WriteError("Timeout, server cannot be killed.", exception);
            }
            // Set even when killing failed, so the caller still reports a timeout.
            timeoutOccured = true;
        }

        public override object InitializeLifetimeService()
        {
            // Registers this object as sponsor of its own lease, so the child can keep calling
            // back to it past the default lease time.
            ILease lease = (ILease)base.InitializeLifetimeService();
            lease.Register(this);
            return lease;
        }

        #region ISponsor Members

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public TimeSpan Renewal(ILease lease)
        {
            // Zero lets the lease lapse after Dispose; otherwise the lease is renewed for its
            // sponsorship timeout.
            if (disposed) return TimeSpan.Zero;
            return lease.SponsorshipTimeout;
        }

        #endregion
    }

    /// <summary>
    /// Registers one remoting channel for the process and reports its URL; Proxy and Stub both call
    /// it from their static constructors.
    /// </summary>
    public class RemotingChannel
    {
        #region Inner types

        /// <summary>
        /// Handles debug traces
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Proxy));

        #endregion

        /// <summary>
        /// Only for legacy mode for some companies.
        /// </summary>
        private static bool useIpcChannel = false;

        /// <summary>
        /// Path to the channel where all servers are registered to.
        /// </summary>
        private static string channelUrl = string.Empty;

        /// <summary>
        /// Register the remoting channel which should be used for communication between Client and Server.
        /// </summary>
        /// <returns>ChannelPath.</returns>
        public static string RegisterChannel()
        {
            // create remoting channel
            try
            {
                // Reads a machine-wide registry value. Only a nonzero DWORD selects IPC; anything
                // else, including a missing value, selects TCP.
                object ipc = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\AlraVia\Capture Document Reader", "UseIpcChannelForModulesServer", null);

                if (ipc != null && ipc is int && (int)ipc != 0)
                    useIpcChannel = true;

                if (useIpcChannel)
                {
                    RegisterIpcChannel();
                    IpcChannel channel = ChannelServices.GetChannel("ipc") as IpcChannel;
                    ChannelDataStore cds = (ChannelDataStore)channel.ChannelData;
                    string[] uris = cds.ChannelUris;
                    // The first URI of the channel is kept; GetServer and Stub use only its scheme
                    // and port.
                    channelUrl = uris[0];
                }
                else
                {
                    TrustedChannels.RegisterTcpChannel(0); // port 0 automatically picks an available port

                    TcpChannel channel = ChannelServices.GetChannel("tcp") as TcpChannel;
                    ChannelDataStore cds = (ChannelDataStore)channel.ChannelData;
                    string[] uris = cds.ChannelUris;
                    channelUrl = uris[0];
                }
            }
            catch (Exception exc)
            {
                // Failures are logged and not rethrown, so the URL returned is whatever was stored
                // before, which is initially empty.
                trace.WriteError(string.Format("Registering {0} channel failed.", useIpcChannel ? "IPC" : "TCP"), exc);
            }
            return channelUrl;
        }

        /// <summary>
        /// Needed for older Versions of Windows.
        /// </summary>
        public static void RegisterIpcChannel()
        {
            // create remoting channel
            IpcChannel channel = ChannelServices.GetChannel("ipc") as IpcChannel;
            // An existing IPC channel is reused, so repeated calls register only one.
            if (null == channel)
            {
                // Create a new channel if not initialized yet
                string channelName = string.Format("localhost:{0}", Guid.NewGuid().ToString());

                BinaryServerFormatterSinkProvider serverFormatterSinkProvider = new BinaryServerFormatterSinkProvider();
                // Full type filtering lets object references, such as the marshaled Proxy, pass
                // through the binary formatter.
                serverFormatterSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                BinaryClientFormatterSinkProvider clientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();

                IDictionary properties = new Hashtable();
                // The GUID-based port name keeps the channels of different processes from
                // colliding.
                properties["portName"] = channelName;
                properties["typeFilterLevel"] = "Full";
                properties["priority"] = "0";
                using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
                {
                    // Only the current Windows account is authorized to connect to this channel.
                    properties["authorizedGroup"] = currentIdentity.Name;
                }
                channel = new IpcChannel(properties, clientFormatterSinkProvider, serverFormatterSinkProvider);
                ChannelServices.RegisterChannel(channel, false);
            }
        }
    }
}
