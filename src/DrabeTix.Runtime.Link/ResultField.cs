/*
 * Describes one extracted field for XML serialization: which document part it belongs to, its
 * name, value, state, zone, confidence and raw value. The constructors reject empty names and
 * limit a Global Status field to the GlobalStatusFieldValue names. Shorthand constructors build
 * the Global Status, ErrorCode and ErrorDetails entries. Zone holds a page number and a rectangle
 * as separate serialized integers.
 */
using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

namespace DrabeTix.Runtime.Link
{
    public class ResultField
    {
        public const string InvoiceItemsTableName = "InvoiceItems";

        [XmlAttribute] public DocumentPart DocumentPart;
        /// <summary>
        /// Serialized under the shorter attribute names given here, such as Name and Value, not
        /// under the field names.
        /// </summary>
        [XmlAttribute("Name")] public string FieldName = "";
        [XmlAttribute("Value")] public string FieldValue = "";
        [XmlAttribute("State")] public DataState FieldState;
        [XmlElement("Zone")] public Zone FieldZone;
        [XmlAttribute("Confidence")] public int FieldConfidence = 100;
        [XmlAttribute("RawValue")] public string FieldRawValue = "";
        /// <summary>
        /// The allowed status values are read once from the enum names. The list copy is used for
        /// the case-sensitive Contains check.
        /// </summary>
        private static string[] GlobalStatusFieldValues = Enum.GetNames(typeof(GlobalStatusFieldValue));
        private static List<string> GlobalStatusFieldValuesList = new List<string>(GlobalStatusFieldValues);

        public ResultField()
        {

        }

        public ResultField(DocumentPart documentPart, string fieldName, string fieldValue, DataState fieldState, Zone fieldZone, int fieldconfidence, string fieldrawvalue)
        {
            if (fieldName == null || fieldName.Trim().Length <= 0)
                throw new Exception(Properties.Resources.FieldNameMustNotBeNullOrEmpty);

            // Only the pairing of Global part and Status name is checked. The same name in the
            // Header or Item part accepts any value.
            if (documentPart == DocumentPart.Global &&
                fieldName == GlobalFieldName.Status.ToString() && !GlobalStatusFieldValuesList.Contains(fieldValue))
                throw new Exception(Properties.Resources.InvalidFieldValue + " " + Properties.Resources.Value + " = " + fieldValue + ". " +
                    Properties.Resources.TheValueOfTheGlobalStatusFieldMustBeOneOf + " {" + string.Join(",", GlobalStatusFieldValues) + "}");

            this.DocumentPart = documentPart;
            this.FieldName = (fieldName == null) ? "" : fieldName;
            this.FieldValue = (fieldValue == null) ? "" : fieldValue;
            this.FieldState = fieldState;
            this.FieldZone = fieldZone;
            this.FieldConfidence = fieldconfidence;
            this.FieldRawValue = fieldrawvalue;
        }

        /// <summary>
        /// This overload leaves FieldConfidence at 100 and FieldRawValue empty.
        /// </summary>
        public ResultField(DocumentPart documentPart, string fieldName, string fieldValue, DataState fieldState, Zone fieldZone)
        {
            if (fieldName == null || fieldName.Trim().Length <= 0)
                throw new Exception(Properties.Resources.FieldNameMustNotBeNullOrEmpty);

            if (documentPart == DocumentPart.Global &&
                fieldName == GlobalFieldName.Status.ToString() && !GlobalStatusFieldValuesList.Contains(fieldValue))
                throw new Exception(Properties.Resources.InvalidFieldValue + " " + Properties.Resources.Value + " = " + fieldValue + ". " +
                    Properties.Resources.TheValueOfTheGlobalStatusFieldMustBeOneOf + " {" + string.Join(",", GlobalStatusFieldValues) + "}");

            this.DocumentPart = documentPart;
            this.FieldName = (fieldName == null) ? "" : fieldName;
            this.FieldValue = (fieldValue == null) ? "" : fieldValue;
            this.FieldState = fieldState;
            this.FieldZone = fieldZone;
        }

        /// <summary>
        /// This skips the validation above, which always succeeds for an enum value that has a
        /// name.
        /// </summary>
        public ResultField(GlobalStatusFieldValue status)
        {
            this.DocumentPart = DocumentPart.Global;
            this.FieldName = GlobalFieldName.Status.ToString();
            this.FieldValue = status.ToString();
        }

        public ResultField(GlobalErrorCodeFieldValue errorCode)
        {
            this.DocumentPart = DocumentPart.Global;
            this.FieldName = GlobalFieldName.ErrorCode.ToString();
            // The numeric code is padded to three digits, so code 7 is stored as '007'.
            this.FieldValue = ((int)errorCode).ToString("000");
        }

        public ResultField(Exception ex)
        {
            this.DocumentPart = DocumentPart.Global;
            this.FieldName = GlobalFieldName.ErrorDetails.ToString();
            // A null exception leaves FieldValue null. The validating constructors turn null into
            // an empty string instead.
            this.FieldValue = (ex == null) ? null : ex.Message;
        }
    }

    public class RejectReason
    {
        public int Reason { get; set; }
        public string Details { get; set; }

        public RejectReason()
        {

        }
    }

    public class Zone
    {
        [XmlAttribute] public int PageNr;
        [XmlAttribute] public int X;
        [XmlAttribute] public int Y;
        [XmlAttribute] public int Width;
        [XmlAttribute] public int Height;

        /// <summary>
        /// This private string is not serialized; only the five public integers reach XML.
        /// </summary>
        [XmlIgnore] private string rectdef = "";

        public Zone() { }
        public Zone(int pageNr, Rectangle rectangle)
        {
            this.Rectangle = rectangle;
            this.PageNr = pageNr;
        }

        [XmlIgnore]
        public Rectangle Rectangle
        {
            get
            {
                // A new Rectangle is built from the four fields on every get. Changing the
                // returned value does not change this Zone.
                return new Rectangle(this.X, this.Y, this.Width, this.Height);
            }
            set
            {
                X = value.X;
                Y = value.Y;
                Width = value.Width;
                Height = value.Height;
            }
        }
        [XmlIgnore]
        public string RectDef
        {
            get
            {
                return rectdef;
            }
            set
            {
                rectdef = value;
            }
        }
    }
}
