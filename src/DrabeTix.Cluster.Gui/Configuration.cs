/*
 * Holds the GUI's working copy of the load manager's cluster configuration. Refresh connects
 * through remoting to the URL given to Configure, copies the cluster node settings and operation
 * types into local lists, sets connected, and updates the tree controller. Tree node controllers
 * read and edit those lists and the global settings dictionary in place. Save rebuilds
 * dictionaries from the lists and writes them back to the load manager.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;

using DrabeTix.Collections;

namespace DrabeTix.Cluster.Gui
{
	#region Configuration

	public class Configuration
	{
		ClusterTreeController treeController;
		bool effectImmediately;
		string loadManagerUrl;
		IApplication	loadManager;
		IDictionary clusterGlobalSettings;
		OperationTypeDictionary operationTypesDictionary;
		/// <summary>
		/// connected is true only after a Refresh that finished every step. Node controllers check
		/// it to hide menus and properties.
		/// </summary>
		internal bool connected;

		List<ClusterNodeSettings> clusterNodeSettingsList = new List<ClusterNodeSettings>();
		List<OperationType> operationTypes = new List<OperationType>();

		public Configuration()
		{
			treeController = new ClusterTreeController( this);
		}

		public ITreeController TreeController
		{
			get
			{
				return treeController;
			}
		}

		public void Configure( string loadManagerUrl)
		{
			this.loadManagerUrl = loadManagerUrl;
			Refresh();
		}

		/// <summary>
		/// Every failure sets connected to false. The settings list is emptied before the
		/// connection attempt, so a failure leaves it empty, while operationTypes keeps its earlier
		/// contents if the failure comes before it is reassigned. The tree update runs in both
		/// cases, so the view always reflects the new state.
		/// </summary>
		internal void Refresh()
		{

			try
			{	
				clusterGlobalSettings = null;
				
				clusterNodeSettingsList = new List<ClusterNodeSettings>();

				Uri uri = new Uri( loadManagerUrl);
				loadManager = (IApplication)System.Activator.GetObject(typeof(IApplication), loadManagerUrl);

				ClusterNodeDictionary clusterNodeDictionary = (ClusterNodeDictionary)loadManager.ClusterNodes.ClusterNodeDictionary.Clone();
				clusterGlobalSettings = clusterNodeDictionary.Settings;
				clusterNodeSettingsList = new List<ClusterNodeSettings>();

				foreach( ClusterNodeSettings clusterNodeSettings in ((IDictionary)clusterNodeDictionary).Values)
				{
					clusterNodeSettingsList.Add( clusterNodeSettings);
				}

				operationTypesDictionary = (OperationTypeDictionary)loadManager.OperationTypes.Clone();
				operationTypes = new List<OperationType>();

				foreach( OperationType operationType in ((MarshalByRefDictionary<string, OperationType>)operationTypesDictionary).Values)
				{
					operationTypes.Add( operationType);
				}
				connected = true;
			}
			catch( Exception exception)
			{
				string exceptionString = exception.ToString();
				connected = false;
			}
			treeController.Update();

		}

		public bool EffectImmediately
		{
			set
			{
				effectImmediately = value;
			}
			get
			{
				return effectImmediately; 
			}
		}

		#region Cluster Settings

		internal List<ClusterNodeSettings> ClusterNodeSettingsList
		{
			get
			{
				return clusterNodeSettingsList;
			}
		}

		internal IDictionary ClusterGlobalSettings
		{
			get
			{	return clusterGlobalSettings;
			}
		}

		/// <summary>
		/// Builds a new dictionary keyed by each entry's Name, so with duplicate names the later
		/// entry wins. The global settings dictionary is attached as the same instance.
		/// </summary>
		public ClusterNodeDictionary ClusterNodesSettings
		{
			get
			{	
				ClusterNodeDictionary clusterNodeDictionary = new ClusterNodeDictionary();
				foreach( ClusterNodeSettings clusterNodeSettings in clusterNodeSettingsList)
				{
					clusterNodeDictionary[ clusterNodeSettings.Name] = clusterNodeSettings;
				}
				clusterNodeDictionary.Settings = clusterGlobalSettings;
				return clusterNodeDictionary;
			}
		}

		#endregion

		#region OperationType
		public List<OperationType> OperationTypes
		{
			get
			{
				return operationTypes;
			}
		}

		/// <summary>
		/// Does nothing while disconnected. The stored operation type dictionary is cleared and
		/// refilled from the local list keyed by Name, so removed types disappear and duplicate
		/// names keep the last one. On failure it marks the configuration disconnected, reports the
		/// error and calls Refresh, which reloads from the server and drops local edits.
		/// </summary>
		public void Save()
		{
			try
			{	
				if( loadManager == null || !connected)
				{
					return;
				}

				loadManager.ClusterNodeSettings = ClusterNodesSettings;
				((MarshalByRefDictionary<string, OperationType>)operationTypesDictionary).Clear();
				foreach( OperationType operationType in operationTypes)
				{
					((MarshalByRefDictionary<string, OperationType>)operationTypesDictionary)[ operationType.Name] = operationType;
				}
				loadManager.OperationTypes = operationTypesDictionary;
			}
			catch
			{
				connected = false;
				MessageBox.Show( "Cannot connect to Load Manager to update configuration.", "Cluster Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Refresh();
			}
		}
		#endregion
	}
	#endregion
}
