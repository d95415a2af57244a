using System;
using System.Xml.Serialization;

using Bob;
using RsoApi;
using IXRARIX.Base;

namespace DalmeVia.Common
{
    [Serializable]
    [XmlInclude( typeof( IncomingQuotationApplication ) )]
    public class IncomingQuotationApplication : BCCApplication
    {
        public static string SolutionDisplayName
        {
            get
            {
                return "Incoming Quotation";
            }
        }

        /// <summary>
        /// Parameterless constructor, as XML serialization needs one to rebuild the application.
        /// </summary>
        public IncomingQuotationApplication() :
            base( new Bob.IncomingQuotationApplication(), new IncomingQuotationDocument(), outputChannelName, false )
        {
        }

        /// <summary>
        /// Builds the inner application with the format interpretation list and passes language and
        /// cloud on to the base.
        /// </summary>
        public IncomingQuotationApplication( Language lang, bool cloud ) :
            base( new Bob.IncomingQuotationApplication( MemberParams.formatInterpretationList ), new IncomingQuotationDocument(), outputChannelName, lang, cloud )
        {
        }

        public override void ConfigureEnvironment( Project project )
        {
            base.ConfigureEnvironment( project );
            // Runs after the base setup, so hot spots are built on the descriptor that setup has
            // already configured.
            CreateHotSpots( project.Descriptor );
        }

        protected override void SetFieldProperties( OutputField bf )
        {
            // Determine the Name of the Field
            string Name = bf.Name;
            if ( bf.Parent != null )
            {
                // Tabellenfeld --> Append Parent Name
                Name = bf.Parent.Name + bf.Name;
            }

            // Table column fields come here as the table name joined to the column name, e.g.
            // column "Unit" of "Items" gives "ItemsUnit". Fields matching no case are left with
            // their base properties.
            switch ( Name )
            {
                // Header check order runs 10 to 90 in steps of 10, so a new field can fit between
                // two others without renumbering.
                case "RfqNumber":
                    SetValidationProperties( bf, requiredState: true, measurePoints: 10, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "DocumentNumber":
                    SetValidationProperties( bf, requiredState: true, measurePoints: 20, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "DocumentDate":
                    SetValidationProperties( bf, requiredState: true, measurePoints: 30, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ValidityEndDate":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 40, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "DocumentCurrency":
                    SetValidationProperties( bf, requiredState: true, measurePoints: 50, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "NetAmount":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 60, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "Salesperson":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 70, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "Telephone":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 80, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "Items":
                    // The whole item table is required, while each of its columns is optional.
                    SetValidationProperties( bf, requiredState: true, measurePoints: 90, pleaseCheck: true, type: ControlType.Table );
                    break;
                // Column check order starts again at 10, as it counts within the table.
                case "ItemsNumber":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 10, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsMaterialNumber":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 20, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsDeliveryDate":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 30, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsQuantity":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 40, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsUnit":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 50, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsUnitPrice":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 60, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsAmount":
                    SetValidationProperties( bf, requiredState: false, measurePoints: 70, pleaseCheck: true, type: ControlType.PlainText );
                    break;
                case "ItemsText":
                    // Free item text comes last, at 100, is not flagged for checking, and is shown
                    // read-only.
                    SetValidationProperties( bf, requiredState: false, measurePoints: 100 , pleaseCheck: false ,type: ControlType.PlainText );
                    bf.PresentationProperties.ReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Also the document's Name; both must stay the same text.
        /// </summary>
        private static string outputChannelName = "IncomingQuotation";
    }
}
