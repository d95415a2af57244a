/*
 * Adapts a BCCApplication for incoming quotations. Both constructors pass a Bob quotation
 * application, a new IncomingQuotationDocument and the shared channel name to the base class.
 * ConfigureEnvironment adds hot spots after the base setup has run. SetFieldProperties matches
 * each output field by its combined name and applies fixed validation settings and a control type
 * to it.
 */
using System;
using System.Xml.Serialization;

using Bob;
using RsoApi;
using IXRARIX.Base;

namespace DalmeVia.Common
{
    /// <summary>
    /// XmlInclude registers this type with XmlSerializer so that it can be recognised when an
    /// instance is serialized through a base-class reference.
    /// </summary>
    [Serializable]
    [XmlInclude( typeof( IncomingQuotationApplication ) )]
    public class IncomingQuotationApplication : BCCApplication
    {
        /// <summary>
        /// It is static, so the name can be read without creating an application instance.
        /// </summary>
        public static string SolutionDisplayName
        {
            get
            {
                return "Incoming Quotation";
            }
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to deserialize this type. This one
        /// passes false in place of the language and cloud arguments and builds the Bob application
        /// without the format interpretation list.
        /// </summary>
        public IncomingQuotationApplication() :
            base( new Bob.IncomingQuotationApplication(), new IncomingQuotationDocument(), outputChannelName, false )
        {
        }

        /// <summary>
        /// Passes the given language and cloud flag through to the base class, and hands
        /// MemberParams.formatInterpretationList to the Bob application.
        /// </summary>
        public IncomingQuotationApplication( RsoApi.Language lang, bool cloud ) :
            base( new Bob.IncomingQuotationApplication( MemberParams.formatInterpretationList ), new IncomingQuotationDocument(), outputChannelName, lang, cloud )
        {
        }

        public override void ConfigureEnvironment( ProjectBaseBCC.Project project )
        {
            // The base configuration runs first, so hot spots are created against the descriptor
            // only after the project has been configured.
            base.ConfigureEnvironment( project );
            CreateHotSpots( project.Descriptor );
        }

        protected override void SetFieldProperties( OutputField bf )
        {
            // Determine the Name of the Field
            string Name = bf.Name;
            // Table fields have a parent. For example, a field Quantity whose parent is Items
            // becomes ItemsQuantity, while the Items table field itself has no parent and stays
            // Items.
            if ( bf.Parent != null )
            {
                // Tabellenfeld --> Append Parent Name
                Name = bf.Parent.Name + bf.Name;
            }

            // Names with no matching case fall through with no call, so those fields keep whatever
            // properties they already had. The second argument is true only for RfqNumber,
            // DocumentNumber, DocumentDate, DocumentCurrency and Items, and only Items gets a
            // Table control.
            switch ( Name )
            {
                case "RfqNumber":
                    SetValidationProperties( bf, true, 10, true, ControlType.TextBox );
                    break;
                case "DocumentNumber":
                    SetValidationProperties( bf, true, 20, true, ControlType.TextBox );
                    break;
                case "DocumentDate":
                    SetValidationProperties( bf, true, 30, true, ControlType.TextBox );
                    break;
                case "ValidityEndDate":
                    SetValidationProperties( bf, false, 40, true, ControlType.TextBox );
                    break;
                case "DocumentCurrency":
                    SetValidationProperties( bf, true, 50, true, ControlType.TextBox );
                    break;
                case "NetAmount":
                    SetValidationProperties( bf, false, 60, true, ControlType.TextBox );
                    break;
                case "Salesperson":
                    SetValidationProperties( bf, false, 70, true, ControlType.TextBox );
                    break;
                case "Telephone":
                    SetValidationProperties( bf, false, 80, true, ControlType.TextBox );
                    break;
                case "Items":
                    SetValidationProperties( bf, true, 90, true, ControlType.Table );
                    break;
                // Item columns start their integer argument again at 10, apart from the header
                // fields, which run from 10 to 90.
                case "ItemsNumber":
                    SetValidationProperties( bf, false, 10, true, ControlType.TextBox );
                    break;
                case "ItemsMaterialNumber":
                    SetValidationProperties( bf, false, 20, true, ControlType.TextBox );
                    break;
                case "ItemsDeliveryDate":
                    SetValidationProperties( bf, false, 30, true, ControlType.TextBox );
                    break;
                case "ItemsQuantity":
                    SetValidationProperties( bf, false, 40, true, ControlType.TextBox );
                    break;
                case "ItemsUnit":
                    SetValidationProperties( bf, false, 50, true, ControlType.TextBox );
                    break;
                case "ItemsUnitPrice":
                    SetValidationProperties( bf, false, 60, true, ControlType.TextBox );
                    break;
                case "ItemsAmount":
                    SetValidationProperties( bf, false, 70, true, ControlType.TextBox );
                    break;
                // ItemsText is the only case whose fourth argument is false. ReadOnly is set after
                // SetValidationProperties, so it holds whatever that call assigned.
                case "ItemsText":
                    SetValidationProperties( bf, false, 100, false, ControlType.TextBox );
                    bf.PresentationProperties.ReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Static field initializers run before any instance constructor, so both constructors can
        /// read this value as the channel name they pass to the base class.
        /// </summary>
        private static string outputChannelName = "IncomingQuotation";
    }
}
