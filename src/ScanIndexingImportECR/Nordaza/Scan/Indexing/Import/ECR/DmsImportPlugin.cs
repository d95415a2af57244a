/*
 * Plugs the ECR DMS import into the indexing extension. Import takes the current DmsServiceManager
 * session, runs DmsImport so the user can pick entity types, and returns the resulting fields.
 */
using System.Collections;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using AlraVia.Customization.Model;
using System.Runtime.CompilerServices;
using Nordaza.Scan.Extension.ECR;

namespace Nordaza.Scan.Indexing.Import.ECR
{
    /// <summary>
    /// Import-Plugin for Indexing extension ECR
    /// </summary>
    public class DmsImportPlugin: IIndexingImport
    {
        public DmsImportPlugin() {}

        // IIndexingImport
        #region IIndexingImport Members

        public bool Import(ArrayList configuredFields, ref ArrayList fields, ArrayList references, ref Hashtable fieldCounts)
        {
            // Import ignores configuredFields and references and never reports field counts. It
            // returns false only when no session is available, leaving fields untouched; a
            // cancelled picker still returns true with an empty list.
            fieldCounts = null;

            DmsServiceManager.m_relationRetriever = false;
            ICustomizationModel custModel = DmsServiceManager.Session;

            if (custModel == null)
                return false;

            // Processes pending window messages before the picker dialog opens.
            System.Windows.Forms.Application.DoEvents();
            DmsImport myImport = new DmsImport(ref custModel);

            fields = myImport.GetAttributes();

            return true;
        }

        public string MenuEntry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StringTable.GetString("Import from ECR DMS..."); }
        }

        #endregion
    }
}
