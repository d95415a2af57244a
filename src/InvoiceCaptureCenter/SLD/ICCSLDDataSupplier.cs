using DrabeTix.Diagnostics.Tracing;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace InvoiceCaptureCenter.SLD
{
	/// <summary>
	/// Collects the system, product and component data of an installation and writes them as the
	/// SLD data file that <see cref="SLDDataSupplier.SendToSAP"/> sends.
	/// </summary>
	public class ICCSLDDataSupplier : SLDDataSupplier
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(ICCSLDDataSupplier));

		public ICCSLDDataSupplier(SLDConfigurationData config) : base(config)
		{
		}

		/// <summary>
		/// Reads the installation under the PPMS registry location; false when it is not installed.
		/// </summary>
		public override bool CollectData(IPPMSInfo ppmsInfo)
		{
			sldInfo = null;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ppmsInfo.PPMS_RegistryLocation))
			{
				if (key == null)
				{
					trace.WriteFine(string.Format("No installation at '{0}'.", ppmsInfo.PPMS_RegistryLocation));
					return false;
				}

				string version = (string)key.GetValue("Version", string.Empty);
				string installDir = (string)key.GetValue("InstallDir", string.Empty);
				string hostName = Dns.GetHostName();
				IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
				IPAddress address = hostEntry.AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);

				SLDInfo info = new SLDInfo();
				info.LocalSystemName = ppmsInfo.PPMS_MainInstance;
				info.ComputerName = Environment.MachineName;
				info.FQDName = hostEntry.HostName;
				info.IPAddress = address != null ? address.ToString() : string.Empty;
				info.Product = new SLDProduct
				{
					Name = ppmsInfo.PPMS_ProductName,
					Name1 = ppmsInfo.PPMS_ProductName1,
					Name2 = ppmsInfo.PPMS_ProductName2,
					Name3 = ppmsInfo.PPMS_ProductName3,
					Name4 = ppmsInfo.PPMS_ProductName4,
					Version = version,
					ServicePack = (string)key.GetValue("ServicePack", string.Empty),
					Id = ppmsInfo.PPMS_ProductNumber,
					ComponentVersion = ppmsInfo.PPMS_SoftwareComponentVersion,
					Vendor = (string)key.GetValue("Vendor", string.Empty),
					Manufacturer = (string)key.GetValue("Vendor", string.Empty),
					InstallDir = installDir
				};
				AddComponent(info, ppmsInfo.PPMS_ComponentVersionName_RecognitionServer, ppmsInfo.PPMS_ComponentVersionID_RecognitionServer, version, installDir);
				AddComponent(info, ppmsInfo.PPMS_ComponentVersionName_ValidationClient, ppmsInfo.PPMS_ComponentVersionID_ValidationClient, version, installDir);
				AddComponent(info, ppmsInfo.PPMS_ComponentVersionName_CustomizingClient, ppmsInfo.PPMS_ComponentVersionID_CustomizingClient, version, installDir);
				sldInfo = info;
			}
			trace.WriteFine(LogInfo);
			return true;
		}

		private static void AddComponent(SLDInfo info, string name, string id, string version, string installDir)
		{
			if (!string.IsNullOrEmpty(name))
				info.Components.Add(new SLDSoftwareComponent(name, version, id, installDir));
		}

		/// <summary>
		/// Writes the SLD data file into the temp folder and returns its path.
		/// </summary>
		public override string PrepareXml(SLDInfo sldInfo)
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateXmlDeclaration("1.0", "UTF-8", null));
			XmlElement root = document.CreateElement("SLD");
			document.AppendChild(root);

			XmlElement system = document.CreateElement("System");
			system.SetAttribute("LocalSystemName", sldInfo.LocalSystemName ?? string.Empty);
			system.SetAttribute("ComputerName", sldInfo.ComputerName ?? string.Empty);
			system.SetAttribute("FQDName", sldInfo.FQDName ?? string.Empty);
			system.SetAttribute("IPAddress", sldInfo.IPAddress ?? string.Empty);
			root.AppendChild(system);

			SLDProduct product = sldInfo.Product;
			XmlElement productElement = document.CreateElement("Product");
			productElement.SetAttribute("Name", product.Name ?? string.Empty);
			productElement.SetAttribute("Name1", product.Name1 ?? string.Empty);
			productElement.SetAttribute("Name2", product.Name2 ?? string.Empty);
			productElement.SetAttribute("Name3", product.Name3 ?? string.Empty);
			productElement.SetAttribute("Name4", product.Name4 ?? string.Empty);
			productElement.SetAttribute("Version", product.Version ?? string.Empty);
			productElement.SetAttribute("ServicePack", product.ServicePack ?? string.Empty);
			productElement.SetAttribute("Id", product.Id ?? string.Empty);
			productElement.SetAttribute("ComponentVersion", product.ComponentVersion ?? string.Empty);
			productElement.SetAttribute("Vendor", product.Vendor ?? string.Empty);
			productElement.SetAttribute("Manufacturer", product.Manufacturer ?? string.Empty);
			productElement.SetAttribute("InstallDir", product.InstallDir ?? string.Empty);
			root.AppendChild(productElement);

			foreach (SLDSoftwareComponent component in sldInfo.Components)
			{
				XmlElement componentElement = document.CreateElement("Component");
				componentElement.SetAttribute("Name", component.Name);
				componentElement.SetAttribute("Version", component.Version);
				componentElement.SetAttribute("Id", component.Id);
				componentElement.SetAttribute("InstallDir", component.InstallDir);
				componentElement.SetAttribute("LogDir", component.LogDir);
				productElement.AppendChild(componentElement);
			}

			string fileSavePath = Path.Combine(Path.GetTempPath(), "SLD_" + sldInfo.Product.Id + ".xml");
			document.Save(fileSavePath);
			return fileSavePath;
		}
	}
}
