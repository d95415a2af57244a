/*
 * Provides the "New field..." import entry. It opens a configuration dialog for a new, empty Field
 * and appends that Field to fields only when the dialog returns OK.
 */
using System.Collections;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing
{
	public class NewFieldImport : IIndexingImport
	{
		public NewFieldImport()
		{
		}

        public bool Import(ArrayList configuredFields, ref ArrayList fields, ArrayList references, ref Hashtable fieldCounts)
        {
            // fieldCounts is set to null even when the dialog is cancelled.
            fieldCounts = null;
            Field fconfig = new Field();
            FormConfigureField conf = new FormConfigureField(configuredFields, fconfig, references);
            if (conf.ShowDialog() == DialogResult.OK)
            {
                fields.Add(fconfig);
                return true;
            }
            else
            {
                return false;
            }
        }

		public string MenuEntry
		{
			get
			{
				return StringTable.GetString("New field...");
			}
		}
	}
}
