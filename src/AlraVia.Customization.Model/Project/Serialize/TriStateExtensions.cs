/*
 * Converts TriState to and from raw setting values. A boxed bool maps to True or False; anything
 * else, including null or the string "true", maps to unspecified. ToRawValue reverses this, giving
 * null for unspecified.
 */
using System;

using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public static class TriStateExtensions
	{
		public static TriState FromRawValue(object rawValue)
		{
			TriState result = TriState.unspecified;
			if (rawValue is Boolean)
			{
				result = ((Boolean)rawValue) == true ? TriState.True : TriState.False;
			}

			return result;
		}

		public static object ToRawValue(this TriState triState)
		{
			object result = null;

			switch (triState)
			{
				case TriState.True:
					result = true;
					break;
				case TriState.False:
					result = false;
					break;
				default:
					result = null;
					break;
			}

			return result;
		}
	}
}
