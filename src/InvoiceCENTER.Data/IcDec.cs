using DrabeTix.Data.Xml;
using System;
using System.Xml;

namespace InvoiceCENTER.Data
{

	/// <summary>
	/// Encapsulates the meta data of a decimal field.
	/// </summary>
	public class IcDec : IcFld
	{

		public IcDec() : base()
		{ }

		/// <summary>
		/// gets an object encapsulating the MetaData of a Field
		/// </summary>
		/// <param name="field">The field to encapsulate</param>
		public IcDec(Field field) : base(field)
		{ }
		

		/// <summary>
		/// gets an object encapsulating the MetaData of a subfield
		/// </summary>
		/// <param name="field">The field to encapsulate</param>
		/// <param name="Xpath">An Xpath query to yield the subfield relative to the given field</param>
		public IcDec(Field field, string Xpath) : base(field, Xpath)
		{ }

		/// <summary>
		/// Use this constructor to create a new external value object using an XML node as its root and the root's parent for
		/// additional XML data.
		/// </summary>
		public IcDec(XmlNode Root, DataPool pool) : base(Root, pool)
		{ }

		static private IcDec[] CreateArray(IcFld[] FieldArray)
		{
			IcDec[] icArray = new IcDec[FieldArray.Length];
			for (int i = 0; i < icArray.Length; i++) {
				icArray[i] = new IcDec((Field)FieldArray[i]);
			}
			return icArray;
		}

		static public new IcDec[] Create(Field Root, string Xpath)
		{
			return CreateArray(IcFld.Create(Root, Xpath));
		}
		
		static public new IcDec[] Create(XmlNode Root, DataPool pool, string Xpath)
		{
			return CreateArray(IcFld.Create(Root, pool, Xpath));
		}

		/// <summary>
		/// clone this into a distinct object
		/// </summary>
		public IcDec Clone()
		{
			IcDec clone = new IcDec((Field)field.Clone());
			clone.NormInfo = NormInfo.Clone();
			return clone;
		
		}

		/// <summary>
		/// Normalize the decimal by attempting to parse a string using the predefined decimal format culture
		/// as soon as this returns with a value, the format is stored as the number's "ok format" 
		/// </summary>
		public void Norm()
		{
			decimal parsed = decimal.MinValue;
			// Starts as NormERR, so any caught parse error leaves the field in error; other
			// exceptions, e.g. OverflowException, propagate.
			State = DataState.NormERR;
			try
			{
				// Parsed with ParseCulture and written back with FormatCulture, so the field text
				// is converted to the output format.
				parsed = decimal.Parse(((Field)this).Value, NormInfo.ParseCulture);
				State = DataState.Normalized;
				
			}
			catch (FormatException) {}
			catch (IndexOutOfRangeException) {}
			catch (ArgumentOutOfRangeException) {}

			if (State == DataState.Normalized) 
			{
				decimal dummy = parsed;
				String = dummy.ToString(NormInfo.FormatCulture);
			}
		}

		/// <summary>
		/// Determines wether this decimal has a value close to another decimal, within a given tolerance (which is also a decimal)
		/// </summary>
		public bool circa(decimal compareTo, decimal tolerance)
		{
			// The bound is inclusive: 10.00 vs 10.02 with tolerance 0.02 counts as close.
			if (Math.Abs((decimal)this - compareTo) <= tolerance)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Computes the sum of an array of IcDec's
		/// </summary>
		public static decimal Sum(IcDec[] decimals)
		{
			decimal sum = new decimal();
			foreach (IcDec d in decimals) 
			{
				// Empty fields count as 0; any other unparsable text throws on the cast.
				if (d.String != string.Empty) //ignore empty strings
					sum+=(decimal)d;
			}
			return sum;
		}

		/// <summary>
		/// Casts an IcDec to a decimal "in situ". Is supposed to ease the work with calculations when the operands
		/// have to be cast explicitly.
		/// </summary>
		public static implicit operator decimal(IcDec dec)
		{
			// Parses the raw value on each use, so it throws FormatException for empty or invalid
			// text.
			return decimal.Parse(((Field)dec).Value,dec.NormInfo.ParseCulture);
		}

		#region Comparison Operators
		/// <summary>
		/// Compares two IcDec's for implicitly casting them to decimal's.
		/// if the are both, it uses the normal comparison operator for decimals.
		/// </summary>
		public static bool operator <(IcDec dec1, IcDec dec2)
		{
			return ((decimal) dec1 < (decimal) dec2);
		}

		public static bool operator >(IcDec dec1, IcDec dec2)
		{
			return ((decimal) dec1 > (decimal) dec2);
		}
		#endregion
	}

}
