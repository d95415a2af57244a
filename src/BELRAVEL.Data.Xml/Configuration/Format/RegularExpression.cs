using System;
using System.Runtime.InteropServices;
using BELRAVEL.Exceptions;
using System.Xml;
using Lannevia.Version;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// The format for a regular expression format
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("B70E02AD-A973-49C8-B912-02A5A3D53A32")]
	[ProgId("BELRAVEL.Data.Xml.Configuration.Format.RegularExpression")]
	public class RegularExpression : Format, IRegularExpressionFormat
	{
		/// <summary>
		/// The default caption for a format of this type
		/// </summary>
		public static readonly string	DefaultCaption	= ResourceString.Load("BELRAVEL.Data.Xml.Configuration.Formats", "RegularExpression.DefaultCaption");
		/// <summary>
		/// The XML element name for a format of this type
		/// </summary>
		public static readonly string XmlElementName = "regularexpression";
		/// <summary>
		/// The XML attribute name for the expression
		/// </summary>
		public static readonly string XmlExpression = "expression";
		/// <summary>
		/// The XML attribute name for the output format
		/// </summary>
		public static readonly string XmlOutputFormat = "outputformat";
		/// <summary>
		/// Creates a new instance of this format class and attaches an XML element to it
		/// </summary>
		public RegularExpression() : this(string.Empty, string.Empty, string.Empty)
		{
		}
		/// <summary>
		/// Creates a new instance of this format class specifically given the name, expression and output format
		/// </summary>
		/// <param name="name">The name</param>
		/// <param name="expression">The new expression</param>
		/// <param name="outputFormat">The new output format</param>
		public RegularExpression(string name, string expression, string outputFormat) : base(InternalXmlElement.document.CreateElement(XmlElementName))
		{
			Expression = expression;
			OutputFormat = outputFormat;
			Name = name;
		}
		/// <summary>
		/// Creates a new instance of this format class that is based on an existing XML element
		/// </summary>
		/// <param name="element"></param>
		internal RegularExpression(XmlElement element) : base(element) { }
		/// <see cref="IRegularExpressionFormat.Expression"/>
		public string Expression
		{
			get
			{
				return GetAttribute(XmlExpression);
			}
			set
			{
				// The attribute is stored before onModified runs, so listeners read the new value.
				SetAttribute(XmlExpression, value);
				onModified();
			}
		}
		/// <see cref="IRegularExpressionFormat.OutputFormat"/>
		public string OutputFormat
		{
			get
			{
				return GetAttribute(XmlOutputFormat);
			}
			set
			{
				SetAttribute(XmlOutputFormat, value);
				onModified();
			}
		}
		/// <see cref="BELRAVEL.Data.Xml.Configuration.Format.IFormat.CopyTo"/>
		public override void CopyTo(IFormat format)
		{
			// Only the exact same runtime type is accepted, so a subclass instance is rejected as
			// well as an unrelated format.
			if (format != null && format.GetType() != GetType())
				throw new InvalidTypeException(format.GetType(), GetType(), "format");

			// Shared format fields are copied first, then the two attributes specific to this
			// type.
			base.CopyTo(format);

			RegularExpression regularexpressionFormat = (RegularExpression)format;
			// Each setter raises onModified on the target, so one copy notifies once per
			// attribute.
			regularexpressionFormat.Expression = Expression;
			regularexpressionFormat.OutputFormat = OutputFormat;
		}
		/// <see cref="BELRAVEL.Data.Xml.Configuration.Format.IFormat.CompareTo"/>
		public override bool CompareTo(IFormat format)
		{
			// The base comparison runs before the type check, so a format of another type whose
			// common fields differ yields false instead of throwing.
			if (!base.CompareTo(format))
				return false;

			if (format != null && format.GetType() != GetType())
				throw new InvalidTypeException(format.GetType(), GetType(), "format");

			RegularExpression regularexpressionFormat = (RegularExpression)format;
			// String equality is ordinal and case-sensitive, and both attributes must match.
			return regularexpressionFormat.Expression == Expression && regularexpressionFormat.OutputFormat == OutputFormat;
		}
	}
}
