/*
 * A double field stored as text in its XML node, with class "doubleType". Values are written with
 * DoubleNormFormat's default format and culture, an empty pattern and en-US unless these are
 * changed. They are read back by the implicit double conversion, which parses in that same
 * culture. The arithmetic operators convert both operands to double and return a new Double with
 * the left operand's pool and name, leaving the operands unchanged.
 */
using System;
using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Double.
	/// </summary>
	[XmlName("doubleType")]
	[FieldParameter(XmlName="doubleType")]
	public class Double : Field, INormFormatProvider
	{
		private const string XMLNAME = "doubleType";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[] 
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		/// <summary>
		/// All Double fields share this one instance, and its defaults are static, so a change to
		/// them applies to every field.
		/// </summary>
		private static DoubleNormFormat normFormat = new DoubleNormFormat();
		/// <summary>
		/// Virtual so a subclass can offer its own format, but the constructors, SetValue and the
		/// conversion use the static normFormat directly.
		/// </summary>
		public virtual INormFormat GetNormFormat
		{
			get { return normFormat; }
		}


		public Double(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Double(DataPool dataPool, string name, double value ) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
			// An empty format string gives the general numeric form, so 0.1 becomes "0.1" under
			// en-US.
			this.Value = value.ToString(normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture() );
		}

		public Double(DataPool dataPool,string name,string value) : this(dataPool,name)
		{	
			this.Value = value; //hier wird auch das Zahlenformat normiert!
		}

		public Double(DataPool dataPool,string name,string value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}

		public Double(DataPool dataPool,string name,double value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}


		public Double(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public virtual void SetValue(double d)
		{
			// The double is boxed and passed to the shared format, which casts it back and formats
			// it with the default pattern and culture.
			this.Value = normFormat.Format(d, normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture() );
		}

		public virtual double GetValue()
		{
			return (double) this;
		}

		public static implicit operator double (Double value)
		{
			// double.Parse with only a culture allows group separators, so under the en-US default
			// "1,5" reads as 15.
			return double.Parse(value.Value, normFormat.GetDefaultCulture() );
		}

		#region "Operatoren"

		public static Double operator+(Double d1, Double d2)
		{
			return new Double(d1.dataPool, d1.Name, (double) d1 + (double) d2);
		}

		public static Double operator+(Double d1, double d2)
		{
			return new Double(d1.dataPool, d1.Name, (double) d1 + d2);
		}

		public static Double operator-(Double d1, Double d2)
		{
			return new Double(d1.dataPool, d1.Name, (double) d1 - (double) d2);
		}

		public static Double operator-(Double d1, double d2)
		{
			return new Double(d1.dataPool, d1.Name, (double) d1 - d2);
		}

		public static Double operator*(Double d1, Double d2)
		{
			return new Double(d1.dataPool, d1.name, (double) d1 * (double) d2);
		}

		public static Double operator*(Double d1, double d2)
		{
			return new Double(d1.dataPool, d1.name, (double) d1 * d2);
		}

		public static Double operator/(Double d1, Double d2)
		{
			// Dividing by zero follows double rules and gives Infinity or NaN, which are then
			// formatted and stored as text.
			return new Double(d1.dataPool, d1.name, (double) d1 / (double) d2);
		}

		public static Double operator/(Double d1, double d2)
		{
			return new Double(d1.dataPool, d1.name, (double) d1 / d2);
		}

		#endregion

	}
}
