/*
 * Sets up the remittance advice solution on top of BCCApplication. Both constructors give the base
 * class a Bob remittance advice application, a new RemittanceAdviceDocument and the shared output
 * channel name; the GUI constructor also passes a format interpretation list, a language and a
 * cloud flag. ConfigureEnvironment runs the base setup and then creates hotspots from the project
 * descriptor. SetFieldProperties is an override that gives each known output field, found by its
 * parent-qualified name, its validation settings and control type.
 */
namespace DalmeVia.Common
{
    using System;
    using System.Xml.Serialization;
    using Bob;
    using RsoApi;
    using IXRARIX.Base;

    /// <summary>
    /// Holds specific remittance advice VbA functionality.
    /// The VbA file uses this class as follows:
    /// Public Sub OnVbaPrepareForm(form as Document)
    ///    CType(app,RemittanceAdviceApplication).ConfigureEnvironment(CType(doc, Project))
    /// End Sub
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(RemittanceAdviceApplication))]
    public class RemittanceAdviceApplication : BCCApplication
    {
        /// <summary>
        /// Static, so every instance reports to the same channel name; both constructors pass it to
        /// the base class.
        /// </summary>
        private static String outputChannelName = "RemittanceAdvice";
        
        /// <summary>
        /// The solution display name used in the selection form (CoreSolutionSelectForm.cs) - or
        /// the "Solution" drop-down-menu in RightFax and RightClient
        /// </summary>
        public static String SolutionDisplayName
        {
            // Fixed text with no localisation, whichever language the GUI constructor receives.
            get { return "Remittance advice"; }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public RemittanceAdviceApplication() :
            base(new Bob.RemittanceAdviceApplication(), new RemittanceAdviceDocument(), outputChannelName, false)
        {
        }
        
        /// <summary>
        /// Constructor used from BCC GUI
        /// </summary>
        public RemittanceAdviceApplication(RsoApi.Language lang, Boolean cloud) :
            base(new Bob.RemittanceAdviceApplication(IXRARIX.Base.MemberParams.formatInterpretationList), new RemittanceAdviceDocument(), outputChannelName, lang, cloud)
        {
        }

        /// <summary>
        /// Make hotspots available
        /// </summary>
        /// <param name="project"></param>
        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            // The base setup runs first, and hotspots are then built from the project's
            // Descriptor.
            base.ConfigureEnvironment(project);
            CreateHotSpots(project.Descriptor);
        }
        
        /// <summary>
        /// Called with one output field at a time. The field's lookup key is its own name with its
        /// parent's name in front, and that key picks the settings.
        /// </summary>
        protected override void SetFieldProperties(OutputField bf)
        {
            String fullOutputFieldName = bf.Name;
            // Fields inside a group take their parent's name as a prefix with no separator. For
            // example, TransactionDate under Items becomes "ItemsTransactionDate"; a top-level
            // field keeps its bare name.
            if (bf.Parent != null)
            {
                fullOutputFieldName = bf.Parent.Name + bf.Name;
            }

            // Any name not listed falls through with no settings applied. The numeric argument
            // climbs in steps of ten across the header fields and starts again at 10 for the Items
            // children.
            switch (fullOutputFieldName)
            {
                case "PaymentRefNumber":
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;

                case "PaymentDate":
                    SetValidationProperties(bf, true, 20, true, ControlType.TextBox);
                    break;

                case "PaymentAmount":
                    SetValidationProperties(bf, true, 30, true, ControlType.TextBox);
                    break;

                case "DocumentCurrency":
                    SetValidationProperties(bf, true, 40, true, ControlType.TextBox);
                    break;

                case "PaymentMethod":
                    SetValidationProperties(bf, true, 50, true, ControlType.TextBox);
                    break;

                // Payer and Receiver use lookup lists, so they also need a column and a lookup ID.
                // Here that is "KUNNR" with "CUSTOMER", and below it is "BUKRS" with "COMPANY".
                case "Payer":
                    SetValidationProperties(bf, true, 60, true, ControlType.LookupList);
                    ConfigureLookup(bf, "KUNNR", "CUSTOMER");
                    break;

                case "Receiver":
                    SetValidationProperties(bf, true, 70, true, ControlType.LookupList);
                    ConfigureLookup(bf, "BUKRS", "COMPANY");
                    break;

                // The four attribute and address fields share the same settings (false, 100,
                // false, TextBox), and each is also made read-only after the call.
                case "ReceiverAttributes":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "PayerAttributes":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "ReceiverAddresses":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "PayerAddresses":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                // Items is shown as a table. Its columns reach this switch as separate fields
                // whose names begin with "Items".
                case "Items":
                    SetValidationProperties(bf, false, 110, true, ControlType.Table);
                    break;

                case "ItemsTransactionDate":
                    SetValidationProperties(bf, false, 10, true, ControlType.TextBox);
                    break;

                case "ItemsTransactionType":
                    SetValidationProperties(bf, false, 20, true, ControlType.TextBox);
                    break;

                case "ItemsPayerRefNumber":
                    SetValidationProperties(bf, false, 30, true, ControlType.TextBox);
                    break;

                case "ItemsReceiverRefNumber":
                    SetValidationProperties(bf, false, 40, true, ControlType.TextBox);
                    break;

                case "ItemsAmountDeduction":
                    SetValidationProperties(bf, false, 50, true, ControlType.TextBox);
                    break;

                case "ItemsDeductionReason":
                    SetValidationProperties(bf, false, 60, true, ControlType.TextBox);
                    break;

                case "ItemsAmountNet":
                    SetValidationProperties(bf, false, 70, true, ControlType.TextBox);
                    break;

                case "ItemsAmountDiscount":
                    SetValidationProperties(bf, false, 80, true, ControlType.TextBox);
                    break;

                case "ItemsAmountGross":
                    SetValidationProperties(bf, false, 90, true, ControlType.TextBox);
                    break;

                // ItemsText is the only item column given the read-only settings that the
                // attribute and address fields use.
                case "ItemsText":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    bf.PresentationProperties.ReadOnly = true;
                    break;
            }
        }
    }
}
