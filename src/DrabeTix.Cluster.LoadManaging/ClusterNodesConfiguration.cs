/*
 * Reads and writes the cluster node section of an XML configuration file and turns it into running
 * nodes. Configure with a path stores that path and applies the clusterNodes element's attributes
 * to the static ClusterNodeDictionary settings. It then starts a ClusterNodeController for each
 * ClusterNodeSettings child. Configure with a ClusterNodeDictionary applies its settings and
 * rewrites that element in the stored file. It then reconciles running nodes by Guid in
 * RequestClusterNodes. Until the path overload has run the path is empty, so nothing is saved and
 * only reconciliation happens.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	#region Exception definitions
	[Serializable]
	public class ConfigurationException : ApplicationException 
	{
		public ConfigurationException() {}
		public ConfigurationException(string message) : base (message) {}
		public ConfigurationException(string message, Exception innerException) : base(message, innerException) {}
		protected ConfigurationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) {}
	}

	[Serializable]
	public class ClusterNodeConfigurationException : ApplicationException
	{
		public ClusterNodeConfigurationException() {}
		public ClusterNodeConfigurationException(string message) : base (message) {}
		public ClusterNodeConfigurationException(string message, Exception innerException) : base(message, innerException) {}
		protected ClusterNodeConfigurationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) {}
	}
	#endregion Exception definitions

	#region ClusterNodesConfiguration
	public class ClusterNodesConfiguration
	{
		#region Variable definitions
		private static ITrace trace = TraceManager.GetTracer(typeof(ClusterNodesConfiguration));
		/// <summary>
		/// Set by Configure(string) and used as the save target by
		/// Configure(ClusterNodeDictionary).
		/// </summary>
		private static string configFile = string.Empty;
		#endregion Variable definitions

		public static void Configure(string configFile)
		{
			ClusterNodesConfiguration.configFile = configFile;

			try
			{
				// A missing file or element is not an error: settings stay as they were and no
				// nodes are created.
				if(!File.Exists(configFile))
				{
					return;
				}
				XmlDocument doc = new XmlDocument();
				doc.Load(configFile);
				XmlElement clusterNodesElement = doc.SelectSingleNode("/configuration/drabetixLoadManager/clusterNodes") as XmlElement;
				
				if(clusterNodesElement == null)
				{
					return;
				}

				// Each attribute is parsed on its own and failures are swallowed. GetAttribute
				// gives an empty string for an absent attribute, which the parsers reject, so an
				// absent or malformed value keeps the current setting: lookupInterval="00:00:30"
				// sets 30 seconds, "30s" changes nothing.
				try
				{
					ClusterNodeDictionary.LookupInterval = System.TimeSpan.Parse(clusterNodesElement.GetAttribute("lookupInterval"));
				}
				catch{}
				try
				{
					ClusterNodeDictionary.ResetCycle = (int)System.Convert.ToInt32(clusterNodesElement.GetAttribute("resetCycle"));
				}
				catch{}
				try
				{
					// A string never fails to parse, so without HasAttribute an absent attribute
					// would overwrite the path with an empty string.
					if(clusterNodesElement.HasAttribute("clusterNodesPath"))
					{
						ClusterNodeDictionary.ClusterNodesPath = clusterNodesElement.GetAttribute("clusterNodesPath");
					}
				}
				catch{}
				try
				{
					ClusterNodeDictionary.ClusterNodesStartupTimeout = System.TimeSpan.Parse(clusterNodesElement.GetAttribute("clusterNodesStartupTimeout"));
				}
				catch{}
				try
				{
					ClusterNodeDictionary.UseIpcChannel = System.Convert.ToBoolean(clusterNodesElement.GetAttribute("useIpcChannel"));
				}
				catch{}
				try
				{
					ClusterNodeDictionary.ProcessPriority = (ProcessPriority)System.Enum.Parse(typeof(ProcessPriority), clusterNodesElement.GetAttribute("processPriority"));
				}
				catch{}
				try
				{
					ClusterNodeDictionary.DispatchOptimizationTimeWindow = System.TimeSpan.Parse(clusterNodesElement.GetAttribute("dispatchOptimizationTimeWindow"));
				}
				catch{}

				XmlNodeList settingsList = clusterNodesElement.SelectNodes("ClusterNodeSettings");
				foreach(XmlElement configElement in settingsList)
				{
					XmlSerializerEx serial = new XmlSerializerEx(typeof(ClusterNodeSettings));
					ClusterNodeSettings settings = (ClusterNodeSettings)serial.Deserialize((XmlNode)configElement);
					// Every node takes the global IPC and priority values, overriding its own
					// element.
					settings.UseIpcChannel = ClusterNodeDictionary.UseIpcChannel;
					settings.ProcessPriority = ClusterNodeDictionary.ProcessPriority;

					// One node failing to start is only traced; failures outside this block, such
					// as deserializing an element, abort and are wrapped below.
					try
					{
						ClusterNodeController clusterNode = new ClusterNodeController(settings, null);
						Application.TheApplication.ClusterNodes.Add(clusterNode);
						clusterNode.Lookup();
					}
					catch(Exception e)
					{
						trace.WriteError(e);
					}
				}
			}
			catch(Exception e)
			{
				throw new ClusterNodeConfigurationException(
					String.Format("Reading ClusterNodes configuration from file \"{0}\" failed.", configFile), e);
			}
		}

		public static void Configure(ClusterNodeDictionary ClusterNodeSettings)
		{
			// Known keys are unboxed to their exact types, so a value of another type throws
			// InvalidCastException before anything is saved; unknown keys are skipped here.
			foreach(string key in ClusterNodeSettings.Settings.Keys)
			{
				switch(key)
				{
					case "lookupInterval":
						ClusterNodeDictionary.LookupInterval = (TimeSpan)ClusterNodeSettings.Settings[key];
						break;
					case "resetCycle":
						ClusterNodeDictionary.ResetCycle = (int)ClusterNodeSettings.Settings[key];
						break;
					case "clusterNodesPath":
						ClusterNodeDictionary.ClusterNodesPath = (string)ClusterNodeSettings.Settings[key];
						break;
					case "clusterNodesStartupTimeout":
						ClusterNodeDictionary.ClusterNodesStartupTimeout = (TimeSpan)ClusterNodeSettings.Settings[key];
						break;
					case "useIpcChannel":
						ClusterNodeDictionary.UseIpcChannel = (bool)ClusterNodeSettings.Settings[key];
						break;
					case "processPriority":
						ClusterNodeDictionary.ProcessPriority = (ProcessPriority)ClusterNodeSettings.Settings[key];
						break;
					case "dispatchOptimizationTimeWindow":
						ClusterNodeDictionary.DispatchOptimizationTimeWindow = (TimeSpan)ClusterNodeSettings.Settings[key];
						break;
					default:
						break;
				}
			}
			try
			{
				if(!File.Exists(configFile))
				{
					RequestClusterNodes(ClusterNodeSettings);
					return;
				}
				XmlDocument doc = new XmlDocument();
				doc.Load(configFile);
				XmlNode clusterNodesNode = doc.SelectSingleNode("/configuration/drabetixLoadManager/clusterNodes");
				
				if(clusterNodesNode == null)
				{
					RequestClusterNodes(ClusterNodeSettings);
					return;
				}
				// Delete old stuff
				while(clusterNodesNode.HasChildNodes)
				{
					// Removes every child, including old ClusterNodeSettings elements and
					// comments; attributes are not children and stay unless overwritten below.
					clusterNodesNode.RemoveChild(clusterNodesNode.FirstChild);
				}

				// Every key, known or not, becomes an attribute via ToString; TimeSpan, bool and
				// enum strings parse back in Configure(string).
				foreach(string key in ClusterNodeSettings.Settings.Keys)
				{
					((XmlElement)clusterNodesNode).SetAttribute(key, ClusterNodeSettings.Settings[key].ToString());
				}
				// and write configuration
				foreach(DrabeTix.Cluster.ClusterNodeSettings settings in ((IDictionary)ClusterNodeSettings).Values)
				{
					settings.UseIpcChannel = ClusterNodeDictionary.UseIpcChannel;
					settings.ProcessPriority = ClusterNodeDictionary.ProcessPriority;
					XmlSerializerEx serial = new XmlSerializerEx(typeof(DrabeTix.Cluster.ClusterNodeSettings));
					clusterNodesNode.AppendChild(serial.Serialize(doc, settings));
				}
				doc.Save(configFile);
			}
			catch(Exception e)
			{
				// A failed save propagates, so running nodes are not reconciled.
				throw new ClusterNodeConfigurationException(
					String.Format("Saving ClusterNodes configuration to file \"{0}\" failed.", configFile), e);
			}

			// check if requests must be sent
			RequestClusterNodes(ClusterNodeSettings);
		}

		private static void RequestClusterNodes(ClusterNodeDictionary ClusterNodeSettings)
		{
			// Entries are removed as they match running nodes, so what remains afterwards needs
			// new nodes.
			ArrayList requestList = new ArrayList(((IDictionary)ClusterNodeSettings).Values);
			ClusterNodeCollection clusterNodes = Application.TheApplication.ClusterNodes;
			lock(clusterNodes.SyncRoot)
			{
				for(int clusterNodeIndex=0; clusterNodeIndex<clusterNodes.Count; ++clusterNodeIndex)
				{
					DrabeTix.Cluster.ClusterNodeSettings currentSettings = clusterNodes[clusterNodeIndex].Settings;
					int indexOfSettings = 0;
					for(; indexOfSettings<requestList.Count; ++indexOfSettings)
					{
						// Matching is by Guid only; with a duplicated Guid only the first entry is
						// consumed and a later one is started as a new node.
						if(currentSettings.Guid == ((DrabeTix.Cluster.ClusterNodeSettings)requestList[indexOfSettings]).Guid)
						{
							break;
						}
					}
					// No requested entry has this Guid, so the node is closed.
					if(indexOfSettings >= requestList.Count)
					{
						// remove
						((ClusterNodeController)clusterNodes[clusterNodeIndex]).Close();
					}
					else
					{
						// Example: with A and B running and A unchanged, B changed and C
						// requested, A is kept, B gets ChangeSettings and C is left for the loop
						// below.
						if(currentSettings.Equals(requestList[indexOfSettings]))
						{
							// nothing has to be changed
							requestList.RemoveAt(indexOfSettings);
						}
						else
						{
							((ClusterNodeController)clusterNodes[clusterNodeIndex]).ChangeSettings((DrabeTix.Cluster.ClusterNodeSettings)requestList[indexOfSettings]);
							requestList.RemoveAt(indexOfSettings);
						}
					}
				}

				foreach(DrabeTix.Cluster.ClusterNodeSettings settings in requestList)
				{
					ClusterNodeController node = new ClusterNodeController(settings, null);
					clusterNodes.Add(node);
					node.Lookup();
				}
			}
		}
	}
	#endregion ClusterNodesConfiguration 
}
