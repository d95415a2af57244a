namespace DalmeVia.Common
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Bob;

    /// <summary>
    /// The Solution
    /// </summary>
    public class RemittanceAdviceDocument : BobDocument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemittanceAdviceDocument() :
            base()
        {
        }

        /// <summary>
        /// The solution name used in RightClient for this document type.
        /// The solution name is stored with the fax cover page and used
        /// by the application execution server to pick the right
        /// VBA form for doing VBA calculations or a fax class .DLL
        /// </summary>
        public override String Name
        {
            // This name is stored with the document and used to pick the processing form, so
            // renaming it breaks documents that were already stored.
            get { return "RemittanceAdvice"; }
        }

        /// <summary>
        /// Generates the output
        /// </summary>
        /// <param name="channel">The output engine</param>
        public override void Execute(OutputChannel channel)
        {
            // All of the output comes from the field creation, so the field set depends on the
            // base document's definition.
            CreateFields(channel);
        }

        /// <summary>
        /// Returns the list of allowed/legal functions for this document type.
        /// </summary>
        /// <returns>List of allowed/legal functions for this document type</returns>
        public override List<Type> GetLegalFunctions()
        {
            // Only these function types can be used for extraction on this document type, so
            // removing one makes that extraction unavailable here.
            return new List<Type>
            {
                typeof(UserPlainFieldFunction),
                typeof(DSEFunction),
                typeof(UserPlainListFunction),
                typeof(PartnerFunction),
                typeof(TableFunction),
                typeof(LookupListFunction),
                typeof(DateFunction),
                typeof(AmountFunction),
                typeof(RegExpFunction),
                typeof(DecimalFunction)
            };
        }

        /// <summary>
        /// This functions is used to show the form that let the user change settings.
        /// The specified channel is where function results are accumulated.
        /// </summary>
        /// <param name="channel"> The function results accumulated here </param>
        /// <returns> Ok / Cancel </returns>
        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // The settings open for the current project of the project manager, not for the
            // channel argument.
            return SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
        }

        private static void ConfigurePartner(OutputGroup og, string column, string lookupId)
        {
            // The display format shows the lookup column on the first line, then company, street,
            // and zip followed by city, with one line break between each.
            og.PresentationProperties.LookupListSettings = new LookupListSettings
            {
                Column = column,
                DisplayFormat = @" <" + column + ">" + "\n" +
                @" <COMPANY>" + "\n" +
                @"<STREET>" + "\n" +
                @"<ZIP> <CITYNAME>",
                LookupID = lookupId
            };
        }
    }
}
