/*
 * Defines the "DeliveryNote" document. Execute creates its fields for the given channel through
 * the base class, GetLegalFunctions names the ten Bob function types it allows, and
 * OpenPropertiesDialog ignores the channel and opens the settings dialog for the project currently
 * held by ProjectManager.Instance.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Base;

using Form = System.Windows.Forms.Form;
using DialogResult = System.Windows.Forms.DialogResult;

namespace DalmeVia.Common
{
	public class DeliveryDocument : BobDocument
	{
		public DeliveryDocument()
			: base()
		{
		}

		public override string Name
		{
			get { return "DeliveryNote"; }
		}

		public override void Execute(OutputChannel channel)
		{
			base.CreateFields(channel);
		}

        public override List<Type> GetLegalFunctions()
        {
            // A new list is built on every call, so a caller that changes it does not affect other
            // callers.
            return new List<Type> { typeof(Bob.UserPlainFieldFunction),
            typeof(Bob.DSEFunction),
            typeof(Bob.UserPlainListFunction),
            typeof(Bob.AmountFunction),
            typeof(Bob.DateFunction),
            typeof(Bob.DecimalFunction),
            typeof(Bob.PartnerFunction),
            typeof(Bob.TableFunction),
            typeof(Bob.RegExpFunction),
            typeof(Bob.LookupListFunction)
            };
        }

        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            return Bob.SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project); 
        }
    }
}
