using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// The cluster node worker ("DrabeTixClusterNode.exe") that the Load Manager's agent starts for
	/// each configured node: -service=type -assembly=dll -url=agentUrl -guid=nodeGuid -instance=N.
	/// It hosts the service type in its ClusterNode, registers the node with the agent and serves
	/// the node's operations on this thread's message loop until the node is closed.
	/// </summary>
	internal static class ClusterNodeProgram
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(ClusterNodeProgram));

		[STAThread]
		private static int Main()
		{
			Thread.CurrentThread.Name = "Main";
			RollingFileTraceListener file = new RollingFileTraceListener();
			file.Name = "file";
			file.File = Path.Combine(TraceManager.RootPath, "DrabeTixClusterNode/DrabeTixClusterNode.log");
			file.ActivateOptions();
			((Tracer)TraceManager.RootTracer).Listeners.Add(file);
			ClusterNodeSettings settings = new ClusterNodeSettings();
			settings.ServiceType = CommandLineArguments.Parameters["service"];
			settings.Assembly = CommandLineArguments.Parameters["assembly"];
			settings.AgentUrl = CommandLineArguments.Parameters["url"];
			settings.Guid = new Guid(CommandLineArguments.Parameters["guid"]);
			settings.Instance = Convert.ToInt32(CommandLineArguments.Parameters["instance"]);
			settings.UseIpcChannel = settings.AgentUrl.StartsWith("ipc:");

			TrustedChannels.RegisterTcpChannel(0);
			if (settings.UseIpcChannel)
			{
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
				IDictionary properties = new Hashtable();
				properties["portName"] = settings.Guid.ToString();
				ChannelServices.RegisterChannel(new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
			}

			// The node's work (the service object's Init, Close and calls) is marshalled onto the
			// thread of this control.
			Control synchronizer = new Control();
			synchronizer.CreateControl();
			IntPtr handle = synchronizer.Handle;
			ClusterNode.Synchronizer = synchronizer;
			ClusterNode node = ClusterNode.TheClusterNode;
			node.ShutdownEvent += delegate { synchronizer.BeginInvoke(new MethodInvoker(System.Windows.Forms.Application.ExitThread)); };
			try
			{
				node.Init(settings);
				((INotifyClusterNode)Activator.GetObject(typeof(INotifyClusterNode), settings.AgentUrl)).RegisterClusterNode(node.Url, settings.Guid);
			}
			catch (Exception e)
			{
				trace.WriteError(new Exception(string.Format("ClusterNode {0}: start failed.", settings.Name), e));
				Console.Error.WriteLine(e);
				return 1;
			}
			System.Windows.Forms.Application.Run();
			TraceManager.Shutdown();
			return 0;
		}
	}
}
