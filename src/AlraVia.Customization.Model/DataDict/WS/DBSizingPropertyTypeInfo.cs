using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

using AlraVia.WSService;
using AlraVia.Customization.Model.WS;


namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// object holding database sizing information (used by DBSizingCalculator integration filter)
    /// </summary>
    public class DBSizingPropertyTypeInfo : WSAbstractModelItem
    {
        /// <summary>
        /// Holds per-property sizing estimates; the values are in-memory only and are shown and
        /// edited in the property table.
        /// </summary>
        private readonly string AttributeNamePrimitiveType          = "PrimitiveType";
        private readonly string AttributeNameAverageStringLength    = "AverageStringLength";
        private readonly string AttributeNameAverageValueCount      = "AverageValueCount";

        #region constructor

        /// <summary>
        /// default constructor
        /// </summary>
        public DBSizingPropertyTypeInfo() : base()
        {
        }


        /// <summary>
        /// initializes a new instance of the <see cref="DBSizingPropertyTypeInfo"/> with the specified Identifier
        /// </summary>
        /// <param name="identifier">The Identifier.</param>
        public DBSizingPropertyTypeInfo(string identifier)
        {
            // Unlike DBSizingInfo this constructor does not pass the identifier to the base
            // constructor but assigns the Identifier property directly.
            this.Identifier = identifier;
        }

        #endregion constructor


        #region InitAttributes
        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">
        /// The collection of attributes to add.
        /// </param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = AddAttribute(attributeCollection, "Identifier");
            attr.IsPersistent       = false;
            attr.Type               = typeof(string);

            // The primitive type is held as a model item reference so the display properties can
            // read its data type and multivalue flag.
            attr = AddModelItemAttribute( attributeCollection, this.AttributeNamePrimitiveType, typeof( IPrimitiveType), true );
            attr.IsPersistent       = false;

            attr = AddAttribute(attributeCollection, AttributeNameAverageStringLength);
            attr.IsPersistent       = false;
            attr.Type               = typeof(long);
            // Both averages default to 0, which the text properties below treat as "not
            // applicable" for types that do not use them.
            attr.InitialValue       = 0L;

            attr = AddAttribute(attributeCollection, AttributeNameAverageValueCount);
            attr.IsPersistent       = false;
            attr.Type               = typeof(long);
            attr.InitialValue       = 0L;
        }

        #endregion InitAttributes


        #region public properties

        /// <summary>
        /// Gets or sets the primitive type.
        /// </summary>
        /// <value>The primitive type.</value>
        public IPrimitiveType PrimitiveType
        {
            get
            {
                return GetAttributeValue(AttributeNamePrimitiveType) as IPrimitiveType;
            }
            set
            {
                SetAttributeValue(AttributeNamePrimitiveType, value);
            }
        }


        /// <summary>
        /// Gets or sets the average length of the string.
        /// </summary>
        /// <value>The average length of the string.</value>
        public long AverageStringLength
        {
            get
            {
                return (long)GetAttributeValue(AttributeNameAverageStringLength);
            }
            set
            {
                SetAttributeValue(AttributeNameAverageStringLength, value);
            }
        }


        /// <summary>
        /// formatted string to show AverageStringLength in property table
        /// </summary>
        /// <value>The average length of the string.</value>
        public string AverageStringLengthText
        {
            get
            {
                long iValue = this.AverageStringLength;
                // PrimitiveType must be set before this property is read, otherwise the data type
                // lookup fails.
                DataType dataType = this.PrimitiveType.DataType;
                // only DataType.String and DataType.BinaryData use AverageStringLength
                if ((0 == iValue) && (DataType.String != dataType) && (DataType.BinaryData != dataType))
                {
                    return "";
                }

                return iValue.ToString();
            }
        }



        /// <summary>
        /// Gets or sets the average value count.
        /// </summary>
        /// <value>The average value count.</value>
        public long AverageValueCount
        {
            get
            {
                return (long)GetAttributeValue(AttributeNameAverageValueCount);
            }
            set
            {
                SetAttributeValue(AttributeNameAverageValueCount, value);
            }
        }


        /// <summary>
        /// formatted string to show AverageValueCount in property table
        /// </summary>
        /// <value>The average value count.</value>
        public string AverageValueCountText
        {
            get
            {
                long iValue = this.AverageValueCount;
                bool bIsMultivalue = this.PrimitiveType.IsMultivalue;
                // only primitives marked as isMultivalue use AverageValueCount
                if ((0 == iValue) && (!bIsMultivalue))
                {
                    return "";
                }

                return iValue.ToString();
            }
        }

        #endregion public properties
    }
}
