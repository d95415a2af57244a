/*
 * Defines the "Generic" document type. It lists the twelve function types this document permits
 * and uses the project settings dialog as its properties dialog.
 */
using Bob;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class GenericDocument : BobDocument
    {
        public GenericDocument()
        {
        }

        public override string Name { get { return "Generic"; } }

        public override List<Type> GetLegalFunctions()
        {
            // A new list is built on each call, so a caller that changes the returned list does
            // not affect later calls.
            return new List<Type>
            {
                typeof(UserPlainFieldFunction),
                typeof(BarcodeFunction),
                typeof(UserPlainListFunction),
                typeof(PartnerFunction),
                typeof(TableFunction),
                typeof(LookupListFunction),
                typeof(ClassificationFunction),
                typeof(AmountFunction),
                typeof(DateFunction),
                typeof(DecimalFunction),
                typeof(DSEFunction),
                typeof(RegExpFunction)
            };
        }
        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // Relies on ProjectManager.Instance.CurrentProject being set. The channel argument is
            // ignored, and the dialog's result is returned unchanged.
            return SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
        }

    }
}
