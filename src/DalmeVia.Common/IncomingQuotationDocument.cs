/*
 * Describes the incoming quotation document to the Bob framework. It names the document, creates
 * its fields from an output channel, lists the function types allowed on it and opens the current
 * project's settings dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Bob;

namespace DalmeVia.Common
{
    public class IncomingQuotationDocument : BobDocument
    {
        public IncomingQuotationDocument()
           : base()
        {
        }

        public override string Name
        {
            get
            {
                return "IncomingQuotation";
            }
        }

        /// <summary>
        /// Field creation is handed entirely to the base class for the given channel.
        /// </summary>
        public override void Execute( OutputChannel channel )
        {
            base.CreateFields( channel );
        }

        public override List<Type> GetLegalFunctions()
        {
            // A new list is built on each call, so a caller can change it without affecting later
            // results.
            return new List<Type>()
            { typeof( UserPlainFieldFunction ),
              typeof( DSEFunction ),
              typeof( UserPlainListFunction ),
              typeof( AmountFunction ),
              typeof(DateFunction),
              typeof(DecimalFunction),
              typeof(PartnerFunction),
              typeof(TableFunction),
              typeof(RegExpFunction), 
              typeof(LookupListFunction)
             };
        }

        public override DialogResult OpenPropertiesDialog( OutputChannel channel )
        {
            // The dialog is opened for the project held by ProjectManager.Instance, and its result
            // is returned to the caller as it is.
            return Bob.SettingsDialog.CreateAndOpen( ProjectManager.Instance.CurrentProject.Project );
        }
    }
}
