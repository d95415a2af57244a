using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Remoting;
using DrabeTix.Extraction.Server;

namespace DrabeTix.Module.Server
{
    // Not in the first commit: the module server's remoting parts, written from their callers
    // (Program here, the ImageToPdf engines and their proxy in 081). The stub, the synchronizer
    // and the proxy that starts the server process are those of the extraction server (148),
    // which the names below hand on to.

    /// <summary>
    /// A module hosted by the module server.
    /// </summary>
    public interface IServer : DrabeTix.Extraction.Server.IServer
    {
    }

    /// <summary>
    /// A module that runs its calls on the server's main thread.
    /// </summary>
    public interface ISetSynchronizer
    {
        ISynchronizeInvoke Synchronizer { set; }
    }

    public class Synchronizer2 : DrabeTix.Extraction.Server.Synchronizer2
    {
    }

    public class Stub : DrabeTix.Extraction.Server.Stub
    {
        public Stub(string proxyUrl, int parentProcessId, MarshalByRefObject serviceObject, Type marshalAsType)
            : base(proxyUrl, parentProcessId, serviceObject, marshalAsType)
        {
        }
    }

    public delegate void NoArgsDelegate();
    public delegate void Args1Delegate<T1>(T1 arg1);
    public delegate void Args3Delegate<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void Args5Delegate<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
    public delegate TResult RetArgs2Delegate<TResult, T1, T2>(T1 arg1, T2 arg2);

    /// <summary>
    /// Hosts the inner module <typeparamref name="T"/> in the module server; calls come in by
    /// remoting and are handed to the synchronizer's thread.
    /// </summary>
    public abstract class RemoteSynchronizedModule<T> : MarshalByRefObject, IServer, ISetSynchronizer, IDisposable
    {
        public event EventHandler Disposed;

        protected ISynchronizeInvoke synchronizer;
        private T innerModule;
        private bool created;

        public ISynchronizeInvoke Synchronizer
        {
            set { synchronizer = value; }
        }

        protected T GetInnerModule()
        {
            if (!created)
            {
                innerModule = (T)Activator.CreateInstance(typeof(T), true);
                created = true;
            }
            return innerModule;
        }

        /// <summary>
        /// Disposes the inner module on the synchronizer's thread and tells the stub, which ends
        /// the server. The call returns before that, so the client is not cut off.
        /// </summary>
        public void Dispose()
        {
            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.BeginInvoke(new NoArgsDelegate(Dispose), null);
                return;
            }

            if (created && innerModule is IDisposable)
                ((IDisposable)innerModule).Dispose();
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// Starts the module server with the module <typeparamref name="T"/> and gives the client
    /// its remote object.
    /// </summary>
    public class Proxy<T> : Proxy, IServerProxyCallback where T : class
    {
        private string serverUrl;

        void IServerProxyCallback.ProcessReady(string url)
        {
            serverUrl = url;
            ProcessReady(url);
        }

        protected new T GetServer()
        {
            base.GetServer();
            return (T)RemotingServices.Connect(typeof(T), serverUrl);
        }

        protected bool HasServer
        {
            get { return serverProcess != null; }
        }

        protected override string ProcessParameters
        {
            get { return string.Format("\"-impl:{0}\"", typeof(T).AssemblyQualifiedName); }
        }

        protected override string ServerProcessPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Proxy<T>).Assembly.Location), "DrabeTixModuleServer.exe"); }
        }
    }
}
