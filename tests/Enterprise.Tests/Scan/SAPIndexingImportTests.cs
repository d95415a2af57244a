using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Extension.SAPExtension;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.Indexing.Import.SAP;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The SAP import as the indexing's configuration control runs it: the control loads the
	/// ScanIndexing*.dll plug-ins beside it, its "Import from SAP..." entry calls the business
	/// system of the SAP session (the stand-in system "ERP") through the connector.
	/// </summary>
	// the SAP session is process-wide, as in the extension manager's test
	[Collection("ScanExtensionManager")]
	public class SAPIndexingImportTests
	{
		[Fact]
		public void ImportFromSapAddsTheAttributesOfTheChosenDocumentTypeAsIndexFields()
		{
			NormDesignerTests.EnsureDisplay();
			// the stand-in's systems folder is process-wide; the SAP link's tests set it once
			SAPLinkTests.Configuration("");
			File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS"), "ERP.xml"),
@"<system user='SCANNER' password='secret' client='800'>
  <function name='/OTX/ALSC_RFC_BOR_AND_DOCTYPES'>
    <parameter name='PI_USE_ALPLUS'/>
    <table name='PET_BAPIRET2'/>
    <table name='PET_TYPES' when='PI_USE_ALPLUS=X'>
      <row MANDT='800' SAP_OBJECT='BKPF' AR_OBJECT='ZINVOICE' AR_OBJTEXT='Incoming invoice' ARCHIV_ID='A1' DOC_TYPE='PDF' OBJNAME='BKPF' OBJTEXT='Accounting document'/>
      <row MANDT='800' SAP_OBJECT='BUS2012' AR_OBJECT='ZORDER' AR_OBJTEXT='Purchase order' ARCHIV_ID='A1' DOC_TYPE='PDF' OBJNAME='BUS2012' OBJTEXT='Purchase order'/>
    </table>
  </function>
  <function name='/OTX/ALSC_RFC_ATTRIBUTES'>
    <parameter name='PI_SAP_OBJECT'/>
    <parameter name='PI_AR_OBJECT'/>
    <table name='PET_BAPIRET2'/>
    <table name='PET_ATTR' when='PI_AR_OBJECT=ZINVOICE'>
      <row TABNAME='ZINV' FIELDNAME='MANDT' INTTYPE='C' DATATYPE='CLNT' FIELDTEXT='Client' KEYFLAG='X'/>
      <row TABNAME='ZINV' FIELDNAME='BELNR' INTTYPE='C' DATATYPE='CHAR' FIELDTEXT='Document number' KEYFLAG='X'/>
      <row TABNAME='ZINV' FIELDNAME='BLDAT' INTTYPE='D' DATATYPE='DATS' FIELDTEXT='Document date' KEYFLAG=''/>
      <row TABNAME='ZINV' FIELDNAME='WRBTR' INTTYPE='F' DATATYPE='CURR' FIELDTEXT='Amount' KEYFLAG=''/>
    </table>
    <table name='PET_ATTR' when='PI_AR_OBJECT=ZORDER'>
      <row TABNAME='ZORD' FIELDNAME='EBELN' INTTYPE='C' DATATYPE='CHAR' FIELDTEXT='Order number' KEYFLAG='X'/>
    </table>
  </function>
</system>");
			// the login settings of the SAP session
			Config login = new Config { ApplicationServer = "ERP", SystemNumber = "00", Client = "800", Language = "EN", User = "SCANNER" };
			login.Password = SecureStringHelper.CreateSecureString("secret".ToCharArray());
			SessionManager.Instance.Config = login;

			IndexingMaskConfig mask = new IndexingMaskConfig();
			using (Form form = new Form())
			{
				IndexingConfigControl control = new IndexingConfigControl(mask);
				form.Controls.Add(control);
				form.Show();
				ContextMenu imports = (ContextMenu)typeof(IndexingConfigControl).GetField("contextMenuImport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
				MenuItem sap = imports.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Import from SAP...");

				// the user picks the invoices of the accounting documents in the business object browser
				string[] tree = null;
				Timer choose = new Timer { Interval = 100 };
				choose.Tick += delegate
				{
					BOBrowser browser = Application.OpenForms.OfType<BOBrowser>().FirstOrDefault();
					if (browser == null)
						return;
					choose.Stop();
					TreeView objects = browser.Controls.OfType<TreeView>().Single();
					tree = Nodes(objects.Nodes).Select(n => n.FullPath).ToArray();
					objects.SelectedNode = Nodes(objects.Nodes).Single(n => n.FullPath == @"A1\BKPF\Incoming invoice");
					browser.AcceptButton.PerformClick();
				};
				choose.Start();
				sap.PerformClick();

				Assert.Equal(new[] { "A1", @"A1\BKPF", @"A1\BKPF\Incoming invoice", @"A1\BUS2012", @"A1\BUS2012\Purchase order" }, tree);
				// the client column is not an index value; the key field is mandatory
				Field[] fields = mask.Fields.Cast<Field>().ToArray();
				Assert.Equal(new[] { "A1:BKPF:ZINVOICE:800:ZINV:BELNR ", "A1:BKPF:ZINVOICE:800:ZINV:BLDAT ", "A1:BKPF:ZINVOICE:800:ZINV:WRBTR " }, fields.Select(f => f.Name));
				Assert.Equal(new[] { "Document number", "Document date", "Amount" }, fields.Select(f => f.DisplayName));
				Assert.IsType<FieldTypeString>(fields[0].FieldType);
				Assert.IsType<FieldTypeDate>(fields[1].FieldType);
				Assert.IsType<FieldTypeDecimal>(fields[2].FieldType);
				Assert.Equal(new[] { true, false, false }, fields.Select(f => f.Mandatory));
				Assert.Equal(3, control.Controls.OfType<ListView>().Single().Items.Count);
			}
		}

		static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in Nodes(node.Nodes))
					yield return child;
			}
		}
	}
}
