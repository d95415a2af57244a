using System;
using System.Collections.Generic;
using BobFunctions;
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

		/// <summary>
		/// Execution only creates the fields on the given channel.
		/// </summary>
		public override void Execute(OutputChannel channel)
		{
			base.CreateFields(channel);
		}

        /// <summary>
        /// Only these function types may be attached to fields of this document; a new type is
        /// unavailable until it is added here.
        /// </summary>
        public override List<Type> GetLegalFunctions()
        {
            return new List<Type> { typeof(IES.Bob.UserPlainFieldFunction),
            typeof(IES.Bob.DSEFunction),
            typeof(IES.Bob.UserPlainListFunction),
            typeof(IES.Bob.AmountFunction),
            typeof(IES.Bob.DateFunction),
            typeof(IES.Bob.DecimalFunction),
            typeof(IES.Bob.PartnerFunction),
            typeof(IES.Bob.TableFunction),
            typeof(IES.Bob.RegExpFunction),
            typeof(IES.Bob.LookupListFunction)
            };
        }

        /// <summary>
        /// The dialog opens for the project currently open in the project manager; the channel
        /// argument is not used.
        /// </summary>
        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            return IES.Bob.SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project); 
        }
    }
}
