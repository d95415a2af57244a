using System;
using Microsoft.Win32;

namespace InvoiceCaptureCenter.SLD
{
	/// <summary>
	/// The PPMS data of an installation, as its setup writes them under the installation's
	/// registry key (local machine), one value per property of <see cref="IPPMSInfo"/>.
	/// </summary>
	public abstract class RegistryPPMSInfo : IPPMSInfo
	{
		private readonly string registryLocation;

		protected RegistryPPMSInfo(string registryLocation)
		{
			this.registryLocation = registryLocation;
		}

		private string Value(string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryLocation))
			{
				object value = key != null ? key.GetValue(name) : null;
				return value != null ? value.ToString() : string.Empty;
			}
		}

		public Guid ProductCode
		{
			get
			{
				string code = Value("ProductCode");
				return code.Length > 0 ? new Guid(code) : Guid.Empty;
			}
		}

		public string PPMS_ProductName { get { return Value("PPMS_ProductName"); } }
		public string PPMS_ProductName1 { get { return Value("PPMS_ProductName1"); } }
		public string PPMS_ProductName2 { get { return Value("PPMS_ProductName2"); } }
		public string PPMS_ProductName3 { get { return Value("PPMS_ProductName3"); } }
		public string PPMS_ProductName4 { get { return Value("PPMS_ProductName4"); } }
		public string PPMS_ProductNumber { get { return Value("PPMS_ProductNumber"); } }
		public string PPMS_SoftwareComponentVersion { get { return Value("PPMS_SoftwareComponentVersion"); } }
		public string PPMS_MainInstance { get { return Value("PPMS_MainInstance"); } }
		public string PPMS_ComponentVersionName_RecognitionServer { get { return Value("PPMS_ComponentVersionName_RecognitionServer"); } }
		public string PPMS_ComponentVersionID_RecognitionServer { get { return Value("PPMS_ComponentVersionID_RecognitionServer"); } }
		public string PPMS_ComponentVersionName_ValidationClient { get { return Value("PPMS_ComponentVersionName_ValidationClient"); } }
		public string PPMS_ComponentVersionID_ValidationClient { get { return Value("PPMS_ComponentVersionID_ValidationClient"); } }
		public string PPMS_ComponentVersionName_CustomizingClient { get { return Value("PPMS_ComponentVersionName_CustomizingClient"); } }
		public string PPMS_ComponentVersionID_CustomizingClient { get { return Value("PPMS_ComponentVersionID_CustomizingClient"); } }

		public string PPMS_RegistryLocation
		{
			get { return registryLocation; }
		}
	}

	/// <summary>
	/// PPMS data of the Invoice Capture Center installation.
	/// </summary>
	public class ICCPPMSInfo : RegistryPPMSInfo
	{
		public ICCPPMSInfo() : base(@"SOFTWARE\AlraVia\Invoice Capture Center\5.2")
		{
		}
	}

	/// <summary>
	/// PPMS data of the Business Center Capture installation.
	/// </summary>
	public class BCCPPMSInfo : RegistryPPMSInfo
	{
		public BCCPPMSInfo() : base(@"SOFTWARE\AlraVia\Business Center Capture\5.2")
		{
		}
	}
}
