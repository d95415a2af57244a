using System;
using System.Xml;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Provides handling of LoadManagers configuration file.
	/// </summary>
	public class Configuration
	{
		private static ITrace trace = TraceManager.GetTracer(typeof(Configuration));
		private static string configSkeleton = string.Format(@"<?xml version=""1.0""?>
<configuration>
  <configSections>
    <section name=""drabetixLoadManager"" type=""System.Configuration.IgnoreSectionHandler"" />
  </configSections>
  <drabetixLoadManager loadManagerUrl=""{0}"">
    <clusterNodes/>
    <operationTypes/>
  </drabetixLoadManager>
</configuration>
", "tcp://localhost:23000/DrabeTix.Cluster.Application");

        /// <summary>
        /// The default port matches the port in the skeleton URL; the "port" argument overrides it,
        /// and a non-numeric value is ignored.
        /// </summary>
        internal static int TcpPort = 23000;

		/// <summary>
		/// Configures application
		/// </summary>
		public static void Configure()
		{
			trace.WriteFine("Configure");

			// Get config file from arguments or user.
			string configDir = Path.Combine(
				SpecialFolders.GetCommonApplicationDataPath(),
				@"Lorvidex\DrabeTix Load Manager");
			string configFile = Path.Combine(configDir, "DrabeTixLoadManager.config");

			try
			{
				// A failure is only logged; a later save into this folder may still fail.
				Directory.CreateDirectory(configDir);
			}
			catch (Exception e)
			{
				trace.WriteError("Cannot create configuration folder.", e);
			}

			if (CommandLineArguments.Parameters["config"] != null)
			{
				configFile = CommandLineArguments.Parameters["config"];
				// A relative "config" argument is resolved against the common data folder, not the
				// working directory.
				if (!Path.IsPathRooted(configFile))
				{
					configFile = Path.Combine(configDir, configFile);
				}
			}

			if (CommandLineArguments.Parameters["port"] != null)
			{
				try
				{
					TcpPort = Convert.ToInt32(CommandLineArguments.Parameters["port"]);
				}
				catch { }
			}

			if (CommandLineArguments.Parameters["name"] != null)
			{
				Application.TheApplication.displayName = CommandLineArguments.Parameters["name"];
			}

			// May throw exception, will be catched by Application.OnException;
			ConfigureRemoting(configFile, TcpPort);

			// Trace back to client
			RemoteTraceListener remoteTraceListener = new RemoteTraceListener();
			Tracer rootTracer = TraceManager.RootTracer as Tracer;
			rootTracer.Listeners.Add(remoteTraceListener);

			// The skeleton is written only after remoting is set up, so a first run sets up
			// remoting without a file and a second run reads the new file.
			if (!File.Exists(configFile))
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(configSkeleton);
				document.Save(configFile);
			}

			RemotingExt.Configure(configFile);
			trace.WriteFine("Remoting extentions configured.");

			// Configure operation types.
			OperationTypeConfiguration.Configure(configFile);
			trace.WriteFine("Operation types configured");

			// Configure load manager service.
			ClusterNodesConfiguration.Configure(configFile);
			trace.WriteFine("ClusterNodes configured.");
		}

		private static void ConfigureRemoting(string configFile, int port)
		{
			trace.WriteFine("Configuring remoting");

			if (File.Exists(configFile))
			{
				// Passing true enables the config file's custom-errors handling; channels it
				// declares prevent the default channel below.
				RemotingConfiguration.Configure(configFile, true);
			}

			// Configure default channel.
			bool channelFound = false;

			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				if (channel is TcpChannel)
				{
					channelFound = true;
				}
			}
			if (!channelFound)
			{

				// Try to configure default channel or stop. 
				for (int tryCnt = 0; tryCnt < 5; tryCnt++)
				{
					try
					{
						TrustedChannels.RegisterTcpChannel(port);
						break;
					}
					catch (Exception e)
					{
						if (tryCnt < 4)
						{
							Thread.Sleep(TimeSpan.FromSeconds(5));
							continue;
						}
						trace.WriteError(e.Message, e);
						Application.TheApplication.Shutdown();
					}
				}
			}

			// Register application.
			WellKnownServiceTypeEntry[] entries = RemotingConfiguration.GetRegisteredWellKnownServiceTypes();

			string uri = "DrabeTix.Cluster.Application";
			int idx = 0;

			// A service type already set in the config file keeps its URI; otherwise the default
			// name is used. The instance is only marshaled: a well-known registration of the same
			// URI beside it makes Marshal fail under Mono ("Uri already in use").
			for (; idx < entries.Length; idx++)
			{
				if (entries[idx].ObjectType == typeof(Application))
				{
					uri = entries[idx].ObjectUri;
					break;
				}
			}

			// The existing application instance is published under that URI, so clients reach this
			// instance and not a newly created singleton.
			RemotingServices.Marshal(Application.TheApplication, uri);

			// The agent is marshaled under "DrabeTix.Cluster.Agent" by Agent.Instance, which Start
			// has already run.

			trace.WriteFine("Remoting configured.");
		}
	}
}
