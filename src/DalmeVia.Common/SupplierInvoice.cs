/*
 * Sets up two sales-order application variants and the document they share. OrderApplication adds
 * hot spots from the project descriptor after the base environment is configured. It also assigns
 * validation and presentation settings to each output field by matching a name built from the
 * field and its parent. OrderApplication2 changes only the step object and the output channel
 * name, and keeps the base behaviour for everything else. OrderDocument creates its fields through
 * the base class, limits which function types may be used, and opens the settings dialog for the
 * current project.
 */
using Bob;
using IXRARIX.Base;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace DalmeVia.Common
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(OrderApplication))]

    public class OrderApplication : BCCApplication
    {
        /// <summary>
        /// Passed to both constructors as the output channel name, so both construction paths use
        /// the same channel.
        /// </summary>
        private static string outputChannelName = "SalesOrder";

        public static string SolutionDisplayName
        {
            get
            {
                return "Sales order";
            }
        }

        //  For Interpretation
        public OrderApplication()
            : base(new Bob.OrderApplication(), new OrderDocument(), outputChannelName, false)
        {
        }

        //  For Combine
        public OrderApplication(RsoApi.Language lang, bool cloud)
            : base(new Bob.OrderApplication(MemberParams.formatInterpretationList),
                  new OrderDocument(), outputChannelName, lang, cloud)
        {
        }

        /// <summary>
        /// The base configuration runs first, so hot spots are created on an environment that is
        /// already configured.
        /// </summary>
        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            base.ConfigureEnvironment(project);
            CreateHotSpots(project.Descriptor);
        }

        protected override void SetFieldProperties(OutputField bf)
        {
            // Fields are matched on parent name plus child name. For example, a field "Quantity"
            // under parent "Items" is matched as "ItemsQuantity", and a field with no parent uses
            // its own name.
            var name = bf.Name; // IEE don't makes child-parent
            if (bf.Parent != null)
                name = bf.Parent.Name + bf.Name;

            // The switch has no default, so a field whose key matches no case keeps whatever
            // properties it already has.
            switch (name)
            {
                // SgmParty
                case "OrderNumber":
                    SetValidationProperties(bf, true, 10, true);
                    break;

                case "DocumentDate":
                    SetValidationProperties(bf, true, 20, true);
                    break;

                case "RefDocNumber":
                    SetValidationProperties(bf, false, 30, true);
                    break;

                case "ContactEmail":
                    SetValidationProperties(bf, true, 35, false);
                    break;

                case "RequestedDate":
                    SetValidationProperties(bf, true, 40, true);
                    break;

                case "PaymentTerms":
                    SetValidationProperties(bf, true, 50, true);
                    break;

                case "Incoterms":
                    SetValidationProperties(bf, true, 60, true);
                    break;

                case "NetAmount":
                    SetValidationProperties(bf, true, 70, true);
                    break;

                case "DocumentCurrency":
                    SetValidationProperties(bf, true, 80, true);
                    break;

                case "ShipTo":
                    // ShipTo and SoldTo are the only fields that get a Generic control and a
                    // lookup, both configured with the same "KUNNR" and "CUSTOMER" arguments.
                    SetValidationProperties(bf, true, 90, true, ControlType.Generic);
                    ConfigureLookup(bf, "KUNNR", "CUSTOMER");
                    break;

                case "SoldTo":
                    SetValidationProperties(bf, true, 100, true, ControlType.Generic);
                    ConfigureLookup(bf, "KUNNR", "CUSTOMER");
                    break;

                case "ShipToAddresses":
                    SetValidationProperties(bf, false, 102, false, ControlType.List);
                    break;

                case "SoldToAddresses":
                    SetValidationProperties(bf, false, 104, false, ControlType.List);
                    break;

                case "ShipToAttributes":
                    // The numeric arguments do not follow the case order. Attributes and addresses
                    // alternate: ShipToAttributes 101, ShipToAddresses 102, SoldToAttributes 103,
                    // SoldToAddresses 104, and then the candidate lists take 105 to 108.
                    SetValidationProperties(bf, false, 101, false, ControlType.List);
                    break;

                case "SoldToAttributes":
                    SetValidationProperties(bf, false, 103, false, ControlType.List);
                    break;

                case "TaxNumberCandidates":
                    SetValidationProperties(bf, false, 105, false);
                    break;

                case "MailAddresses":
                    SetValidationProperties(bf, false, 106, false);
                    break;

                case "IBANCandidates":
                    SetValidationProperties(bf, false, 107, false);
                    break;

                case "URLAddresses":
                    SetValidationProperties(bf, false, 108, false);
                    break;

                // SgmItem
                case "Items":
                    // Items is the only DataGrid field. Its child keys below start again at 10, so
                    // their numbers overlap with the top-level fields and are set only through the
                    // Items-prefixed keys.
                    SetValidationProperties(bf, false, 110, true, ControlType.DataGrid);
                    break;

                case "ItemsPosition":
                    SetValidationProperties(bf, false, 10, true);
                    break;

                case "ItemsMaterialNumber":
                    SetValidationProperties(bf, false, 20, true);
                    break;

                case "ItemsRequestedDate":
                    SetValidationProperties(bf, false, 30, true);
                    break;

                case "ItemsQuantity":
                    SetValidationProperties(bf, false, 40, true);
                    break;

                case "ItemsUnit":
                    SetValidationProperties(bf, false, 50, true);
                    break;

                case "ItemsUnitPrice":
                    SetValidationProperties(bf, false, 60, true);
                    break;

                case "ItemsAmount":
                    SetValidationProperties(bf, false, 70, true);
                    break;

                case "ItemsText":
                    SetValidationProperties(bf, false, 80, false);
                    // ItemsText is the only field this method also marks read-only, and that is
                    // done after its validation properties are set.
                    bf.PresentationProperties.ReadOnly = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Has no Serializable or XmlInclude attributes and overrides neither ConfigureEnvironment nor
    /// SetFieldProperties, so it creates no hot spots here and leaves field properties to the base
    /// class.
    /// </summary>
    public class OrderApplication2 : BCCApplication
    {
        private static string outputChannelName = "SalesOrderSnapMatch";

        public static string SolutionDisplayName
        {
            get
            {
                return "Sales order2";
            }
        }

        //  For Interpretation
        public OrderApplication2()
            : base(new Bob.OrderStep2Application(), new OrderDocument(), outputChannelName, false)
        {
        }

        //  For Combine
        public OrderApplication2(RsoApi.Language lang, bool cloud)
            : base(new Bob.OrderStep2Application(MemberParams.formatInterpretationList),
                  new OrderDocument(), outputChannelName, lang, cloud)
        {
        }
    }

    /// <summary>
    /// The same document type is created for both application variants, and a new instance is made
    /// in each constructor.
    /// </summary>
    public class OrderDocument : BobDocument
    {
        public OrderDocument()
        {
        }

        public override string Name
        {
            get
            {
                return "SalesOrder";
            }
        }

        /// <summary>
        /// Field creation is handed straight to the base class using the given channel.
        /// </summary>
        public override void Execute(OutputChannel channel)
        {
            base.CreateFields(channel);
        }

        /// <summary>
        /// Builds a new list on every call, so changing the returned list does not affect later
        /// calls.
        /// </summary>
        public override List<System.Type> GetLegalFunctions()
        {
            return new List<System.Type>
                {
                    typeof(UserPlainFieldFunction), typeof(DSEFunction), typeof(UserPlainListFunction),
                    typeof(AmountFunction), typeof(DateFunction), typeof(DecimalFunction),
                    typeof(CurrencyFunction), typeof(PartnerFunction), typeof(TableFunction),
                    typeof(RegExpFunction),
                    typeof(LookupListFunction)
                };
        }

        /// <summary>
        /// The dialog is opened for whichever project ProjectManager.Instance reports as current
        /// when this method is called.
        /// </summary>
        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            return SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
        }
    }
}
