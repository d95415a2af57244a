/*
 * A 64-bit integer field stored as text in its XML node, with class "int64Type". Values are
 * written with Int64NormFormat's default empty pattern and en-US culture and read back by the
 * implicit long conversion. Every arithmetic operator converts to long and returns a new Int64
 * with the left operand's pool and name, and ++ and -- are built on + and -.
 */
using System;
using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Int64.
	/// </summary>
	[XmlName("int64Type")]
	[FieldParameter(XmlName="int64Type")]
	public class Int64 : Field, INormFormatProvider
	{
		private const string XMLNAME = "int64Type";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[] 
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		/// <summary>
		/// One shared instance with static defaults, so a change to its format applies to every
		/// Int64 field.
		/// </summary>
		private static Int64NormFormat normFormat = new Int64NormFormat();
		public virtual INormFormat GetNormFormat
		{
			get { return normFormat; }
		}
		
		public Int64(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Int64(DataPool dataPool, string name, long value) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
			// An empty format string writes plain digits with no group separators, so 1234567
			// becomes "1234567".
			this.Value = value.ToString(normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture() );
		}

		public Int64(DataPool dataPool,string name,string value) : this(dataPool,name)
		{	
			this.Value = value; //hier wird auch das Zahlenformat normiert! 
		}

		public Int64(DataPool dataPool,string name,string value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}

		public Int64(DataPool dataPool,string name,long value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}


		public Int64(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public virtual void SetValue(long i)
		{
			this.Value = normFormat.Format(i, normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture() );
		}

		public virtual long GetValue()
		{
			return (long) this;
		}

		public static implicit operator long (Int64 value)
		{			
			// long.Parse with only a culture accepts just a sign and surrounding white space, so
			// stored text such as "1,234" throws here.
			return long.Parse(value.Value, normFormat.GetDefaultCulture() );
		}

		#region "Operatoren"

		public static Int64 operator+(Int64 i1, Int64 i2)
		{
			return new Int64(i1.dataPool, i1.Name, (long) i1 + (long) i2);
		}

		public static Int64 operator+(Int64 i1, long i2)
		{
			return new Int64(i1.dataPool, i1.Name, (long) i1 + i2);
		}

		public static Int64 operator-(Int64 i1, Int64 i2)
		{
			return new Int64(i1.dataPool, i1.Name, (long) i1 - (long) i2);
		}

		public static Int64 operator-(Int64 i1, long i2)
		{
			return new Int64(i1.dataPool, i1.Name, (long) i1 - i2);
		}

		public static Int64 operator*(Int64 i1, Int64 i2)
		{
			return new Int64(i1.dataPool, i1.name, (long) i1 * (long) i2);
		}

		public static Int64 operator*(Int64 i1, long i2)
		{
			return new Int64(i1.dataPool, i1.name, (long) i1 * i2);
		}

		public static Int64 operator/(Int64 i1, Int64 i2)
		{
			// Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3, and a
			// zero divisor throws DivideByZeroException.
			return new Int64(i1.dataPool, i1.name, (long) i1 / (long) i2);
		}

		public static Int64 operator/(Int64 i1, long i2)
		{
			return new Int64(i1.dataPool, i1.name, (long) i1 / i2);
		}

		/// <summary>
		/// i += 1 binds i to a new Int64 made by operator +, so the node the variable held before
		/// keeps its old value.
		/// </summary>
		public static Int64 operator ++(Int64 i)
		{
			i += 1;
			return i;
		}

		public static Int64 operator --(Int64 i)
		{
			i -= 1;
			return i;
		}
		#endregion
	}
} 
