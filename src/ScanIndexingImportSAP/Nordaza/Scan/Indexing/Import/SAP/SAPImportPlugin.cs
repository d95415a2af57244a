using System;
using System.Collections;
using System.Windows.Forms;
using System.Ixos;
using System.Ixos.Data;

using Nordaza.Clients.CommonLibrary;
using Ixos.Indexing.Converter;
using Nordaza.Scan.Indexing.Preview;
using Nordaza.Scan.Indexing.Resources;
using Ixos.Persistence.IndexingData;

using SAP.Middleware.Connector;
using System.Collections.Generic;
using Nordaza.Scan.App;
using Nordaza.Clients.CommonLibrary.Configuration;
using Nordaza.Scan.Extension.SAPExtension;
using Nordaza.Scan.Extension;

namespace Nordaza.Scan.Indexing.Import.SAP
{
    /// <summary>
    /// This class reads out attributes of selected category in a 
    /// given SAP System
    /// </summary>
    public class SAPImportPlugin : global::IIndexingImport
    {
        #region IIndexingImport Members
        //
        // Summary:
        //     Called to import user attributes..
        //
        // Parameters:
        //   configuredFields:
        //     configured fields that will be used during post import process.
        //
        //   fields:
        //     imported fields.
        //
        //   references:
        //     imported references.
        //
        // Returns:
        //     true if import was performed.
        public bool Import(ArrayList configuredFields, ref ArrayList fields, ArrayList references, ref Hashtable fieldCount)
        {
            // Every exception is caught here and shown, and then true is returned.
            try {
                SessionManager sessionManager = SessionManager.Instance;

                // import SAP fields..
                if (sessionManager.IsSAPDotNetConnectorInstalled())
                {
                    return ImportSAPAttributes(configuredFields, ref fields, references, ref fieldCount);
                }

                // Without the connector nothing is imported and false is returned.
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                Cursor.Current = Cursors.Default;
                return true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///  Import attributes for document types from sap system..
        /// </summary>
        /// <returns>true of success</returns>
        private bool ImportSAPAttributes(ArrayList configuredFields, ref ArrayList fields, ArrayList references, ref Hashtable fieldCount)
        {
            // The active connection's destination is used, so a session must already be connected.
            RfcDestination destination = SessionManager.Instance.ActiveConnection.Destination;

            if (destination == null)
                return false;

            SAPImport ctrl = new SAPImport(destination);
            List<SapBoInfo> boInfoList = ctrl.GetDocTypesAndAttributes();

            // Lets the UI repaint before the blocking remote call that follows.
            System.Windows.Forms.Application.DoEvents();
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // ask user to select indexing category..
            BOBrowser teventDlg2 = new BOBrowser(boInfoList);
            // The dialog result is not checked; a null Category covers both Cancel and a selection
            // that cannot be matched.
            teventDlg2.ShowDialog();

            if (teventDlg2.Category == null)
                return false;

            // Retrieve Attributes
            System.Windows.Forms.Application.DoEvents();
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;        
            // This replaces the caller's list; it is empty, never null, here because Category is
            // non-null.
            fields = ctrl.GetAttributes(teventDlg2.Category);

            // An empty result is reported but still counts as a performed import.
            if( fields.Count < 1 )
            {
                MessageBox.Show( null, StringTable.GetString( "NoAttributesImported" ), Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
            }

            return true;
        }
                
        #endregion Private Methods

        #region Public Properties
        /// <summary>
        /// The text that is being shown by the Extensibility framework, when choosing this menu entry
        /// </summary>
        public System.String MenuEntry
        {
            get
            {
                return ( StringTable.GetString( "ImportFromSAP" ) );
            }
        }
        #endregion

    }
}
