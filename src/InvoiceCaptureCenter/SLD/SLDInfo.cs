/*
 * Plain data holders for SLD data: SLDInfo describes one host by system name, computer name, FQDN
 * and IP address, with one SLDProduct and a list of SLDSoftwareComponent entries.
 * SLDDataSupplier.LogInfo reads these objects and PrepareXml receives an SLDInfo; the classes
 * themselves validate nothing.
 */
using System.Collections.Generic;

namespace InvoiceCaptureCenter.SLD
{

	#region SLDInfo Class

	public class SLDInfo
	{
		#region Private Fields

		private SLDProduct product;
		/// <summary>
		/// Starts as an empty list, so a new SLDInfo can be iterated at once; the setter can still
		/// replace it with null.
		/// </summary>
		private List<SLDSoftwareComponent> components = new List<SLDSoftwareComponent>();
		#endregion

		#region Public Properties


		public string LocalSystemName { get; set; }

		public string ComputerName { get; set; }

		public string FQDName { get; set; }

		public string IPAddress { get; set; }

		public SLDProduct Product
		{
			get { return product; }
			set { product = value; }
		}

		public List<SLDSoftwareComponent> Components
		{
			get { return components; }
			set { components = value; }
		}

		#endregion
	}

	#endregion

	#region SLDProduct Class

	public class SLDProduct
	{
		#region Public Properties

		public string Name { get; set; }
		/// <summary>
		/// Name1 is the only name LogInfo reports, under the label Product.Name.
		/// </summary>
		public string Name1 { get; set; }
		public string Name2 { get; set; }
		public string Name3 { get; set; }
		public string Name4 { get; set; }
		public string Version { get; set; }

		public string ServicePack { get; set; }

		public string Id { get; set; }

		public string ComponentVersion { get; set; }

		public string Vendor { get; set; }

		public string Manufacturer { get; set; }

		public string InstallDir { get; set; }

		#endregion
	}

	#endregion

	public class SLDSoftwareComponent
	{
		#region Private Fields

		/// <summary>
		/// These defaults only matter where the constructor sets nothing: logDir stays empty until
		/// LogDir is assigned, while the other four are always overwritten by the constructor's
		/// arguments, even with null.
		/// </summary>
		private string name = string.Empty;
		private string version = string.Empty;
		private string id = "0";
		private string installDir = string.Empty;
		private string logDir = string.Empty;

		#endregion

		#region Constructors

		public SLDSoftwareComponent(string name, string version, string id, string installDir)
		{
			this.name = name;
			this.version = version;
			this.id = id;
			this.installDir = installDir;
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public string InstallDir
		{
			get { return installDir; }
			set { installDir = value; }
		}

		public string LogDir
		{
			get { return logDir; }
			set { logDir = value; }
		}

		#endregion
	}
}
