using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Cluster.Gui.Properties;

namespace DrabeTix.Cluster.Gui
{
	/// <summary>
	/// Root of the configuration tree; its one child is the cluster node.
	/// </summary>
	internal class ClusterTreeController : TreeController
	{
		private ClusterTreeNodeController clusterTreeNodeController;

		public ClusterTreeController(Configuration configuration)
		{
			clusterTreeNodeController = new ClusterTreeNodeController(this, configuration);
			Nodes.Add(clusterTreeNodeController);
		}

		/// <summary>
		/// Rebuilds the tree from the configuration's current settings.
		/// </summary>
		public void Update()
		{
			clusterTreeNodeController.Update();
		}
	}

	/// <summary>
	/// Base of the configuration tree's nodes: they share the configuration they edit.
	/// </summary>
	internal abstract class ClusterBaseTreeNodeController : TreeNodeController
	{
		protected Configuration configuration;

		protected ClusterBaseTreeNodeController(ITreeController treeController, Configuration configuration) : base(treeController)
		{
			this.configuration = configuration;
		}

		public Configuration Configuration
		{
			get { return configuration; }
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// The settings of the cluster nodes on a computer (host name, case ignored); with a type
		/// name, only those of that service type.
		/// </summary>
		protected static List<ClusterNodeSettings> CollectClusterNodes(List<ClusterNodeSettings> list, string computer, string typeName)
		{
			List<ClusterNodeSettings> result = new List<ClusterNodeSettings>();
			foreach (ClusterNodeSettings settings in list)
			{
				if (string.Compare(new Uri(settings.AgentUrl).Host, computer, true) == 0
					&& (typeName == null || settings.ServiceType == typeName))
				{
					result.Add(settings);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// One cluster node of a service type on a computer; its properties are its settings.
	/// </summary>
	internal class ClusterNodeTreeNodeController : ClusterBaseTreeNodeController
	{
		private ClusterNodeSettings settings;

		public ClusterNodeTreeNodeController(ITreeController treeController, Configuration configuration, ClusterNodeSettings settings, string displayName)
			: base(treeController, configuration)
		{
			this.settings = settings;
			Name = settings.Name;
		}

		/// <summary>
		/// A new cluster node: its settings get the next free instance number of the service type
		/// on the computer and join the configuration's list.
		/// </summary>
		public ClusterNodeTreeNodeController(ITreeController treeController, Configuration configuration, string computer, int port, string assemblyQualifiedTypeName, string displayName)
			: base(treeController, configuration)
		{
			settings = new ClusterNodeSettings();
			settings.AgentUrl = string.Format("tcp://{0}:{1}/DrabeTix.Cluster.Agent", computer, port);
			settings.ServiceType = AssemblyQualifiedType.GetTypeName(assemblyQualifiedTypeName);
			settings.Assembly = AssemblyQualifiedType.GetAssemblyName(assemblyQualifiedTypeName);
			int instance = 0;
			foreach (ClusterNodeSettings other in CollectClusterNodes(configuration.ClusterNodeSettingsList, computer, settings.ServiceType))
			{
				instance = Math.Max(instance, other.Instance + 1);
			}
			settings.Instance = instance;
			configuration.ClusterNodeSettingsList.Add(settings);
			Name = settings.Name;
		}

		public ClusterNodeSettings Settings
		{
			get { return settings; }
		}

		public override Image Image
		{
			get { return Resources.ClusterNodeImage; }
		}

		public override void Dispose()
		{
			configuration.ClusterNodeSettingsList.Remove(settings);
		}

		public override object GetProperties()
		{
			PropertyBag propertyBag = new PropertyBag(this);
			propertyBag.GetValue += new PropertySpecEventHandler(PropertyBag_GetValue);
			propertyBag.SetValue += new PropertySpecEventHandler(PropertyBag_SetValue);
			propertyBag.Properties.Add(new PropertySpec("Name", typeof(string), new Attribute[] {
				new DisplayNameAttribute(Resources.ClusterNodeSettings_Name_DisplayName),
				new DescriptionAttribute(Resources.ClusterNodeSettings_Name_Description),
				new CategoryAttribute(Resources.ClusterNodeSettings_Name_Category),
				new ReadOnlyAttribute(true) }));
			propertyBag.Properties.Add(new PropertySpec("Description", typeof(string), new Attribute[] {
				new DisplayNameAttribute(Resources.ClusterNodeSettings_Description_DisplayName),
				new DescriptionAttribute(Resources.ClusterNodeSettings_Description_Description),
				new CategoryAttribute(Resources.ClusterNodeSettings_Description_Category) }));
			propertyBag.Properties.Add(new PropertySpec("AgentUrl", typeof(string), new Attribute[] {
				new DisplayNameAttribute(Resources.ClusterNodeSettings_AgentUrl_DisplayName),
				new DescriptionAttribute(Resources.ClusterNodeSettings_AgentUrl_Description),
				new CategoryAttribute(Resources.ClusterNodeSettings_AgentUrl_Category),
				new ReadOnlyAttribute(true) }));
			propertyBag.Properties.Add(new PropertySpec("Priority", typeof(int), new Attribute[] {
				new DisplayNameAttribute(Resources.ClusterNodeSettings_Priority_DisplayName),
				new DescriptionAttribute(Resources.ClusterNodeSettings_Priority_Description),
				new CategoryAttribute(Resources.ClusterNodeSettings_Priority_Category) }));
			propertyBag.Properties.Add(new PropertySpec("ExclusiveOperationTypes", typeof(StringArrayProperty), new Attribute[] {
				new DisplayNameAttribute(Resources.ClusterNodeSettings_exclusiveOperationTypes_DisplayName),
				new DescriptionAttribute(Resources.ClusterNodeSettings_exclusiveOperationTypes_Description),
				new CategoryAttribute(Resources.ClusterNodeSettings_exclusiveOperationTypes_Category),
				new EditorAttribute(typeof(SelectOperationTypesEditor), typeof(System.Drawing.Design.UITypeEditor)),
				new TypeConverterAttribute(typeof(StringArrayPropertyTypeConverter)) }));
			return propertyBag;
		}

		private void PropertyBag_GetValue(object o, PropertySpecEventArgs args)
		{
			switch (args.Property.Name)
			{
				case "Name": args.Value = settings.Name; break;
				case "Description": args.Value = settings.Description; break;
				case "AgentUrl": args.Value = settings.AgentUrl; break;
				case "Priority": args.Value = settings.Priority; break;
				case "ExclusiveOperationTypes": args.Value = new StringArrayProperty(settings.ExclusiveOperationTypes); break;
			}
		}

		private void PropertyBag_SetValue(object o, PropertySpecEventArgs args)
		{
			switch (args.Property.Name)
			{
				case "Description": settings.Description = (string)args.Value; break;
				case "Priority": settings.Priority = (int)args.Value; break;
				case "ExclusiveOperationTypes":
					settings.ExclusiveOperationTypes = args.Value is string ? ((string)args.Value).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : (string[])(StringArrayProperty)args.Value;
					break;
			}
			if (configuration.EffectImmediately)
			{
				configuration.Save();
			}
		}
	}

	/// <summary>
	/// Orders cluster node settings by instance number.
	/// </summary>
	internal class ClusterNodeSettingsComparer : IComparer<ClusterNodeSettings>
	{
		public int Compare(ClusterNodeSettings x, ClusterNodeSettings y)
		{
			return x.Instance.CompareTo(y.Instance);
		}
	}
}
