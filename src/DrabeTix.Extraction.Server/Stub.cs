/*
 * Runs inside the server process and completes the start-up handshake that Proxy.GetServer waits
 * for. The constructor watches the parent process on a background thread and marshals the service
 * object under the URI "Service". It then forwards the object's Disposed event and calls the
 * parent's ProcessReady with the service URL. The watchdog checks once a minute and kills this
 * process when the parent has exited, so orphaned servers do not linger.
 */
using System;
using System.IO;
using DrabeTix.Extraction.Server;
using System.Threading;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Microsoft.Win32;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Stub class for server processes.
    /// </summary>
    public class Stub
    {
        #region Inner types

        /// <summary>
        /// Handles debug traces
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Stub));


        #endregion

        /// <summary>
        /// Event indicating that the stub has been disposed.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Parent process.
        /// </summary>
        private Process parentProcess;

        /// <summary>
        /// Path to the channel where all servers are registered to.
        /// </summary>
        private static string channelUrl = string.Empty;

        /// <summary>
        /// Initialize static stuff.
        /// </summary>
        static Stub()
        {
            // create remoting channel
            channelUrl = RemotingChannel.RegisterChannel();
        }

        /// <summary>
        /// Creates a new stub instance.
        /// </summary>
        /// <param name="proxyUrl">Url of the server proxy object.</param>
        /// <param name="parentProcessId">The pid of parent process.</param>
        /// <param name="serviceObject">The actual server application.</param>
        /// <param name="marshalAsType">Type to marshal as, type specified must inherit from MarshalByRefObject.</param>
        public Stub(string proxyUrl, int parentProcessId, MarshalByRefObject serviceObject, Type marshalAsType)
        {
            // Attach to parent process.
            parentProcess = Process.GetProcessById(parentProcessId);
            // A background thread, so the watchdog never keeps the process alive on its own.
            Thread t = new Thread(MonitorParentProcess);
            t.IsBackground = true;
            t.Start();

            // Create and marshal server
            ObjRef serverObjRef = RemotingServices.Marshal(serviceObject, "Service", marshalAsType);

            trace.WriteFine(string.Format("Server object marshaled, uri={0}.", serverObjRef.URI));

            // Hook to certain events of server app
            ((IServer)serviceObject).Disposed += new EventHandler(server_Disposed);

            // Notify Parent
            try
            {
                // Get reference of parent process Proxy object
                IServerProxyCallback parent = (IServerProxyCallback)Activator.GetObject(typeof(IServerProxyCallback), proxyUrl);
                // Now build url to server app
                Uri exUri = new Uri(channelUrl);
                // Uses this process's own channel scheme and port with the "Service" URI marshaled
                // above; the two names must match.
                string baseUrl = string.Format("{0}://127.0.0.1:{1}", exUri.Scheme, exUri.Port);
                string serverUrl = string.Format("{0}/Service", baseUrl);

                // Notify parent process that the server is ready
                parent.ProcessReady(serverUrl);
            }
            catch (Exception e)
            {
                // Only logged; the parent then stops waiting after its ready timeout and kills
                // this process.
                trace.WriteError("Sending response to client failed.", e);
            }
        }

        private void server_Disposed(object sender, EventArgs e)
        {
            OnDisposed();
        }

        private void OnDisposed()
        {
            try
            {
                // Handler exceptions are caught and logged so they do not escape into the server's
                // dispose path or the watchdog thread.
                if (Disposed != null) Disposed(this, new EventArgs());
            }
            catch (Exception e)
            {
                trace.WriteError("Disposing server failed.", e);
            }
        }

        private void MonitorParentProcess()
        {
            while (true)
            {
                // The parent's exit is noticed up to about one minute late.
                Thread.Sleep(TimeSpan.FromMinutes(1));
                try
                {
                    if (parentProcess.HasExited)
                    {
                        try
                        {
                            // kill myself
                            Process.GetCurrentProcess().Kill();
                        }
                        catch (Exception e)
                        {
                            trace.WriteError("Client process exited unexpected, killing myself failed.", e);
                            // If the process cannot kill itself, Disposed is raised so the hosting
                            // code can shut down. The loop keeps running and repeats this every
                            // minute while the parent stays gone.
                            OnDisposed();
                        }
                    }
                    else continue;
                }
                catch { }
            }
        }
    }
}
