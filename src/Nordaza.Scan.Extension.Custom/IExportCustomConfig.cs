/*
 * Declares a COM-visible contract for a custom export configuration: saving and loading through
 * config nodes, showing a configuration dialog and reporting whether it is ready.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.Export;

namespace Nordaza.Scan.Extension.Custom
{
	/// <summary>
	/// The fixed Guid is the interface's COM identity, so changing it breaks COM clients bound to
	/// the old one.
	/// </summary>
	[ComVisible(true)]
	[Guid("FDCC901A-C7A1-4687-AE54-92C1745160A6")]
	public interface IExportCustomConfig
	{
		void Serialize(IConfigNode node);
		void Deserialize(IConfigNode node);
		string GetString(string id);
		IExportConfig ExportConfig { get; }
		System.Windows.Forms.DialogResult ConfigureWithParent(IntPtr parent, string[] attributeIDs);
		
		bool IsConfigured();
		bool IsCorrect();
		string  Name { get; }
		string  QueueName { get; set; }
		string	Base64Keys { get;set; }
		
		string Commands { get; set; }
	}
}
