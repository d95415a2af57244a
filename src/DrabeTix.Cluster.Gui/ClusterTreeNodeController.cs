/*
 * Builds and edits the cluster branch of the configuration tree. The branch is a root node with
 * one child per computer, and each computer node has one child per service type found in that
 * host's cluster node settings. ClusterTreeNodeController.Update rebuilds the computer children
 * from the shared Configuration's ClusterNodeSettingsList, and each ComputerTreeNodeController
 * groups its host's settings by assembly-qualified type name. Context menu handlers add computers
 * or cluster nodes, or remove a computer, and call Configuration.Save when EffectImmediately is
 * set. GetProperties exposes the global cluster settings through a PropertyBag whose handlers read
 * and write Configuration.ClusterGlobalSettings, and OperationTypeBag presents one OperationType
 * to the property grid via reflection.
 */
using System;
using DrabeTix.Cluster.Gui.Properties;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Cluster.Gui
{
	#region ClusterTreeNodeController

	/// <summary>
	/// Root cluster node. Its label reflects the connection state, and its children are kept unique
	/// by upper-cased host name.
	/// </summary>
	internal class ClusterTreeNodeController: ClusterBaseTreeNodeController
	{
		public ClusterTreeNodeController( ITreeController treeController, Configuration configuration): base( treeController, configuration)
		{
			Name = Resources.Configuration_ClusterTreeNode_Text;
			// Update must run after the base constructor has stored configuration, because it
			// reads configuration.connected and ClusterNodeSettingsList.
			Update();
		}

		public void Update()
		{
			if(!configuration.connected)
			{	Rename( "Cluster (disconnected)");
			}
			else
			{	Rename("Cluster");
			}

			Nodes.Clear();
			foreach( ClusterNodeSettings clusterNodeSettings in configuration.ClusterNodeSettingsList)
			{
				// The Uri constructor throws for an AgentUrl that is not an absolute URI, which
				// ends the rebuild with the children already cleared.
				Uri uri = new Uri( clusterNodeSettings.AgentUrl);
				string computer = uri.Host.ToUpper();
				int port = uri.Port;
				if( GetComputerTreeNodeController( computer) == null)
				{	
					Nodes.Add( new ComputerTreeNodeController( treeController, configuration, computer, port));
				}

			}					
		}

		public override Image Image
		{	get
			{	return Resources.ClusterImage;
			}
		}

		public override ContextMenu ContextMenu
		{
			get
			{            
				// A new menu is built on every access. The Add Computer item appears only while
				// connected, while Refresh is always offered so the user can retry a failed
				// connection.
				ContextMenu contextMenu = new ContextMenu();
                if( configuration.connected)
                {	MenuItem menuItemAddComputer = new MenuItem( Resources.Configuration_ClusterNodeTreeNode_MenuItemAddComputer_Text, new EventHandler( menuItemAddComputer_Click));
					contextMenu.MenuItems.Add( menuItemAddComputer);	
				}

				MenuItem menuItemRefresh = new MenuItem( Resources.Configuration_ClusterNodeTreeNode_MenuItemRefresh_Text, new EventHandler( menuItemRefresh_Click));
					contextMenu.MenuItems.Add( menuItemRefresh);	

				return contextMenu;
			}
		}

		/// <summary>
		/// Proposes a tcp URL on this machine's host name and the default load manager port, then
		/// lets the user edit it. The handler then either reselects an existing computer node with
		/// the same host or adds and selects a new one. No Save is triggered here.
		/// </summary>
		private void menuItemAddComputer_Click( object sender, EventArgs e)
		{
			string computer = "localhost";
			int port = OperationProxy.DefaultLoadManagerTcpPort;
			try
			{
				// If the host name lookup fails, the empty catch leaves "localhost" as the
				// proposed computer.
				computer = System.Net.Dns.GetHostName();
			}
			catch
			{
			}

			Uri uri = new Uri( string.Format( "tcp://{0}:{1}/DrabeTix.Cluster.Application", computer, port));

			UrlDialog urlDialog = new UrlDialog( Resources.Configuration_ClusterTreeNode_AddComputerDialog_Text, uri.ToString(), uri.ToString());
			if( urlDialog.ShowDialog() == DialogResult.OK)
			{	
				// Only the host and port of the edited URL are kept. The path the user typed is
				// not stored on the node.
				uri = new Uri( urlDialog.Url);
				computer = uri.Host.ToUpper();
				port = uri.Port;
                
				// Matches on node Name, which for computer nodes is the upper-cased host, so a
				// case-insensitive match reselects the existing computer instead of adding a
				// duplicate.
				foreach( TreeNodeController treeNodeController in Nodes)
				{	
					if( string.Compare( treeNodeController.Name, computer, true) == 0)
					{	
						treeController.OnSelected( treeNodeController);
						return;
					}
				}

				ComputerTreeNodeController node = new ComputerTreeNodeController( treeController, configuration, computer, port);
				Nodes.Add( node);
				treeController.OnSelected( node);
			}
		}

		private void menuItemRefresh_Click( object sender, EventArgs e)
		{
			// Refresh reloads every list from the load manager and replaces the local ones, so
			// edits not yet saved are lost. It then updates the tree controller.
			configuration.Refresh();
		}

		/// <summary>
		/// Linear, case-insensitive search by Name. The foreach casts every child, so all children
		/// of this node must be ComputerTreeNodeController instances.
		/// </summary>
		private ComputerTreeNodeController GetComputerTreeNodeController( string computer)
		{
			foreach( ComputerTreeNodeController computerTreeNodeController in Nodes)
			{	if( string.Compare( computerTreeNodeController.Name, computer, true) == 0)
				{	return computerTreeNodeController;
				}
			}
			return null;
		}

		#region IPropertyBagProvider Members

		/// <summary>
		/// Returns null while disconnected. Otherwise it returns a bag of seven global settings
		/// whose values are fetched and stored on demand by the two handlers. Every spec name
		/// except operationTypes is also the key into ClusterGlobalSettings, so the names must
		/// match the keys exactly.
		/// </summary>
		public override object GetProperties()
		{
			if( !configuration.connected)
			{
				return null;
			}

			PropertyBag propertyBag = new PropertyBag( this);
			propertyBag.GetValue += new PropertySpecEventHandler( PropertyBag_GetValue);
			propertyBag.SetValue += new PropertySpecEventHandler( PropertyBag_SetValue);
				propertyBag.Properties.Add( new PropertySpec( 
					"lookupInterval", 
					typeof(TimeSpan), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_LookupInterval_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_LookupInterval_Description),
							new CategoryAttribute( 	  Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
				propertyBag.Properties.Add( new PropertySpec( 
					"resetCycle", 
					typeof(int), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_ResetCycle_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_ResetCycle_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
				propertyBag.Properties.Add( new PropertySpec( 
					"clusterNodesStartupTimeout", 
					typeof(TimeSpan), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_ClusterNodesStartupTimeout_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_ClusterNodesStartupTimeout_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
				propertyBag.Properties.Add( new PropertySpec( 
					"useIpcChannel", 
					typeof(bool), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_UseIpcChannel_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_UseIpcChannel_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
				// The operationTypes spec is read-only as a whole and is edited through
				// OperationTypesEditor. Its value comes from Configuration.OperationTypes, not
				// from the settings dictionary.
				propertyBag.Properties.Add( new PropertySpec( 
					"operationTypes", 
					typeof(OperationTypeBagList), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettingsOperationTypes),
							new DescriptionAttribute( Resources.ClusterNodeSettings_OperationType_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings),
							new EditorAttribute( typeof( OperationTypesEditor), typeof( System.Drawing.Design.UITypeEditor)),
							new ReadOnlyAttribute( true)
						}
					)
				);
				propertyBag.Properties.Add( new PropertySpec( 
					"processPriority", 
					typeof(ProcessPriority), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_ProcessPriority_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_ProcessPriority_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
				propertyBag.Properties.Add( new PropertySpec( 
					"dispatchOptimizationTimeWindow", 
					typeof(TimeSpan), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.ClusterNodesSettings_DispatchOptimizationTimeWindow_DisplayName),
							new DescriptionAttribute( Resources.ClusterNodesSettings_DispatchOptimizationTimeWindow_Description),
							new CategoryAttribute(    Resources.ClusterNodesSettings_Category_Settings)
						}
					)
				);
			return propertyBag;
		}

		/// <summary>
		/// Each read of operationTypes builds a new OperationTypeBagList around the same
		/// OperationType objects held in Configuration.OperationTypes, so edits made through the
		/// bags change those objects in place. Every other name indexes ClusterGlobalSettings,
		/// which Refresh assigns before it sets connected.
		/// </summary>
		private void PropertyBag_GetValue( object o, PropertySpecEventArgs args) 
		{
			if( args.Property.Name == "operationTypes")
			{	
				OperationTypeBagList operationTypes = new OperationTypeBagList( configuration);
				foreach( OperationType OperationType in configuration.OperationTypes)
				{	
					operationTypes.Add( new OperationTypeBag( OperationType));
				}
				args.Value = operationTypes;
			}
			else
			{
				object value = configuration.ClusterGlobalSettings[ args.Property.Name];
				args.Value = value;
			}
		}

		/// <summary>
		/// Writes go straight into the shared settings dictionary. The operationTypes spec is
		/// skipped because its changes already live in the OperationType objects, but Save still
		/// runs for it when EffectImmediately is set, which sends the operation types to the load
		/// manager.
		/// </summary>
		private void PropertyBag_SetValue( object o, PropertySpecEventArgs args) 
		{
			if( args.Property.Name != "operationTypes")
			{	
				System.Collections.IDictionary idictionary = (System.Collections.IDictionary)configuration.ClusterGlobalSettings;
				idictionary[ args.Property.Name] = args.Value;
			}
			if( configuration.EffectImmediately)
			{
				configuration.Save();
			}
		}
		#endregion
	}
	#endregion

	#region OperationTypeBagList

	/// <summary>
	/// List of operation type bags that also carries the Configuration it was built from, so any
	/// code handed the list can reach that configuration.
	/// </summary>
	internal class OperationTypeBagList: System.Collections.Generic.List<OperationTypeBag>
	{
		private Configuration configuration;

		public OperationTypeBagList( Configuration configuration)
		{
			this.configuration = configuration;
		}

		public Configuration Configuration
		{	
			get
			{	
			 return configuration;	
			}
		}

	}
	#endregion

	#region OperationTypeBag
	/// <summary>
	/// Property bag for one OperationType held in Container, showing Name, Description,
	/// ServiceType, InitString and Timeout, with the last two read-only. Values are read and
	/// written by reflection on the wrapped object.
	/// </summary>
	internal class OperationTypeBag: PropertyBag
	{
		public OperationTypeBag()
		{
			OperationType operationType = new OperationType();
			// Wraps a newly created OperationType.
			Container = new OperationType();
			Init();
		}

		public OperationTypeBag( OperationType operationType)
		{
			Container = operationType;
			Init();
		}

		/// <summary>
		/// Subscribes the handlers, then declares the specs. Each spec name must match a public
		/// instance property of OperationType, ignoring case, because the handlers look the
		/// property up by that name.
		/// </summary>
		private void Init()
		{
			GetValue +=new PropertySpecEventHandler( PropertyBag_GetValue);
			SetValue +=new PropertySpecEventHandler( PropertyBag_SetValue);
			PropertySpecCollection properties = new PropertySpecCollection();
				Properties.Add( new PropertySpec( 
					"Name", 
					typeof(string), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.OperationType_Name_Category ),
							new CategoryAttribute( Resources.OperationType_Name_Category ),
							new ParenthesizePropertyNameAttribute(true),
							new DescriptionAttribute( Resources.OperationType_Name_Description ),
						}
					)
				);
				Properties.Add( new PropertySpec( 
					"Description", 
					typeof(string), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.OperationType_Description_DisplayName ),
							new CategoryAttribute( Resources.OperationType_Description_Category ),
							new DescriptionAttribute( Resources.OperationType_Description_Description ),
						}
					)
				);
				Properties.Add( new PropertySpec( 
					"ServiceType", 
					typeof(string),
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.OperationType_ServiceType_DisplayName ),
							new CategoryAttribute( Resources.OperationType_ServiceType_Category ),
							new DescriptionAttribute( Resources.OperationType_ServiceType_Description ),
							new EditorAttribute( typeof( ServiceTypeEditor),  typeof( System.Drawing.Design.UITypeEditor))
						}
					)
				);
				Properties.Add( new PropertySpec( 
					"InitString", 
					typeof(string), 
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.OperationType_InitString_DisplayName ),
							new CategoryAttribute( Resources.OperationType_InitString_Category ),
							new DescriptionAttribute( Resources.OperationType_InitString_Description ),
							new ReadOnlyAttribute( true),
						}
					)
				);
				Properties.Add( new PropertySpec( 
					"Timeout", 
					typeof(string),
					new Attribute[] 
						{
							new DisplayNameAttribute( Resources.OperationType_Timeout_DisplayName ),
							new CategoryAttribute( Resources.OperationType_Timeout_Category ),
							new DescriptionAttribute( Resources.OperationType_Timeout_Description ),
							new ReadOnlyAttribute( true),
						}
					)
				);
		}

		private void PropertyBag_GetValue( object o, PropertySpecEventArgs args) 
		{
			OperationType operationType = (OperationType)Container;
			System.Reflection.PropertyInfo propertyInfo = operationType.GetType().GetProperty( args.Property.Name, 
				System.Reflection.BindingFlags.Public | 
				System.Reflection.BindingFlags.Instance | 
				System.Reflection.BindingFlags.IgnoreCase);
			object value = propertyInfo.GetValue( operationType, null);
			args.Value = value;
		}

		/// <summary>
		/// Writing mutates the wrapped OperationType itself. For bags built in
		/// ClusterTreeNodeController.PropertyBag_GetValue, that is the same object held in
		/// Configuration.OperationTypes.
		/// </summary>
		private void PropertyBag_SetValue( object o, PropertySpecEventArgs args) 
		{
			OperationType operationType = (OperationType)Container;
			System.Reflection.PropertyInfo propertyInfo = operationType.GetType().GetProperty( args.Property.Name, 
				System.Reflection.BindingFlags.Public | 
				System.Reflection.BindingFlags.Instance | 
				System.Reflection.BindingFlags.IgnoreCase);
			propertyInfo.SetValue( operationType, args.Value, null);
		}

		public OperationType OperationType
		{	get
			{	return (OperationType)Container;
			}
		}

		/// <summary>
		/// The operation type's Name is the text shown wherever the bag is converted to a string,
		/// such as in a list.
		/// </summary>
		public override string ToString()
		{
			return ((OperationType)Container).Name;
		}
	}
	#endregion

	#region ComputerTreeNodeController

	/// <summary>
	/// Node for one host. It stores the upper-cased computer name and the port it was created with,
	/// and shows the host's cluster node settings grouped under one child per service type.
	/// </summary>
	internal class ComputerTreeNodeController: ClusterBaseTreeNodeController
	{
		private string computer;
		private int port;
		/// <summary>
		/// Number of numbered quick-add items in each service submenu, giving items 1 through 4.
		/// The dialog for other counts receives otherNumber + 1, that is 5.
		/// </summary>
		private int otherNumber = 4;

		public ComputerTreeNodeController( ITreeController treeController, Configuration configuration, string computer, int port): base( treeController, configuration)
		{
			this.computer = computer.ToUpper();
			this.port = port;
			Name = this.computer;

			// Collects the settings for this computer, passing a null third argument, and creates
			// one service type child per distinct assembly-qualified type.
			System.Collections.Generic.List<ClusterNodeSettings> clusterNodeList = CollectClusterNodes( this.configuration.ClusterNodeSettingsList, this.computer, null);
			foreach( ClusterNodeSettings clusterNodeSettings in clusterNodeList)
			{
				string assemblyQualifiedTypeName = AssemblyQualifiedType.GetAssemblyQualifiedName( clusterNodeSettings.ServiceType, clusterNodeSettings.Assembly);
				// The label defaults to the raw ServiceType string. It is replaced by the
				// manager's display name when a type returned by GetTypes(".") matches the
				// assembly-qualified name, ignoring case. GetTypes is called again for every
				// settings entry.
				string serviceType = clusterNodeSettings.ServiceType;

				System.Type[] types = ClusterNodeObjectsManager.GetTypes( ".");
				foreach( Type type in types)
				{	
					if( AssemblyQualifiedType.AreEqual( type.AssemblyQualifiedName, assemblyQualifiedTypeName, true))
					{	serviceType = ClusterNodeObjectsManager.GetDisplayName( type);
					}
				}
				// Only the first settings entry of each service type creates a child. Later
				// entries with an equal type name add no further child here.
				if( GetServiceTypeTreeNodeController( assemblyQualifiedTypeName) == null)
				{	Nodes.Add( new ServiceTypeTreeNodeController( this.treeController, configuration, clusterNodeSettings, serviceType));
				}
			}					
		}

		/// <summary>
		/// Casts every child to ServiceTypeTreeNodeController, so only such nodes may be direct
		/// children of a computer node.
		/// </summary>
		private ServiceTypeTreeNodeController GetServiceTypeTreeNodeController( string assemblyQualifiedTypeName)
		{
			foreach( ServiceTypeTreeNodeController serviceTypeTreeNodeController in Nodes)
			{	
				if( AssemblyQualifiedType.AreEqual( serviceTypeTreeNodeController.AssemblyQualifiedTypeName, assemblyQualifiedTypeName, true))
				{	
					return serviceTypeTreeNodeController;	
				}
			}
			return null;
		}   

       public override Image Image
		{	get
			{	return Resources.ClusterComputerImage;
			}
		}

		public override ContextMenu ContextMenu
		{
			get
			{	
				// No menu is offered while disconnected.
				if( !configuration.connected)
				{	
					return null;
				}

				// Signals waiting around the scan of service types so the view can show a busy
				// cursor. Each menu item is tagged with its Type, which the click handlers read
				// back.
				treeController.OnWaiting( this, true);

				ContextMenu contextMenu = new ContextMenu();

				Type[] types = ClusterNodeObjectsManager.GetTypes( ".");
				foreach( Type type in types)
				{
					string serviceName = ClusterNodeObjectsManager.GetDisplayName( type);
					// The & before the service name makes its first character the menu access key.
					// Example: a display name Render gives "<Text1> &Render <Text2>".
					MenuItem menuItemAddClusterNodes = new MenuItem( string.Format( "{0} &{1} {2}", Resources.Configuration_ComputerTreeNode_MenuItemAddClusterNodes_Text1, serviceName, Resources.Configuration_ComputerTreeNode_MenuItemAddClusterNodes_Text2)); 
					contextMenu.MenuItems.Add( menuItemAddClusterNodes);
					for( int number = 1; number < otherNumber + 1; number++)
					{	MenuItem menuItemAddClusterNodesNumber = new MenuItem( number.ToString(), new EventHandler( menuItemAddClusterNodes_Click));
						menuItemAddClusterNodesNumber.Tag = type;
						menuItemAddClusterNodes.MenuItems.Add( menuItemAddClusterNodesNumber);
					}
											
					MenuItem menuItemAddClustrerNodesOther = new MenuItem( Resources.Configuration_ServiceTypeTreeNode_MenuItemOtherNumberOfClusterNodes, new EventHandler( menuItemAddClusterNodesOther_Click));
					menuItemAddClustrerNodesOther.Tag = type;
						menuItemAddClusterNodes.MenuItems.Add( menuItemAddClustrerNodesOther);
				}
				MenuItem menuItemRemoveComputer = new MenuItem( Resources.Configuration_ComputerTreeNode_MenuItemRemoveComputer_Text, new EventHandler( menuItemRemoveComputer_Click));
					contextMenu.MenuItems.Add( menuItemRemoveComputer);

				treeController.OnWaiting( this, false);

				return contextMenu;
			}
		}

		private void menuItemAddClusterNodes_Click( object sender, EventArgs e)
		{
			// The item's text is the count itself, so clicking "3" adds three nodes. This parse
			// depends on the numbered items having plain digits as their text.
			int clusterNodeNumber = int.Parse( ((MenuItem)sender).Text);
			Type serviceType = (Type)((MenuItem)sender).Tag;

			AddClusterNodes( clusterNodeNumber, serviceType);
		}

		private void menuItemAddClusterNodesOther_Click( object sender, EventArgs e)
		{
			Type serviceType = (Type)((MenuItem)sender).Tag;
			SpecifyNumberOfClusterNodesDialog specifyNumberOfClusterNodesDialog = new SpecifyNumberOfClusterNodesDialog( otherNumber + 1);
			if( specifyNumberOfClusterNodesDialog.ShowDialog() == DialogResult.OK)
			{	AddClusterNodes( specifyNumberOfClusterNodesDialog.Number, serviceType);
			}
		}

		/// <summary>
		/// Finds or creates the service type child for this type, then appends number cluster node
		/// children. After each one it refreshes the service node's name and selects the new node,
		/// so the last node added ends up selected. Save runs once at the end. Example: number 3 on
		/// a computer with no node for the type creates one service type node with three cluster
		/// nodes beneath it.
		/// </summary>
		private void AddClusterNodes( int number, Type serviceType)
		{
			string serviceName = ClusterNodeObjectsManager.GetDisplayName( serviceType);
			string assemblyQualifiedTypeName = serviceType.AssemblyQualifiedName;
			ServiceTypeTreeNodeController serviceTypeTreeNodeController = GetServiceTypeTreeNodeController( assemblyQualifiedTypeName);
			if( serviceTypeTreeNodeController == null)
			{	
				serviceTypeTreeNodeController = new ServiceTypeTreeNodeController( treeController, configuration, computer, port, assemblyQualifiedTypeName, serviceName);
				Nodes.Add( serviceTypeTreeNodeController);
			}
			for( int i = 0; i < number; i++)
			{	
				ClusterNodeTreeNodeController clusterNodeTreeNodeController = new ClusterNodeTreeNodeController( treeController, configuration, computer, port, assemblyQualifiedTypeName, serviceName);
				serviceTypeTreeNodeController.Nodes.Add( clusterNodeTreeNodeController);
				serviceTypeTreeNodeController.UpdateName();
				treeController.OnSelected( clusterNodeTreeNodeController);
			}
			if( configuration.EffectImmediately)
			{
				configuration.Save();
			}
		}

		/// <summary>
		/// Order matters: the node is detached, then Dispose removes this computer's entries from
		/// the shared settings list, and only then does Save send the reduced list.
		/// </summary>
		private void menuItemRemoveComputer_Click( object sender, EventArgs e)
		{
			// Parent must be a TreeNodeController, or the cast throws.
			TreeNodeController treeNodeController = (TreeNodeController)Parent;
			treeNodeController.Nodes.Remove( this);
			Dispose();

			if( configuration.EffectImmediately)
			{
				configuration.Save();
			}
		}

		/// <summary>
		/// After base cleanup, removes from ClusterNodeSettingsList each entry CollectClusterNodes
		/// returns for this computer, so a later Save no longer sends them.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose ();
			System.Collections.Generic.List<ClusterNodeSettings> clusterNodeElementList = CollectClusterNodes( configuration.ClusterNodeSettingsList, computer, null);
			foreach( ClusterNodeSettings clusterNodeSettings in clusterNodeElementList)
			{	
				configuration.ClusterNodeSettingsList.Remove( clusterNodeSettings);
			}
		}
	}
	#endregion

}
