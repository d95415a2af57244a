using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// A decimal number field. Its value is stored normalised by <see cref="DecimalNormFormat"/>;
	/// <see cref="Amount"/> derives from it with its own format.
	/// </summary>
	[XmlName("decimalType")]
	[FieldParameter(XmlName = "decimalType")]
	public class Decimal : Field, INormFormatProvider
	{
		/// <summary>
		/// Written to the "class" attribute so the node is read back as a decimal.
		/// </summary>
		private const string XMLNAME = "decimalType";

		private static DecimalNormFormat normFormat = new DecimalNormFormat();
		public virtual INormFormat GetNormFormat
		{
			get { return normFormat; }
		}

		public Decimal(DataPool dataPool, string name) : base(dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Decimal(DataPool dataPool, string name, decimal value) : this(dataPool, name)
		{
			SetValue(value);
		}

		public Decimal(DataPool dataPool, string name, string value) : this(dataPool, name)
		{
			this.Value = value;
		}

		public Decimal(DataPool dataPool, string name, string value, Rectangle zone) : this(dataPool, name, value)
		{
			this.Zone = zone;
		}

		public Decimal(DataPool dataPool, string name, decimal value, Rectangle zone) : this(dataPool, name, value)
		{
			this.Zone = zone;
		}

		public Decimal(DataPool dataPool, XmlNode xmlNode) : base(dataPool, xmlNode)
		{
		}

		public virtual void SetValue(decimal d)
		{
			INormFormat format = GetNormFormat;
			base.Value = format.Format(d, format.GetDefaultFormatString(), format.GetDefaultCulture());
		}

		public virtual decimal GetValue()
		{
			return (decimal)this;
		}

		public static implicit operator decimal(Decimal value)
		{
			INormFormat format = value.GetNormFormat;
			return (decimal)format.Parse(value.Value, format.GetDefaultCulture());
		}
	}
}
