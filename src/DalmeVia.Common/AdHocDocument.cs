/*
 * Defines a document type named "AdHocDocument" that allows no functions and shows no properties
 * dialog.
 */
using Bob;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class AdHocDocument : BobDocument
    {
        public AdHocDocument()
        {
        }

        public override string Name { get { return "AdHocDocument"; } }

        public override List<Type> GetLegalFunctions()
        {
            // A new empty list on each call, so this document permits no function types.
            return new List<Type>();
        }
        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // Returns Cancel without showing any dialog.
            return DialogResult.Cancel;
        }
    }

}
