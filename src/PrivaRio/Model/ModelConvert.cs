/*
 * Turns a model value into display text: a ModelDate shows as a short date, a DateTime as a time
 * or a date, anything else through ToString, and null as an empty string.
 */
using System;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// A wrapper functions to simply handle model values.
	/// </summary>
	public class ModelConvert
	{
		public static string ToDisplayText(Object modelValue)
		{
			string displayText = "";

			if (modelValue != null)
			{
				if (modelValue is ModelDate)
				{
					displayText = (modelValue as ModelDate).DateTime.ToShortDateString();
				}
				else if (modelValue is DateTime)
				{
					//-----------------------------------------
					// Time only
					//-----------------------------------------
					DateTime dt = (DateTime)modelValue;
					// Year 1 marks a time-only value; a DateTime with both a real date and a time
					// falls through to ToString.
					if (dt.Year == 1)
					{
						displayText = dt.ToLongTimeString();
					}
					else if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
					{
						displayText = dt.ToShortDateString();
					}
				}

				if (displayText == "")
				{
					displayText = modelValue.ToString();
				}
			}

			return displayText;
		}

		public ModelConvert()
		{

		}
	}
}
