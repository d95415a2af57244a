/*
 * Holds a parsed number and uses a fixed marker decimal to mean no valid value. IsValid tests for
 * the marker, Serialize turns it into empty text, and Deserialize returns it for empty or
 * unparsable text. Values come from plain decimals, invariant-culture strings, serialisation
 * results, data pool fields or XML result nodes, and ToString gives the same text as Serialize.
 */
using System.Xml;
using System.Globalization;

using DrabeTix.Data.Xml;

namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobDecimalResult
	/// for amounts, quantities, weights...
	///////////////////////////////////////////////////////////////////////// 
	public class BobDecimalResult : BobResult
	{
		///////////////////////////////////////////////////////////////////
		/// Properties
		///
		/// Initialized with the invalid marker value
		///
		public decimal DecimalValue { get; set; } = new decimal(-1, -1, -1, true, (byte)0);

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		protected BobDecimalResult() : base() { DecimalValue = new decimal(-1, -1, -1, true, (byte)0); }

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult(string name) : base(name) { DecimalValue = new decimal(-1, -1, -1, true, (byte)0); }

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult(string name, decimal value) : base(name)
		{
			this.DecimalValue = value;
		}
		
		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult(BobResult baseRes) : base(baseRes) { ; }

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult(BobResult baseRes, decimal value) : base(baseRes)
		{
			this.DecimalValue = value;
		}

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult(BobResult baseRes, string value) : 
			this(baseRes, BobDecimalResult.Deserialize(value))
		{
		}

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult (DecimalSerializationResult result) : 
			this(new BobResult(result), BobDecimalResult.Deserialize(result.value))
		{
		}

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// Constructor from Field of doc-service-lib
		/// 
		public BobDecimalResult(IField field) : base(field)
		{
			// An empty or unparsable field value leaves the marker; a warning is traced only for
			// non-empty text that fails to parse.
			this.DecimalValue = BobDecimalResult.Deserialize(field.Value);
		}

		///////////////////////////////////////////////////////////////////
		/// BobDecimalResult
		/// 
		public BobDecimalResult (XmlNode root, int pageNo) : base(root, pageNo)
		{
			decimal decimalAmount;
			// Currency style also admits a currency symbol and parentheses for negatives, unlike
			// the number style that Deserialize uses. A node whose state is not ok gets the marker
			// even if its text is numeric.
			if (this.State == BobResultState.Ok && decimal.TryParse(this.RawResult, NumberStyles.Currency, CultureInfo.InvariantCulture, out decimalAmount))
			{
				this.DecimalValue = decimalAmount;
			}
			else
			{
				this.DecimalValue = new decimal(-1, -1, -1, true, (byte)0);
			}
		}

		public bool IsValid
		{
			get
			{
				return this.DecimalValue != new decimal(-1, -1, -1, true, (byte)0);
            }
        }

		///////////////////////////////////////////////////////////////////
		/// Deserialize (public static member function)
		/// 
		public static decimal Deserialize(string str)
		{
			if(!string.IsNullOrEmpty(str))
			{
				decimal dec;
				// Invariant culture makes '.' the decimal point and ',' a group separator, so
				// "1,234.50" gives 1234.50.
				if(decimal.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out dec))
				{
					return dec;
				}
				trace.WriteWarning("Could not parse as decimal: " + str);
			}
			return new decimal(-1, -1, -1, true, (byte)0);
		}

		///////////////////////////////////////////////////////////////////
		/// Serialize (public static member function)
		/// 
		public static string Serialize(decimal d)
		{
			// The marker becomes empty text, which Deserialize maps back to the marker, so an
			// invalid value survives a round trip.
			if(d == new decimal(-1, -1, -1, true, (byte)0))
			{
				return "";
			}
			else
			{
				return d.ToString(CultureInfo.InvariantCulture);
			}
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (public member function)
		/// 
		public override SerializationResult ToSerializationResult()
		{
			return new DecimalSerializationResult(this);
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
		{
			return Serialize(this.DecimalValue);
		}
	}
}
