/*
 * Normalizes text: CRLF becomes LF, an optional regex is removed, then the text is upper-cased and
 * the upper-cased replace rules run in list order, and blanks may be removed. With
 * DiagoseInfoEnabled it keeps the TransformString of the last call so BackTransformPosition can
 * map transformed spans to original text. Otherwise it uses TransformStringNoBackTransform, and
 * back-transforming throws. GetTransformationsHash reduces the rules to one number.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

namespace DrabeTix.Act.Core
{
	/// <summary>
	/// BackTransform works only in the position-tracking implementation; the other throws.
	/// </summary>
	interface ITransformString
	{
		void Replace(string oldValue, string newValue);
		void ReplaceAt(ref int pos, int oldValueLength, string newValue);
		OriginalFeature BackTransform(int start, int length);
		string ToString();
		void ToUpper();
	}

	[Serializable]
	public class TextTransformer
	{  // diagnose-Version: enables backtransformation of Positions
		bool nGramIgnoreBlanks = true;
		bool diagoseInfoEnabled;
		string ignoreRegularExpression;
		/// <summary>
		/// replaceListUpper is derived from this list and is rebuilt by the constructor and the
		/// setter; TransformContent reads only the derived list.
		/// </summary>
		List<string[]> replaceList = new List<string[]>();
		/// <summary>
		/// Holds the diagnose transformer of the most recent TransformContent call, or null when
		/// that call ran without diagnosis.
		/// </summary>
		ITransformString transformString;
		List<string[]> replaceListUpper = new List<string[]>();

		internal TextTransformer()
		{
			replaceList = GetDefaultReplaceList();
			CreateUpperReplaceList();
		}

		public string IgnoreRegularExpression
		{
			get { return ignoreRegularExpression; }
			set { ignoreRegularExpression = value; }
		}

		internal bool NGramIgnoreBlanks
		{
			get { return nGramIgnoreBlanks; }
			set { nGramIgnoreBlanks = value; }
		}

		internal bool DiagoseInfoEnabled
		{
			get { return diagoseInfoEnabled; }
			set { diagoseInfoEnabled = value; }
		}

		internal List<string[]> ReplaceList
		{
			get
			{
				return replaceList;
			}
			// Each entry must be exactly two strings; a null list fails at GetType with a
			// NullReferenceException.
			set
			{
				if (value.GetType() != typeof(List<string[]>))
				{
					throw new FormatException("replaceList must be ArrayList");
				}
				foreach (string[] t in value)
				{
					if (t.GetType() != typeof(string[]))
					{
						throw new FormatException("replaceList must be ArrayList of string[]");
					}
					if ((t as string[]).Length != 2)
					{
						throw new FormatException("replaceList must be ArrayList of string[2]");
					}
				}
				replaceList = value;
				CreateUpperReplaceList();
			}
		}

		/// <summary>
		/// Rules run in this order: the Thai mapping, then punctuation removal, then letter and
		/// digit folding.
		/// </summary>
		internal List<string[]> GetDefaultReplaceList()
		{
			List<string[]> defaultReplaceList = new List<string[]>();
			defaultReplaceList.Add(new string[2] { "PREDEFINED:THAI", "" });

			defaultReplaceList.Add(new string[2] { ".", "" });
			defaultReplaceList.Add(new string[2] { ",", "" });
			defaultReplaceList.Add(new string[2] { ":", "" });
			defaultReplaceList.Add(new string[2] { "-", "" });
			defaultReplaceList.Add(new string[2] { "/", "" });
			defaultReplaceList.Add(new string[2] { ";", "" });
			defaultReplaceList.Add(new string[2] { "?", "" });
			defaultReplaceList.Add(new string[2] { "=", "" });
			defaultReplaceList.Add(new string[2] { "'", "" });
			defaultReplaceList.Add(new string[2] { "\"", "" });
			defaultReplaceList.Add(new string[2] { "%", "" });
			defaultReplaceList.Add(new string[2] { "+", "" });
			defaultReplaceList.Add(new string[2] { "!", "" });
			defaultReplaceList.Add(new string[2] { "\\", "" });
			defaultReplaceList.Add(new string[2] { "(", "" });
			defaultReplaceList.Add(new string[2] { ")", "" });
			defaultReplaceList.Add(new string[2] { "´", "" });
			defaultReplaceList.Add(new string[2] { "`", "" });

			// The content is upper-cased before these pairs run, so the pairs are applied in their
			// upper-cased form.
			defaultReplaceList.Add(new string[2] { "L", "I" });
			defaultReplaceList.Add(new string[2] { "Ä", "AE" });
			defaultReplaceList.Add(new string[2] { "Ö", "OE" });
			defaultReplaceList.Add(new string[2] { "Ü", "UE" });
			defaultReplaceList.Add(new string[2] { "ä", "ae" });
			defaultReplaceList.Add(new string[2] { "ö", "oe" });
			defaultReplaceList.Add(new string[2] { "ü", "ue" });
			defaultReplaceList.Add(new string[2] { "ß", "ss" });
			defaultReplaceList.Add(new string[2] { "l", "I" });
			defaultReplaceList.Add(new string[2] { "q", "g" });
			defaultReplaceList.Add(new string[2] { "b", "G" });
			defaultReplaceList.Add(new string[2] { "1", "0" });
			defaultReplaceList.Add(new string[2] { "2", "0" });
			defaultReplaceList.Add(new string[2] { "3", "0" });
			defaultReplaceList.Add(new string[2] { "4", "0" });
			defaultReplaceList.Add(new string[2] { "5", "0" });
			defaultReplaceList.Add(new string[2] { "6", "0" });
			defaultReplaceList.Add(new string[2] { "7", "0" });
			defaultReplaceList.Add(new string[2] { "8", "0" });
			defaultReplaceList.Add(new string[2] { "9", "0" });
			defaultReplaceList.Add(new string[2] { "O", "0" });
			defaultReplaceList.Add(new string[2] { "o", "0" });

			return defaultReplaceList;
		}

		/// <summary>
		/// XORs the rule count with every string's hash and the regex's hash, so the value does not
		/// depend on the order of the rules.
		/// </summary>
		internal int GetTransformationsHash()
		{
			int transformationsHash = replaceList.Count;
			foreach (string[] aArray in replaceList)
			{
				transformationsHash ^= aArray[0].GetHashCode();
				transformationsHash ^= aArray[1].GetHashCode();
			}
			if (!string.IsNullOrEmpty(IgnoreRegularExpression))
			{
				transformationsHash ^= IgnoreRegularExpression.GetHashCode();
			}

			return transformationsHash;
		}

		/// <summary>
		/// Example: "Bill 1.5%" becomes "BILL 1.5%", loses its punctuation to give "BILL 15", then
		/// "BIII 15", "GIII 15" and "GIII 00", and with blanks ignored ends as "GIII00".
		/// </summary>
		internal string TransformContent(string content)
		{
			// In diagnose mode the original text is this LF form, so back-transformed positions
			// refer to it.
			content = content.Replace("\r\n", "\n");

			ITransformString transformString;
			if (DiagoseInfoEnabled)
			{
				transformString = this.transformString = new TransformString(content);
			}
			else
			{
				this.transformString = null;
				transformString = new TransformStringNoBackTransform(content);
			}

			// The regex runs before upper-casing, so its pattern sees the original case.
			if (!string.IsNullOrEmpty(IgnoreRegularExpression))
			{
				transformString.Replace("REGEX:" + IgnoreRegularExpression, "");
			}

			transformString.ToUpper();
			foreach (string[] aStrArray in replaceListUpper)
			{
				transformString.Replace(aStrArray[0], aStrArray[1]);
			}
			if (NGramIgnoreBlanks)
			{
				transformString.Replace(" ", "");
			}
			return transformString.ToString();
		}

		/// <summary>
		/// Maps a span of the last transformed text; throws if that call ran without diagnosis.
		/// </summary>
		internal OriginalFeature BackTransformPosition(int start, int length)
		{
			if (this.transformString != null)
			{
				return this.transformString.BackTransform(start, length);
			}
			else
			{
				throw new NotImplementedException("use BackTransform only with diagnose enabled.");
			}
		}

		/// <summary>
		/// REGEX and PREDEFINED rules are copied unchanged because their tails are a pattern or a
		/// name.
		/// </summary>
		void CreateUpperReplaceList()
		{
			replaceListUpper = new List<string[]>();
			foreach (string[] pair in replaceList)
			{
				if (pair[0].StartsWith("REGEX:") || pair[0].StartsWith("PREDEFINED:"))  // no upper transformation for PREDEFINED: or REGEX:
				{
					replaceListUpper.Add(new string[] { pair[0], pair[1] });
				}
				else
				{
					replaceListUpper.Add(new string[] { pair[0].ToUpper(CultureInfo.InvariantCulture), pair[1].ToUpper(CultureInfo.InvariantCulture) });
				}
			}
		}
	}
}
