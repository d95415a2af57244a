/*
 * Keeps an ordered, bindable list of search/replace pairs with a default set, value equality and a
 * binary form. Equality compares entries position by position, so the same pairs in another order
 * are unequal. ReadWrite uses one loop for both directions, so the stream holds a count followed
 * by each entry in list order.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Contains a list of <see cref="ReplaceString">replace strings.</see>
	/// </summary>
	[Serializable]
	public class ReplaceStrings : BindingList<ReplaceString>
	{
		/// <summary>
		/// Create an empty object if this type.
		/// </summary>
		public ReplaceStrings()
		{
		}

		/// <summary>
		/// Create a default list of replace strings.
		/// </summary>
		public void SetDefault()
		{
			// Clearing first makes SetDefault replace any existing entries instead of appending to
			// them.
			this.Clear();

			this.Add(new ReplaceString("PREDEFINED:JAPAN", ""));
			this.Add(new ReplaceString("PREDEFINED:THAI", ""));
			this.Add(new ReplaceString(".", " "));
			this.Add(new ReplaceString("Strasse ", "Str "));
			this.Add(new ReplaceString("Straße ", "Str "));
			this.Add(new ReplaceString("STREET", "ST"));
			this.Add(new ReplaceString(",", " "));
			this.Add(new ReplaceString(":", " "));
			this.Add(new ReplaceString("-", " "));
			this.Add(new ReplaceString("/", " "));
			this.Add(new ReplaceString(";", " "));
			this.Add(new ReplaceString("?", " "));
			this.Add(new ReplaceString("=", " "));
			this.Add(new ReplaceString("'", " "));
			this.Add(new ReplaceString("\"", " "));
			this.Add(new ReplaceString("%", " "));
			this.Add(new ReplaceString("+", " "));
			this.Add(new ReplaceString("!", " "));
			this.Add(new ReplaceString("\\", " "));
			this.Add(new ReplaceString("(", " "));
			this.Add(new ReplaceString(")", " "));
			this.Add(new ReplaceString("´", " "));
			this.Add(new ReplaceString("`", " "));
			this.Add(new ReplaceString("Ä", "AE"));
			this.Add(new ReplaceString("Ö", "OE"));
			this.Add(new ReplaceString("Ü", "UE"));
			this.Add(new ReplaceString("ä", "ae"));
			this.Add(new ReplaceString("ö", "oe"));
			this.Add(new ReplaceString("ü", "ue"));
			this.Add(new ReplaceString("ß", "ss"));
			// Characters of similar shape map onto one capital, for example 0 to O, 5 to S and 8
			// to B.
			this.Add(new ReplaceString("L",  "I"));
			this.Add(new ReplaceString("l",  "I"));
			this.Add(new ReplaceString("i",  "I"));
			this.Add(new ReplaceString("1",  "I"));
			this.Add(new ReplaceString("0",  "O"));
			this.Add(new ReplaceString("5",  "S"));
			this.Add(new ReplaceString("2",  "Z"));
			this.Add(new ReplaceString("8",  "B"));
			// The same pair is added twice and the list keeps both; RemoveIfExisting would remove
			// both copies.
			this.Add(new ReplaceString("  ", " "));
			this.Add(new ReplaceString("  ", " "));
			this.Add(new ReplaceString("\n ", "\n"));
			this.Add(new ReplaceString(" \n", "\n"));
		}

		/// <summary>
		/// Each Insert at index 0 pushes earlier entries back, so the pair for code 0x7E ends up
		/// first. Each fullwidth character is code - 0x20 + 0xFF00, so 'A' (0x41) is replaced from
		/// 0xFF21.
		/// </summary>
		private void ExtendDefaultsForJapan()
		{
			this.Insert(0, new ReplaceString(new string('一', 1), "-"));

			for (int code = 0x21; code < 0x7F; code++) // Printable Basic Latin range
			{
				char lc = (char)code;
				char uc = (char)(code - 0x20 + 0xFF00);

				this.Insert(0, new ReplaceString(new string(uc, 1), new string(lc, 1)));
			}
		}

		/// <summary>
		/// overriden
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The XOR ignores order, which still agrees with Equals because equal lists hash
			// alike. Two equal entries cancel, so the doubled space pair adds nothing.
			int hashCode = this.Count.GetHashCode();

			for (int i = 0; i < this.Count; i++)
			{
				hashCode = hashCode ^ this[i].GetHashCode();
			}

			return hashCode;
		}

		/// <summary>
		/// overriden	
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			ReplaceStrings other = obj as ReplaceStrings;

			if (other == null || other.Count != this.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Count; i++)
			{
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Copy this object to another object
		/// </summary>
		/// <param name="other">Destination</param>
		public void CopyTo(ReplaceStrings other)
		{
			other.Clear();

			foreach (ReplaceString rs in this)
			{
				other.Add(new ReplaceString(rs.Search, rs.Replace));
			}
		}

		internal void ReadWrite(Stream stream, bool write)
		{
			int count = this.Count;

			Persistence.ReadWrite(stream, write,ref count);

			if (!write)
			{
				// On a seekable stream, a count above the bytes left is rejected before any entry
				// is created; a negative count skips both loops and leaves the list empty.
				if (count > 0 && stream.CanSeek && count > stream.Length - stream.Position)
				{
					throw new InvalidDataException("Invalid replace string count in stream");
				}

				this.Clear();
				
				for (int i = 0; i < count; i++)
				{
					// Placeholders let the shared loop below call ReadWrite on each index in both
					// directions.
					this.Add(new ReplaceString());
				}
			}

			for (int i = 0 ; i < count ; i++)
			{
				this[i].ReadWrite(stream, write);
			}
		}

		/// <summary>
		/// Remove the replace string from the list if it exists
		/// </summary>
		/// <param name="search"></param>
		/// <param name="replace"></param>
		public void RemoveIfExisting(string search, string replace)
		{
			for (int i = 0 ; i < this.Count ; i++)
			{
				if (this[i].Search == search
				    && this[i].Replace == replace)
				{
					this.RemoveAt(i);
					// Stepping back re-checks index i, which now holds the next element, so
					// adjacent matches are both removed.
					i--;
				}
			}
		}

	}
}
