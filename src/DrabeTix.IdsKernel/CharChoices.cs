using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// One recognition alternative for a character, with its quality score.
	/// </summary>
	[DebuggerDisplay("Character={Character} Quality={Quality}")]
	public class CharChoice
	{
		char character;
		int quality;
		public CharChoice([MarshalAs(UnmanagedType.U2)]char character, int quality)
		{
			this.character = character;
			this.quality = quality;
		}
		public char Character { [return: MarshalAs(UnmanagedType.U2)]get { return character; } }
		public int Quality { get { return quality; } }
	}

	/// <summary>
	/// Parses and writes the choices text: a leading flag, then character and quality pairs, all
	/// separated by spaces.
	/// </summary>
	[DefaultMember("Item")]
	public class CharChoices : System.Collections.Generic.List<CharChoice>
	{
		bool shurely;
		public CharChoices(string choicesString)
		{
			// Empty or blank text leaves the flag true with no choices.
			shurely = true;
			string[] s = choicesString.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);
			// Only the exact token "0" clears the flag; any other first token sets it.
			if (s.Length > 0)
				shurely = s[0] != "0";
			// Pairs start at token 1, and a trailing token without a quality is skipped. Example:
			// "1 a 90 b 40" gives the flag true and the choices ('a', 90) and ('b', 40).
			int i = 1;
			while (i < s.Length - 1)
			{
				// A choice must be a single character; int.Parse throws FormatException for a
				// non-numeric quality.
				if (s[i].Length != 1) throw new System.Exception("Wrong choices format.");
				this.Add(new CharChoice(s[i][0], int.Parse(s[i + 1])));
				i += 2;
			}
		}
		/// <summary>
		/// Writes the same format back, so "0 x 75" round-trips unchanged; with no choices the
		/// result is just "1" or "0".
		/// </summary>
		public override string ToString()
		{
			string s = shurely ? "1" : "0";
			foreach (CharChoice choice in this)
				s += string.Format(" {0} {1}", choice.Character, choice.Quality);
			return s;
		}
	}
}
