/*
 * A dialog for configuring global script functions that reuses the auto-indexing configuration
 * form and keeps its settings under an HKLM registry node. The constructor lays out the form,
 * hides the inherited global depot button and sets a title from the string table. The overrides
 * supply the script type and the objects that scripts reach by global name.
 */
using System;
using System.Windows.Forms;
using System.Text;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Common;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel.CommonClass;
using Nordaza.Scan.ScanCore.ProcessingExtension;
using Nordaza.Clients.XImaging;
using Nordaza.Clients.XImaging.Helper;
using Nordaza.Clients.XImaging.Viewers;
using Nordaza.Clients.XImaging.Enums;

namespace Nordaza.Scan.Indexing
{
	public partial class FormConfigureGlobalScriptDepot : FormConfigureAutoIndexing
	{
		public FormConfigureGlobalScriptDepot()
			:base(new RegistryConfigNode(RegistryRoot.HKLM,  
				@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\GlobalScripts"))
		{
			InitComponent();
			
			this.Text							= StringTable.GetString("Global Function Depot");
		}

		#region private function
		private void InitComponent()
		{
			this.SuspendLayout();
			
			this.Name							= "FormConfigureGlobalScriptDepot";

			m_buttonGlobalDepot.Hide();
			
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		#region overriden method
		/// <summary>
		/// Each proxy is registered with the script engine under the name scripts use for it, such
		/// as Application or PageAttributes; new proxy objects are built on every call.
		/// </summary>
		protected override void SetProxies(IScripting scripting)
		{
			scripting.AddGlobalItem(new DocumentProxy(), "Document");
			scripting.AddGlobalItem(new AutoFieldList(), "Fields");

			scripting.AddGlobalItem(new DPDocumentProxy(ScriptType.GFDGlobal), "Document");
			scripting.AddGlobalItem(new FieldList(), "Fields");

			scripting.AddGlobalItem(new FieldProxy(null), "Field");
			scripting.AddGlobalItem(new StockProxy(), "Batch");			
			scripting.AddGlobalItem(new AppProxy(), "Application");
			scripting.AddGlobalItem(new PageAttrProxy(), "PageAttributes");
			scripting.AddGlobalItem(new SeparationProxy(), "Separation");
			scripting.AddGlobalItem(new DocAttrProxy(), "DocAttributes");

		}

		/// <summary>
		/// This is the same script type given to the DPDocumentProxy registered in SetProxies.
		/// </summary>
		protected override ScriptType GetScriptType()
		{
			return ScriptType.GFDGlobal;
		}
		
		protected override void buttonHelp_Click(object sender, EventArgs e)
		{
			HtmlHelpWrapper.Help(this, 0x30965);			
		}
		#endregion

	}
}
