/*
 * Holds export settings in a field-only object and exposes them through a COM-visible wrapper.
 * ExportConfiguration carries the values and their defaults; ExportConfig owns one instance,
 * forwards each property to it, and loads or saves it through ConfigNodeOperations.Transform. The
 * configure methods pass the field by ref to ExportSettingsForm, so the dialog can edit the object
 * or replace it. Cloning copies the wrapper and then gives the copy its own shallow copy of the
 * settings.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Nordaza.Clients.ConfigManager;

using XImaging;
using static XImaging.EncodeTiff;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Field initializers give the values used before any config node is read: TIFF-only,
	/// multipage, JPEG compression, and UseOCROptions set to "no".
	/// </summary>
	[ConfigNodeValue]
	public class ExportConfiguration
	{

		public bool Multipage = true;

		public EOutputFormat OutputFormat = EOutputFormat.OutputFormatTiffOnly;
		/// <summary>
		/// Defaults to the same JPEG choice as TiffCompressionStyle, but nothing here keeps the two
		/// fields in step, so setting one leaves the other unchanged.
		/// </summary>
		public int CompressionColor = 10 /* JPeg */;
		public Compression TiffCompressionStyle = Compression.Jpeg;

		public EOutputFormat OCROutputFormat = EOutputFormat.OutputFormatUnknown;

		// OCR options
		public string		UseOCROptions = "no";
		public string		OcrLanguage = "ENGLISH";
		public string		OcrLanguageExtension = "off";
		public string		OcrTargetSearchable = "off";
		public string		OcrTargetPDFA = "off";
		public string		OcrSourceType = "multipage/tiff";
		public string		OcrDestinationType = "application/pdf";

		public ExportConfiguration Clone()
		{
			// The copy is shallow and made member by member, so string fields are shared between
			// the two objects.
			return (ExportConfiguration)MemberwiseClone();
		}
	}

	[Guid("B8418C67-F2A1-3D6D-AA96-AA7FBD1C0C22"), ComVisible(true)]
	public class ExportConfig : IExportConfig, ICloneable
	{
		private ExportConfiguration m_configuration;

		public ExportConfig()
		{
			m_configuration = new ExportConfiguration();
		}

		/// <summary>
		/// this() builds the defaults first, and Transform then reads configNode into that object.
		/// </summary>
		public ExportConfig(IConfigNode configNode) : this()
		{
			ConfigNodeOperations.Transform(m_configuration, configNode, false);
		}

		/// <summary>
		/// The default object from this() is dropped and the caller's instance is kept as is, so
		/// later edits through either reference are seen by both.
		/// </summary>
		public ExportConfig(ExportConfiguration config) : this()
		{
			m_configuration = config;
		}

		#region ICloneable implementation

		public object Clone()
		{
			ExportConfig clone = (ExportConfig)MemberwiseClone();
			// Without this line both wrappers would point at one ExportConfiguration, and an edit
			// through either one would reach the other.
			clone.m_configuration = m_configuration.Clone();
			return clone;
		}

		#endregion

		#region IExportConfig Member

		public bool Multipage
		{
			get { return m_configuration.Multipage; }
			set { m_configuration.Multipage = value; }
		}

		public EOutputFormat OutputFormat
		{
			get { return m_configuration.OutputFormat; }
			set { m_configuration.OutputFormat = value; }
		}

		public int CompressionColor 
		{
			get { return m_configuration.CompressionColor; }
			set { m_configuration.CompressionColor = value; }
		}

		public Compression TiffCompressionStyle
		{
			get { return m_configuration.TiffCompressionStyle; }
			set { m_configuration.TiffCompressionStyle = value; }
		}

		public DialogResult ConfigureWithParent(IntPtr parent)
		{
			// The second argument is false on every entry point except the two Multipage methods,
			// which pass true.
			ExportSettingsForm frm = new ExportSettingsForm(ref m_configuration, false);
			IWin32Window owner = new WindowWrapper(parent);

			return frm.ShowDialog(owner);
		}

		public DialogResult ConfigureExportWithParent(IntPtr parent, bool DisableOcrItems)
		{
			ExportSettingsForm frm = new ExportSettingsForm(ref m_configuration, false);
			// Set before ShowDialog so the flag is already in place when the form is shown.
			frm.DisableOCRItems = DisableOcrItems;
			IWin32Window owner = new WindowWrapper(parent);

			return frm.ShowDialog(owner);
		}

		public DialogResult Configure()
		{
			ExportSettingsForm frm = new ExportSettingsForm(ref m_configuration, false);

			// Without an owner argument, ShowDialog makes the currently active window the owner.
			return frm.ShowDialog();
		}

		public DialogResult ConfigureMultipageWithParent(IntPtr parent)
		{
			ExportSettingsForm frm = new ExportSettingsForm(ref m_configuration, true);
			IWin32Window owner = new WindowWrapper(parent);

			return frm.ShowDialog(owner);
		}

		public DialogResult ConfigureMultipage()
		{
			ExportSettingsForm frm = new ExportSettingsForm(ref m_configuration, true);

			return frm.ShowDialog();
		}

		public void SerializeConfiguration(IConfigNode configNode)
		{
			ConfigNodeOperations.Transform(configNode, m_configuration);
		}

		public void DeserializeConfiguration(IConfigNode configNode)
		{
			// Does the same read as the IConfigNode constructor, but into the object this wrapper
			// already holds.
			ConfigNodeOperations.Transform(m_configuration, configNode, false);
		}

		public IExportConfig MakeClone()
		{
			// Goes through Clone, so the result has its own settings copy.
			return (IExportConfig)Clone();
		}

		#endregion

		public ExportConfiguration ExportConfiguration
		{
			// Returns the live object, so changes made through it also change this wrapper.
			get { return m_configuration; }
		}

		public string UseOcrOptions
		{
			get { return m_configuration.UseOCROptions; }
			set { m_configuration.UseOCROptions = value; }
		}

		public string OcrLanguage
		{
			get { return m_configuration.OcrLanguage; }
			set { m_configuration.OcrLanguage = value; }
		}

		public string OcrLanguageExtension
		{
			get { return m_configuration.OcrLanguageExtension; }
			set { m_configuration.OcrLanguageExtension = value; }
		}

		public string OcrTargetSearchable
		{
			get { return m_configuration.OcrTargetSearchable; }
			set { m_configuration.OcrTargetSearchable = value; }
		}

		public string OcrTargetPDFA
		{
			get { return m_configuration.OcrTargetPDFA; }
			set { m_configuration.OcrTargetPDFA = value; }
		}

		public string OcrSourceType
		{
			get { return m_configuration.OcrSourceType; }
			set { m_configuration.OcrSourceType = value; }
		}

		public string OcrDestinationType
		{
			get { return m_configuration.OcrDestinationType; }
			set { m_configuration.OcrDestinationType = value; }
		}
	}	
}
