/*
 * Holds an integer result in which int.MinValue means no value. Setting IntValue also sets State,
 * to Error for that sentinel and to Ok for anything else. ToString and Deserialize map the
 * sentinel to and from an empty string.
 */
using System;
using System.Globalization;

namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobIntegerResult
	/// 
	///////////////////////////////////////////////////////////////////////// 
	public class BobIntegerResult : BobResult
	{
		///////////////////////////////////////////////////////////////////
		/// Properties
		/// 
		public int IntValue
		{
			get
			{
				return this.intValue;
			}
			set
			{
				this.intValue = value;
				// State follows the value on every set, overriding any state copied from a base
				// result in the constructors below.
				if(value == int.MinValue)
				{
					this.State = BobResultState.Error;
				}
				else
				{
					this.State = BobResultState.Ok;
				}
			}
		}
		/// <summary>
		/// The parameterless constructor does not go through the setter, so there the value is the
		/// sentinel while State keeps the base default of Ok.
		/// </summary>
		int intValue = int.MinValue;

		///////////////////////////////////////////////////////////////////
		/// BobIntegerResult
		/// 
		protected BobIntegerResult() { }

		///////////////////////////////////////////////////////////////////
		/// BobIntegerResult
		/// 
		public BobIntegerResult(string name) : base(name)
		{
			// Going through the setter makes State Error until a real value is assigned.
			this.IntValue = int.MinValue;
		}
		
		///////////////////////////////////////////////////////////////////
		/// BobIntegerResult
		/// 
		public BobIntegerResult(string name, int value) : this(name)
		{
			this.IntValue = value;
		}
		
		///////////////////////////////////////////////////////////////////
		/// BobIntegerResult
		/// 
		public BobIntegerResult(BobResult baseRes, int value) : base(baseRes)
		{
			this.IntValue = value;
		}

		///////////////////////////////////////////////////////////////////
		/// BobIntegerResult
		/// 
		public BobIntegerResult(IntegerSerializationResult result) : base(result)
		{
			this.IntValue = Deserialize(result.value);
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (public member function)
		/// 
		public override SerializationResult ToSerializationResult()
		{
			return new IntegerSerializationResult(this);
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
		{
			if(this.IntValue == int.MinValue)
			{
				return "";
			}
			return this.IntValue.ToString(CultureInfo.InvariantCulture);
		}

		///////////////////////////////////////////////////////////////////
		/// Deserialize (private member function)
		/// 
		private int Deserialize(string str)
		{
			if(!string.IsNullOrEmpty(str))
			{
				try
				{
					// Parses with invariant culture. Text that is not a number is traced as a
					// warning and falls through to the sentinel, as do null and empty input.
					return int.Parse(str, CultureInfo.InvariantCulture);
				}
				catch(FormatException e)
				{
					trace.WriteWarning("Could not parse as integer: " + str, e);
				}
			}
			return int.MinValue;
		}
	}
}
