/*
 * Wraps a token string made of elements joined by '#', and splits any trailing key=value elements
 * off as unsigned parameters that can be looked up by key. The constructor does all the parsing.
 * The getters only read what it stored, and TokenString always returns the input unchanged.
 */
using System.Collections.Generic;
namespace AlraVia.Customization.UserManagement
{
	/// <summary>
	/// Access token entity.
	/// </summary>
	public class AccessToken : IAccessToken
	{
		private const char DELIM_ELEMENT = '#';
		private const char KVDELIM = '=';

		private string simpleTokenString;
		private string fullTokenString;
		/// <summary>
		/// Maps each unsigned parameter key to its value, filled only by the constructor.
		/// </summary>
		private IDictionary<string, string> unsignedParams = new Dictionary<string, string>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="fullTokenString">as string</param>
		public AccessToken(string fullTokenString)
		{
			this.fullTokenString = fullTokenString;

			// A null token string throws NullReferenceException here.
			int length = fullTokenString.Length;
			string[] all = fullTokenString.Split(DELIM_ELEMENT);
			int i;
			// Walks backward from the last element while the element contains '=', and never looks
			// at element 0. For example, "abc#sig#a=1#b=2" has length 15. Removing "b=2" leaves 11
			// and removing "a=1" leaves 7, and the walk stops at "sig".
			for (i = all.Length - 1;
				0 < i && 0 <= all[i].IndexOf(KVDELIM);
				i--)
			{
				// Subtracts the element plus its leading '#', which keeps length at the end of the
				// prefix that carries no parameters.
				length -= 1 + all[i].Length;

				int kvDelimIndex = all[i].IndexOf(KVDELIM);
				// Splits at the first '=', so the value may itself contain '='. With duplicate
				// keys the leftmost wins, because it is written last.
				unsignedParams[all[i].Substring(0, kvDelimIndex)] = all[i].Substring(kvDelimIndex + 1);
			}

			// Continuing the example, this holds "abc#sig".
			simpleTokenString = fullTokenString.Substring(0, length);
		}

		public string TokenString
		{
			get
			{
				return this.fullTokenString;
			}
		}

		/// <summary>
		/// Returns null when the key was not among the trailing parameters.
		/// </summary>
		public string GetUnsignedParam(string key)
		{
			string ret = null;

			unsignedParams.TryGetValue(key, out ret);

			return ret;
		}

		public ICollection<string> UnsignedParamKeys
		{
			get
			{
				return unsignedParams.Keys;
			}
		}
	}
}
