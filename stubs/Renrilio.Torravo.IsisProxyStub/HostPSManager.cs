// Stand-in for HostPSManager of the ISIS proxy stub. The scanner host hands it its main window
// and two pipe addresses: the sender connects to the launching application's pipe, the host
// listens on its own. When the launching application's end closes, LostStubConnection is raised
// once. Scanner drivers are not rebuilt: no scanner is connected, so none is loaded.
using System;
using System.ComponentModel;
using System.IO.Pipes;
using System.Threading;

namespace Renrilio.Torravo.IsisProxyStub
{
	public class HostPSManager
	{
		readonly ISynchronizeInvoke owner;
		NamedPipeClientStream sender;
		NamedPipeServerStream host;
		int loadedDrivers;

		public HostPSManager(ISynchronizeInvoke owner)
		{
			this.owner = owner;
		}

		public bool LoadConnectedScanners { get; set; }

		public event EventHandler LostStubConnection;

		public void InitializeSender(string address)
		{
			sender = new NamedPipeClientStream(".", PipeName(address), PipeDirection.InOut);
			// Throws TimeoutException when the launching application does not listen.
			sender.Connect(5000);
			var watch = new Thread(WatchSender) { IsBackground = true };
			watch.Start();
		}

		public void InitializeHost(string address)
		{
			host = new NamedPipeServerStream(PipeName(address), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
			host.BeginWaitForConnection(r => { try { host.EndWaitForConnection(r); } catch (ObjectDisposedException) { } }, null);
			if (LoadConnectedScanners)
			{
				// No scanner device is connected to this machine, so the count stays 0.
				PixThunkTracer.Trace.Info("Connected scanners loaded: {0}", loadedDrivers);
			}
		}

		public void UnloadDrivers()
		{
			PixThunkTracer.Trace.Info("Drivers unloaded: {0}", loadedDrivers);
			loadedDrivers = 0;
		}

		void WatchSender()
		{
			var buffer = new byte[256];
			try
			{
				while (sender.Read(buffer, 0, buffer.Length) > 0)
				{
				}
			}
			catch (Exception)
			{
			}
			EventHandler handler = LostStubConnection;
			if (handler != null)
			{
				// Raised on the main window's thread, which owns the message loop.
				owner.BeginInvoke(handler, new object[] { this, EventArgs.Empty });
			}
		}

		static string PipeName(string address)
		{
			// "net.pipe://localhost/app42" names the pipe "app42".
			return new Uri(address).AbsolutePath.Trim('/');
		}
	}
}
