using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Bob;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Runtime.HotFolders;

namespace DalmeVia.Common
{
	/// <summary>
	/// An extraction application as a project strategy: its document type, the output channel
	/// its functions fill, and what an imported cloud profile customises. The application plug-ins
	/// (BCC, ad hoc, generic...) derive from it; the plug-in manager finds them by this name.
	/// </summary>
	[Serializable]
	public abstract class BobApplicationBase : BaseApplicationStrategy
	{
		protected BobApplicationBase(bool cloud)
		{
			if (cloud)
			{
				ApplicationType = DrabeTix.Runtime.Base.ApplicationType.cloud;
			}
		}

		[XmlIgnore]
		public OutputChannel outputChannel;

		[XmlIgnore]
		public BobDocument documentType;

		public string OutputChannelName { get; set; }

		/// <summary>
		/// The /extract/struct of the cloud result this application was filled from; the validation
		/// client strips the returned result to it.
		/// </summary>
		[XmlIgnore]
		public System.Xml.XmlDocument cloudResult;

		/// <summary>
		/// The cultures of the output channel's strategy, space-separated.
		/// </summary>
		[XmlIgnore]
		public string cultures { get { return outputChannel.Strategy.Cultures; } }

		public bool isImageZipped { get; set; }
		public bool isFulltextZipped { get; set; }
		public bool isResultZipped { get; set; }

		/// <summary>
		/// Keeps the learned (ZENRATOR) data when the project is cleared or deleted.
		/// </summary>
		[XmlIgnore]
		public bool KeepZENRATORData { get; set; }

		/// <summary>
		/// Whether the profile's validation checks the document against SAP (the profile setting
		/// ExecuteCheckSAP).
		/// </summary>
		public bool CheckAvailable { get; set; }

		/// <summary>
		/// Sets the validation properties (order, required, control) of one field of the
		/// application's functions; an application without fixed fields sets none.
		/// </summary>
		protected virtual void SetFieldProperties(OutputField bf)
		{
		}

		public abstract void Configure();

		public abstract OutputGroup[] GetBobFunctions();

		public abstract NormFieldManager GetNormFieldManager();

		public abstract object GetIEEApplication();

		public abstract void SetDocumentProperties();

		public abstract void CopyAdhocFunctions(BobApplicationBase source);

		public abstract void CustomizeApplicationValidation(DataTable settings, DataTable fields, DataTable custom, int stepnum, int lastnum);

		public abstract void SetValidationProperties(OutputField outputgroup, bool notnull, int taborder, bool visibility, ControlType controltype);

		/// <summary>
		/// Sets only the validation properties that are named (order, required, control); the
		/// field keeps its other values.
		/// </summary>
		public void SetValidationProperties(OutputField outputgroup, int? index = null, bool? required = null, ControlType? type = null)
		{
			if (outputgroup.PresentationProperties == null)
			{
				outputgroup.PresentationProperties = outputChannel.GetPresentationProperties(outputgroup.DataSourceField);
			}
			if (outputgroup.CommonProperties == null)
			{
				outputgroup.CommonProperties = outputChannel.GetCommonProperties(outputgroup.DataSourceField);
			}
			SetValidationProperties(outputgroup, required ?? outputgroup.CommonProperties.NotNull, index ?? outputgroup.PresentationProperties.TabOrder,
				outputgroup.PresentationProperties.Visible, type ?? outputgroup.PresentationProperties.ControlType);
		}

		public abstract void Compatibility(int oldProjectVersion, int newProjectVersion, OutputChannel channel);

		/// <summary>
		/// The tag of the profile's hot spot, "&lt;descriptor Id&gt;_HotSpot", as the invoice
		/// strategy tags its connectors.
		/// </summary>
		public string GetHotSpotName(ProjectDescriptor descriptor)
		{
			return string.Format("{0}_{1}", descriptor.Id, "HotSpot");
		}

		/// <summary>
		/// Adds the profile's hot spot to the hot-folder service (a source named after the profile
		/// that runs its hot-spot sitemap on the documents of the In folder beside it), once, and
		/// only when the profile asks for hot spots.
		/// </summary>
		protected void CreateHotSpots(ProjectDescriptor descriptor)
		{
			if (!descriptor.CreateHotspots)
			{
				return;
			}
			IHotFolderConfigurationService hotSpotService;
			if (GetHotSpotConnectorInstances(out hotSpotService).Any(i => i.Config.Tag == GetHotSpotName(descriptor)))
			{
				return;
			}
			IConnectorConfiguration hotSpot = hotSpotService.CreateNewInstance(GuidFeedback);
			hotSpot.InstanceName = descriptor.Name;
			hotSpot.Tag = GetHotSpotName(descriptor);
			hotSpot.SiteMap = descriptor.InputSitemapFileName;
			string folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(descriptor.InputSitemapFileName), "In");
			System.IO.Directory.CreateDirectory(folder);
			((DrabeTix.Runtime.HotFolders.Connectors.FileSystemConnectorConfiguration)hotSpot).Folder = folder;
			hotSpotService.SaveInstance(hotSpot);
		}

		/// <summary>
		/// Removes the profile's hot spots from the hot-folder service.
		/// </summary>
		protected void DeleteHotSpots(ProjectDescriptor descriptor)
		{
			if (!descriptor.CreateHotspots)
			{
				return;
			}
			IHotFolderConfigurationService hotSpotService;
			foreach (InstanceInfo info in GetHotSpotConnectorInstances(out hotSpotService).Where(i => i.Config.Tag == GetHotSpotName(descriptor)))
			{
				hotSpotService.RemoveInstance(info.InstanceGuid);
			}
		}

		/// <summary>
		/// Saves the profile's hot spot again after its archive document types changed in the settings
		/// dialog, so the hot-folder service takes up the profile as it is now; the file-system source
		/// itself keeps no document types.
		/// </summary>
		public void UpdateArchDocTypeInHotSpot(ProjectDescriptor descriptor)
		{
			IHotFolderConfigurationService hotSpotService;
			foreach (InstanceInfo info in GetHotSpotConnectorInstances(out hotSpotService).Where(i => i.Config.Tag == GetHotSpotName(descriptor)))
			{
				hotSpotService.SaveInstance(info.Config);
			}
		}

		/// <summary>
		/// The instances of the hot-folder service of the info services host, as the invoice
		/// strategy reads them.
		/// </summary>
		public static List<InstanceInfo> GetHotSpotConnectorInstances(out IHotFolderConfigurationService hotSpotService)
		{
			return InvoiceApplicationStrategy.GetHotSpotConnectorInstances(out hotSpotService);
		}
	}
}
