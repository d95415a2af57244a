/*
 * Holds one parsed command-line value together with its Option, which may be null, and offers
 * Int32 parsing of the value.
 */
using System;

namespace Lorvidex.ProgramBase
{
	public class Setting
	{
		private String value;

		public Setting(Option option, String value)
		{
			Option = option;
			this.value = value;
		}

		public String Value
		{
			get { return this.value; }
			set { this.value = value; }
		} 
	
		public Option Option{get;set;}

		public bool HasValue
		{
			get 
			{
				return Value.Length > 0;
			}
		}

		public bool HasValueInt32
		{
			get 
			{
				// "42" gives true, while an empty value, "abc" or a number outside the Int32 range
				// gives false, because parse exceptions are caught.
				try
				{
					if(!HasValue) return false;
					Convert.ToInt32(Value);
					return true; 
				}
				catch
				{
					return false;
				}
			}
		}

		public int ToInt32()
		{
			return Convert.ToInt32(Value);
		}
	}
}
