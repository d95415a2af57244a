using System;

namespace BELRAVEL.ProgramBase
{
	/// <summary>
	/// Class to represent an user-setting for a certain option.
	/// </summary>
	public class Setting
	{
		private Option	option;
		private string	value;

		public Setting(Option option, string value)
		{
			this.Option = option;
			this.value = value;
		}

		public string Value
		{
			get{return this.value;}
			set{this.value = value;}
		}

		public Option Option
		{
			get{return(option);}
			set{option = value;}
		}

		/// <summary>
		/// Does this have a certain value? It will return false
		/// if the value has lenght 0.
		/// </summary>
		public bool HasValue
		{
			// Throws if the setting was built with a null value; GetSwitches always passes a
			// non-null one.
			get{return Value.Length > 0;}
		}

		/// <summary>
		/// Does the setting contain an int32 value and return a
		/// true if it can retrieve it.
		/// </summary>
		public bool HasValueInt32
		{
			// Any conversion failure, including overflow beyond Int32, reports false instead of
			// throwing.
			get
			{
				try
				{
					if(!HasValue)
						return false;
					Convert.ToInt32(Value);
					return true;
				}
				catch
				{
					return false;
				}
			}
		}


		/// <summary>
		/// Return the int32 value of this setting.
		/// </summary>
		public int ToInt32()
		{
			// Throws on empty, non-numeric or out-of-range text; check HasValueInt32 first.
			return Convert.ToInt32(Value);
		}
	}
}
