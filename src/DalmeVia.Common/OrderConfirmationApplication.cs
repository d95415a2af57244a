/*
 * Sets up two order confirmation applications, a first step and a second step, plus the document
 * type that both of them build their output with. Each application hands its base class a Bob
 * application object, a new OrderConfirmationDocument and a fixed output channel name, using a
 * parameterless constructor or one that takes a language and a cloud flag. Field setup runs
 * through SetFieldProperties overrides. These join a field's parent name and its own name, then
 * map the result to SetValidationProperties settings, adding a lookup for some fields. Only the
 * first application adds a default archive document type and creates hot spots after the base
 * environment is configured.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using Bob;
using RsoApi;
using IXRARIX.Base;



namespace DalmeVia.Common
{
    /// <summary>
    /// XmlInclude names this class itself, so XML serialization recognizes it as a derived type of
    /// its base.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(OrderConfirmationApplication))]
    public class OrderConfirmationApplication : BCCApplication
    {
        // The second part of the project name
        public static string SolutionDisplayName
        {
            // Returns a constant, so every instance and every caller sees the same display name.
            get { return "Order confirmation"; }
        }

        // Used by the serialization
        public OrderConfirmationApplication()
            :
            base(new Bob.OrderConfirmationApplication() as BobApplication, new OrderConfirmationDocument() as BobDocument, outputChannelName, false)
        {
        }

        /// <summary>
        /// Used by project configuration
        /// </summary>
        /// <param name="language"></param>
        /// <param name="cloud"></param>
        public OrderConfirmationApplication(
            RsoApi.Language language,
            bool cloud
            )
            :
            base(
                        new Bob.OrderConfirmationApplication(
                            IXRARIX.Base.MemberParams.formatInterpretationList
                            ) as BobApplication,
                        new OrderConfirmationDocument() as BobDocument,
                        outputChannelName,
                        language,
                        cloud
                        )
        {
            // Only this configuration constructor runs Init, so an instance built by the
            // serialization constructor keeps whatever archive document types were stored with it.
            Init();
        }

        /// <summary>
        /// Seeds one default archive document type, and only when the list is empty, so a list that
        /// is already configured is never replaced and repeated calls change nothing.
        /// </summary>
        private void Init()
        {
            // Count is read directly, which assumes the base class has already created
            // ArchiveDocumentTypes by this point.
            if (this.ArchiveDocumentTypes.Count == 0)
            {
                this.ArchiveDocumentTypes = new List<ArchiveDocumentType> { new ArchiveDocumentType
                    {
                        // The name is stored exactly as written, as the only entry of the new
                        // list.
                        Name = "/OTBC/9OC2"
                    }
                };
            }
        }

        #region ConfigureEnvironment
        // Create field properties, dynamic dsets etc.
        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            // The base configuration runs first, so whatever it sets up on the project exists
            // before the hot spots are created.
            base.ConfigureEnvironment(project);
            // Hot spots are built from the project's descriptor, not from the project object
            // itself.
            CreateHotSpots(project.Descriptor);
        }

        /// <summary>
        /// Builds the lookup key by joining names with no separator: a "Position" field under
        /// parent "Items" becomes "ItemsPosition", and a top-level "Vendor" stays "Vendor". Fields
        /// whose key matches no case are left unchanged.
        /// </summary>
        protected override void SetFieldProperties(
            OutputField bf
            )
        {
            // Absoulute name of the field is composed by the parent name if any
            string absName = bf.Name;
            if (bf.Parent != null)
            {
                absName = bf.Parent.Name + bf.Name;
            }
            // Otherwise uses the current field name

            switch (absName)
            {
                // Header fields
                case "DocumentNumber":
                    // In the header fields the numeric argument rises in steps of ten from 10 to
                    // 140, except that PONumber and OrderNumber share 30 and 120 is skipped.
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;
                case "DocumentDate":
                    SetValidationProperties(bf, true, 20, true, ControlType.TextBox);
                    break;
                case "PONumber":
                    SetValidationProperties(bf, true, 30, true, ControlType.TextBox);
                    break;
                case "OrderNumber":
                    SetValidationProperties(bf, true, 30, false, ControlType.TextBox);
                    break;
                case "DeliveryDate":
                    SetValidationProperties(bf, true, 40, true, ControlType.TextBox);
                    break;
                case "PaymentTerms":
                    SetValidationProperties(bf, false, 50, true, ControlType.TextBox);
                    break;
                case "Incoterms":
                    SetValidationProperties(bf, false, 60, true, ControlType.TextBox);
                    break;
                case "NetAmount":
                    SetValidationProperties(bf, false, 70, true, ControlType.TextBox);
                    break;
                case "DocumentCurrency":
                    SetValidationProperties(bf, false, 80, true, ControlType.TextBox);
                    break;
                case "Vendor":
                    // Vendor is a DownloadTextBox whose lookup list uses the key "LIFNR" against
                    // "VENDOR".
                    SetValidationProperties(bf, false, 90, false, ControlType.DownloadTextBox);
                    ConfigureLookup(bf, "LIFNR", "VENDOR"); // Set the LookupList
                    break;
                case "ShipTo":
                    SetValidationProperties(bf, false, 100, true, ControlType.DownloadTextBox);
                    // The fourth argument is a template of angle-bracket placeholders, one per
                    // line, with two placeholders separated by a space on the last line.
                    ConfigureLookup(bf, "WERKS", "PLANT", "<WERKS>\n<NAME1>\n<STRAS>\n<PSTLZ> <ORT01>"); // Set the LookupList
                    break;
                case "PODate":
                    SetValidationProperties(bf, true, 110, false, ControlType.TextBox);
                    break;
                case "Receiver":
                    SetValidationProperties(bf, true, 130, false, ControlType.DownloadTextBox);
                    ConfigureLookup(bf, "BUKRS", "COMPANY"); // Set the LookupList
                    break;
                case "Items":
                    // Items is the table field, and its columns reach the "Items…" cases below
                    // because the key carries the parent name "Items".
                    SetValidationProperties(bf, true, 140, true, ControlType.Table);
                    break;

                // The numbering for table columns starts again at 10, separate from the header
                // sequence.
                case "ItemsPosition":
                    SetValidationProperties(bf, false, 10, false, ControlType.TextBox);
                    break;
                case "ItemsPONumber":
                    SetValidationProperties(bf, false, 20, false, ControlType.TextBox);
                    break;
                case "ItemsMaterialNumber":
                    SetValidationProperties(bf, true, 30, true, ControlType.TextBox);
                    break;
                case "ItemsQuantity":
                    SetValidationProperties(bf, true, 40, true, ControlType.TextBox);
                    break;
                case "ItemsUnit":
                    SetValidationProperties(bf, true, 50, true, ControlType.TextBox);
                    break;
                case "ItemsDeliveryDate":
                    SetValidationProperties(bf, false, 60, true, ControlType.TextBox);
                    break;
                case "ItemsUnitPrice":
                    SetValidationProperties(bf, false, 70, true, ControlType.TextBox);
                    break;
                case "ItemsAmount":
                    SetValidationProperties(bf, false, 80, true, ControlType.TextBox);
                    break;
                case "ItemsText":
                    SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
                    // ReadOnly is set after SetValidationProperties, so this is the last
                    // presentation setting applied to the item text column.
                    bf.PresentationProperties.ReadOnly = true;
                    break;
                // These five keys are the "SimpleCol1" child columns of the candidate and address
                // list fields further down, and all of them get the same settings.
                case "TaxNumberCandidatesSimpleCol1":
                    SetValidationProperties(bf, false, 30, false, ControlType.TextBox);
                    break;
                case "MailAddressesSimpleCol1":
                    SetValidationProperties(bf, false, 30, false, ControlType.TextBox);
                    break;
                case "POCandidatesSimpleCol1":
                    SetValidationProperties(bf, false, 30, false, ControlType.TextBox);
                    break;
                case "IBANCandidatesSimpleCol1":
                    SetValidationProperties(bf, false, 30, false, ControlType.TextBox);
                    break;
                case "URLAddressesSimpleCol1":
                    SetValidationProperties(bf, false, 30, false, ControlType.TextBox);
                    break;
                case "TaxNumberCandidates":
                    // The list fields themselves pass 0 as the numeric argument, unlike the header
                    // and item fields.
                    SetValidationProperties(bf, false, 0, false, ControlType.TextBox);
                    break;
                case "IBANCandidates":
                    SetValidationProperties(bf, false, 0, false, ControlType.TextBox);
                    break;
                case "MailAddresses":
                    SetValidationProperties(bf, false, 0, false, ControlType.TextBox);
                    break;
                case "POCandidates":
                    SetValidationProperties(bf, false, 0, false, ControlType.TextBox);
                    break;
                case "URLAddresses":
                    SetValidationProperties(bf, false, 0, false, ControlType.TextBox);
                    break;
                case "PlantAddresses":
                    // Both plant fields use the LookupMatrix control, with the same arguments as
                    // the other list fields.
                    SetValidationProperties(bf, false, 0, false, ControlType.LookupMatrix);
                    break;
                case "PlantAttributes":
                    SetValidationProperties(bf, false, 0, false, ControlType.LookupMatrix);
                    break;
            }

        }
        #endregion


        /// <summary>
        /// Because this is a static field, it is already initialized when the constructors pass it
        /// to the base constructor call, before the instance exists.
        /// </summary>
        private static string outputChannelName = "OrderConfirmation";
    }

    /// <summary>
    /// A second application built on a different Bob application type and its own channel name. It
    /// defines no Init and no ConfigureEnvironment override, so it seeds no archive document type
    /// and creates no hot spots here.
    /// </summary>
    public class OrderConfirmationApplicationStep2 : BCCApplication
    {
        // The second part of the project name
        public static string SolutionDisplayName
        {
            get { return "Order confirmation step2"; }
        }

        /// <summary>
        /// This channel name is what separates the second step's output from the first
        /// application's "OrderConfirmation" channel.
        /// </summary>
        private static string outputChannelName = "OrderConfirmationStep2";
        #region Constructors
        /// <summary>
        /// Constructor for serialization
        /// </summary>
        public OrderConfirmationApplicationStep2()
            :
            base(new Bob.OrderConfirmationStep2Application() as BobApplication,
                new OrderConfirmationDocument() as BobDocument, outputChannelName, false)
        {
        }

        /// <summary>
        /// Constructor for configuration
        /// </summary>
        /// <param name="language"></param>
        /// <param name="cloud"></param>
        public OrderConfirmationApplicationStep2(
            RsoApi.Language language,
            bool cloud
            )
            :
            base(
                new Bob.OrderConfirmationStep2Application(
                    IXRARIX.Base.MemberParams.formatInterpretationList
                    ) as BobApplication,
                new OrderConfirmationDocument() as BobDocument,
                outputChannelName,
                language,
                cloud
                )
        {
        }
        #endregion


        /// <summary>
        /// Uses the same name joining as the first application, but only the key "PlantMatcher"
        /// gets settings, and every other field is left as it is.
        /// </summary>
        protected override void SetFieldProperties(
            OutputField of
            )
        {
            // Absoulute name of the field is composed by the parent name if any
            string absName = of.Name;
            if (of.Parent != null)
            {
                absName = of.Parent.Name + of.Name;
            }
            // Otherwise uses the current field name
            if (absName == "PlantMatcher")
                SetValidationProperties(of, false, 0, false, ControlType.LookupMatrix);
        }
    }

    /// <summary>
    /// Both applications construct this document type, so the same field creation, allowed
    /// functions and settings dialog serve both steps.
    /// </summary>
    public class OrderConfirmationDocument : BobDocument
    {
        #region Constructors
        /// <summary>
        /// Constructor for serialization
        /// </summary>
        public OrderConfirmationDocument()
            : base()
        {
        }
        #endregion
        #region Name

        public override String Name
        {
            // The returned name is a constant and has the same text as the first application's
            // output channel name.
            get { return "OrderConfirmation"; }
        }
        #endregion
        #region Execute

        public override void Execute(OutputChannel channel)
        {
            // Execution only creates the fields on the given channel.
            CreateFields(channel);
        }
        #endregion
        #region GetLegalFunctions

        public override List<Type> GetLegalFunctions()
        {
            // Returns a new list of seven function types on each call, so a caller that changes it
            // does not affect later calls.
            return new List<Type>(
                new Type[]{
                    typeof(UserPlainFieldFunction),
                    typeof(DSEFunction),
                    typeof(UserPlainListFunction),
                    typeof(PartnerFunction),
                    typeof(TableFunction),
                    typeof(RegExpFunction),
                    typeof(LookupListFunction),
                }
            );
        }
        #endregion
        #region OpenPropertiesDialog

        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // The channel argument is not used. The dialog is opened for the project that the
            // ProjectManager singleton currently holds, so a current project must be set.
            return Bob.SettingsDialog.CreateAndOpen(
                ProjectManager.Instance.CurrentProject.Project);
        }
        #endregion
    }
}
