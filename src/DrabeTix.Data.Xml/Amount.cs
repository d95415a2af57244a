using System;
using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Amount.
	/// </summary>
	[XmlName("amountType")]
	[FieldParameter(XmlName="amountType")]
	public class Amount : Decimal
	{
		/// <summary>
		/// Written to the "class" attribute so the node is read back as an amount.
		/// </summary>
		private const string XMLNAME = "amountType";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[] 
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};


		private static AmountNormFormat normFormat = new AmountNormFormat();
		/// <summary>
		/// The shared AmountNormFormat governs parsing and default formatting for all Amount
		/// instances.
		/// </summary>
		public override INormFormat GetNormFormat
		{
			get { return normFormat; }
		}


		public Amount(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Amount(DataPool dataPool,string name,decimal dec) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
			// Stored in the default format and culture, e.g. 1234.5m with "N4" in en-US becomes
			// "1,234.5000".
			this.Value = dec.ToString(normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture());
		}

		public Amount(DataPool dataPool,string name,string value) : this(dataPool,name)
		{	
			// The Value setter of the base class handles normalisation of the number text.
			this.Value = value; //hier wird auch das Zahlenformat normiert!
		}

		public Amount(DataPool dataPool,string name,string value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}

		public Amount(DataPool dataPool,string name,decimal value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}

		public Amount(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		/// <summary>
		/// Writes through base.Value, so the stored text follows the default format and culture.
		/// </summary>
		public override void SetValue(decimal d)
		{
			base.Value = normFormat.Format(d, normFormat.GetDefaultFormatString(), normFormat.GetDefaultCulture() );
		}

		public override decimal GetValue()
		{
			return (decimal) this;
		}

		/// <summary>
		/// Fields whose State is not Ok are skipped, and an empty array gives 0.
		/// </summary>
		public static decimal Sum(Amount[] amounts)
		{
			decimal sum = new decimal();
			foreach(Amount a in amounts)
			{
				if (a.State==DataState.Ok) sum += (decimal) a;
			}
			return sum;
		}

		#region "Operators"

		/// <summary>
		/// Parses the stored text with the default culture, so a value written in another culture
		/// may not parse or may parse to another number.
		/// </summary>
		public static implicit operator decimal (Amount amount)
		{
			return decimal.Parse(amount.Value, normFormat.GetDefaultCulture() );
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator+(Amount amount, decimal dec)
		{
			// The result is a new node in the same pool under the same name; the operands are left
			// unchanged.
			return new Amount(amount.dataPool, amount.Name, (decimal) amount + dec);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator+(Amount amount, Amount amount2)
		{
			return new Amount(amount.dataPool, amount.Name, (decimal) amount + (decimal) amount2);
		}

        ///<summary>
        /// Returns a Decimal.
        ///</summary>
		public static Decimal operator-(Amount amount, Amount amount2)
		{
			// The declared return type is Decimal, the field class of this namespace, so the
			// result is still an Amount node.
			return new Amount(amount.dataPool, amount.Name, (decimal) amount - (decimal) amount2);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator-(Amount amount, decimal dec)
		{
			return new Amount(amount.dataPool, amount.Name, (decimal) amount - dec);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator*(Amount amount, Amount amount2)
		{
			return new Amount(amount.dataPool, amount.name, (decimal) amount * (decimal) amount2);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator*(Amount amount, decimal amount2)
		{
			return new Amount(amount.dataPool, amount.name, (decimal)amount * amount2);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator/(Amount amount, Amount amount2)
		{
			// Dividing by zero throws DivideByZeroException, as decimal division does.
			return new Amount(amount.dataPool, amount.name, (decimal) amount / (decimal) amount2);
		}

        ///<summary>
        /// Returns an Amount.
        ///</summary>
		public static Amount operator/(Amount amount, decimal amount2)
		{
			return new Amount(amount.dataPool, amount.name, (decimal) amount / amount2);
		}

        //-----Boolean-----

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator >(Amount a1, Amount a2)
        {
            // Both sides are parsed from text on every comparison, so an unparsable value throws
            // here.
            return ((decimal)a1 > (decimal)a2);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator >(Amount amount, decimal dec)
        {
            return ((decimal)amount > dec);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator >=(Amount a1, Amount a2)
        {
            return ((decimal)a1 >= (decimal)a2);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator >=(Amount amount, decimal dec)
        {
            return ((decimal)amount >= dec);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator <(Amount a1, Amount a2)
        {
            return ((decimal)a1 < (decimal)a2);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator <(Amount amount, decimal dec)
        {
            return ((decimal)amount < dec);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator <=(Amount a1, Amount a2)
        {
            return ((decimal)a1 <= (decimal)a2);
        }

        ///<summary>
        /// Returns a bool.
        ///</summary>
        public static bool operator <=(Amount amount, decimal dec)
        {
            return ((decimal)amount <= dec);
        }

		#endregion
	}
}
