using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	using System;
	using System.Xml;
	using System.Runtime.InteropServices;
	using Lannevia.IO.Ini3;
	using Lannevia.Windows;

	/// <summary>
	/// Defines a regualar expression datatype.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("96C0DA7B-1E58-4058-982C-C7A5900D61E4")]
	[ProgId("BELRAVEL.Data.Xml.Configuration.DataType.RegularExpression")]
	[ComVisible(true)]
	public class RegularExpression : DataType, IRegularExpressionDataType
	{
		/// <summary>
		/// Defines the name of the element used to store the regualar expression datatype
		/// </summary>
		public static readonly string XmlElementName = "regularexpression";

		/// <summary>
		/// Defines the element of the expression.
		/// </summary>
		public static readonly string XmlExpression = "expression";

		/// <summary>
		/// Defines the element of the output format.
		/// </summary>
		public static readonly string XmlOutputFormat = "outputformat";

		/// <summary>
		/// Defines the element of the highlight format.
		/// </summary>
		public static readonly string XmlHighlightFormat = "highlightformat";

		/// <summary>
		/// Name of the default caption used when creating a new object.
		/// </summary>
		public static readonly string DefaultCaption = ResourceString.Load("BELRAVEL.Data.Xml.Configuration.DataTypes", "RegularExpression.DefaultCaption");	

		/// <summary>
		/// Contructor
		/// </summary>
		public RegularExpression() : this(string.Empty, string.Empty, string.Empty) { }

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="name">Name of the datatype</param>
		/// <param name="expression">regular expression</param>
		/// <param name="outputFormat">output format</param>
		public RegularExpression(string name, string expression, string outputFormat) : base(InternalXmlElement.document.CreateElement(XmlElementName))
		{
			// Each setter writes its attribute and calls onModified, so this constructor calls it
			// three times.
			Expression = expression;
			OutputFormat = outputFormat;
			Name = name;
		}

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="element">XmlElement</param>
		internal RegularExpression(XmlElement element)
			: base(element) { }

		/// <summary>
		/// Gets or sets the regular expression.
		/// </summary>
		public string Expression
		{
			get { return GetAttribute(XmlExpression); }
			set
			{
				// The value is kept as an attribute of the datatype element, not as a child
				// element.
				SetAttribute(XmlExpression, value);
				onModified();
			}
		}

		/// <summary>
		/// Gets or sets the output format.
		/// </summary>
		public string OutputFormat
		{
			get { return GetAttribute(XmlOutputFormat); }
			set
			{
				SetAttribute(XmlOutputFormat, value);
				onModified();
			}
		}

        /// <summary>
		/// Gets or sets the highlight format.
		/// </summary>
		public string HighlightFormat
        {
            get { return this.GetAttribute(XmlHighlightFormat); }
            set
            {
                // Null removes the attribute instead of writing an empty value, so null and an
                // empty string stay distinct in the XML.
                if (value != null)
                {
                    this.SetAttribute(XmlHighlightFormat, value);
                }
                else
                {
                    this.RemoveAttribute(XmlHighlightFormat);
                }

                onModified();
            }
        }

        /// <summary>
        /// Copies the current data type to the specified object.
        /// </summary>
        /// <param name="datatype">The object that receives the current data type</param>
        /// <exception cref="BELRAVEL.Exceptions.InvalidTypeException">The type of the object does not match.</exception>
        public override void CopyTo(IDataType datatype)
		{
			// Only the exact runtime type is accepted, so a subclass instance throws. The check
			// runs before base.CopyTo, so a mismatched target is left unchanged.
			if (datatype != null)
				if (datatype.GetType() != this.GetType())
					throw new InvalidTypeException(datatype.GetType(), GetType(), "datatype");
            base.CopyTo(datatype);
			RegularExpression dt = (RegularExpression)datatype;
			dt.Expression = Expression;
			dt.OutputFormat = OutputFormat;
			// Each assignment goes through the target's setters, so the target calls onModified
			// once per field.
			dt.HighlightFormat = HighlightFormat;
		}

		/// <summary>
		/// Determines whether the specified data type is equal to the current instance.
		/// </summary>
		/// <param name="datatype">The object to compare with the current data type</param>
		/// <returns>True if the specified data type is equal to the current instance; otherwise, False</returns>
		public override bool CompareTo(IDataType datatype)
		{
			// The base comparison runs first, so a datatype of another type returns False when the
			// base fields differ and throws only when they match.
			if (!base.CompareTo(datatype))
				return false;
			if (datatype != null) if (datatype.GetType() != this.GetType())
				throw new InvalidTypeException(datatype.GetType(), GetType(), "datatype");
			RegularExpression dt = (RegularExpression)datatype;
			// Strings compare by value with ordinal ==, so the comparison is case-sensitive.
			return
				dt.Expression == Expression &&
				dt.OutputFormat == OutputFormat && dt.HighlightFormat == HighlightFormat;
		}
	}
}
