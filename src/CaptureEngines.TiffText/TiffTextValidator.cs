/*
 * Checks each character of a TiffText, then each font, against range rules and collects the
 * results as a text report. Before an item's first error, TellCharacter or TellFont writes one
 * header line for that item. The Told fields remember which index already has its header. An empty
 * string means no errors were found.
 */
using System;
using System.Text;
using CaptureEngines.TiffText;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Verifies the contents of a TiffText object.
	/// </summary>
	public class TiffTextValidator
	{
		TiffText m_TiffText;
		StringBuilder m_Messages;

		int m_CurrentCharacterIndex;
		int m_CharacterIndexTold;
		int m_CurrentFontIndex;
		int m_FontIndexTold;

		/// <summary>
		/// Verifies the contents of a TiffText object.
		/// </summary>
		/// <returns>A list of error messages.</returns>
		/// <param name="tiffText">The TiffText object to validate.</param>
		public string Validate(TiffText tiffText)
		{
			m_TiffText = tiffText;
			m_Messages = new StringBuilder();

			m_CurrentCharacterIndex = 0;
			// -1 matches no index, so the first failing item always gets its header.
			m_CharacterIndexTold = -1;
			m_FontIndexTold = -1;
			// Both lists must be non-null, as after TiffText.Clear. The current-index fields are
			// read by TellCharacter and TellFont.
			for (m_CurrentCharacterIndex = 0; m_CurrentCharacterIndex < m_TiffText.Characters.Count; m_CurrentCharacterIndex++)
			{
				Validate(m_TiffText.Characters[m_CurrentCharacterIndex]);
			}
			for (m_CurrentFontIndex = 0; m_CurrentFontIndex < m_TiffText.Fonts.Count; m_CurrentFontIndex++)
			{
				Validate(m_TiffText.Fonts[m_CurrentFontIndex]);
			}
			return m_Messages.ToString();
		}


		#region Private

		void Validate(TiffCharacter c)
		{
			if (c.CharacterCode < 0 || !(c.CharacterCode < 0x10000))
			{
				TellCharacter();
				m_Messages.AppendLine("  Error: Invalid character code");
			}
			// FontId must be an index into Fonts, so with no fonts every character fails this
			// check.
			if (c.FontId < 0 || !(c.FontId < m_TiffText.Fonts.Count))
			{
				TellCharacter();
				m_Messages.AppendLine("  Error: Invalid font id");
			}
			if (c.Width < 0)
			{
				TellCharacter();
				m_Messages.AppendLine("  Error: Negative Width");
			}
			else
				if (c.Width == 0)
				{
					// Zero width is allowed only for characters at or below space, and positive
					// width only for characters above it. So 'A' with width 0 reports a missing
					// width, and ' ' with width 5 reports that the width should be zero.
					if (HasWidth((Char)c.CharacterCode))
					{
						TellCharacter();
						m_Messages.AppendLine("  Error: Missing Width");
					}
				}
				else
				{
					if (!HasWidth((Char)c.CharacterCode))
					{
						TellCharacter();
						m_Messages.AppendLine("  Error: Width should be zero");
					}
				}
			// The bounds are inclusive: 18000 passes and 18001 fails.
			if (c.Alpha < -18000 || c.Alpha > 18000)
			{
				TellCharacter();
				m_Messages.AppendLine("  Error: Invalid Alpha");
			}
			if (c.Beta < -18000 || c.Beta > 18000)
			{
				TellCharacter();
				m_Messages.AppendLine("  Error: Invalid Beta");
			}
			// Only the lowest three bits may be set, the rest has to be '0'
			if ((c.TextRendering & 0x07) != c.TextRendering)
			{
				// For example, 5 passes, while 8 masks to 0 and -1 masks to 7, so both are
				// reported.
				TellCharacter();
				m_Messages.AppendLine("  Error: Invalid TextRendering");
			}
		}


		bool HasWidth(char c)
		{
			return c > ' ';
		}

		void TellCharacter()
		{
			// When one item has several errors, its header is printed only once.
			if (m_CharacterIndexTold == m_CurrentCharacterIndex)
				return;

			TiffCharacter c = m_TiffText.Characters[m_CurrentCharacterIndex];
			m_Messages.AppendFormat("Character Code={0} Width={1} Alpha={2} Beta={3} FontSize={4} FontId={5} Rendering={6}",
				c.CharacterCode, c.Width, c.Alpha, c.Beta, c.FontSize, c.FontId, c.TextRendering);
			m_Messages.AppendLine();
			m_CharacterIndexTold = m_CurrentCharacterIndex;
		}

		void Validate(TiffFont f)
		{
			if (string.IsNullOrEmpty(f.Name))
			{
				TellFont();
				m_Messages.AppendLine("  Error: Empty font name");
			}
			if (!(f.AscenderHeight > 0))
			{
				TellFont();
				m_Messages.AppendLine("  Error: Invalid ascender height");
			}
			// A value of zero fails both this check and the ascender check.
			if (!(f.DescenderHeight < 0))
			{
				TellFont();
				m_Messages.AppendLine("  Error: Invalid descender height");
			}
			if (!(f.Weight > 0))
			{
				TellFont();
				m_Messages.AppendLine("  Error: Invalid weight");
			}
			// The bounds are inclusive, half the range allowed for character angles.
			if (f.ItalicAngle < -9000 || f.ItalicAngle > 9000)
			{
				TellFont();
				m_Messages.AppendLine("  Error: Invalid italic angle");
			}
		}

		void TellFont()
		{
			if (m_FontIndexTold == m_CurrentFontIndex)
				return;

			TiffFont f = m_TiffText.Fonts[m_CurrentFontIndex];
			m_Messages.AppendFormat("Font '{0}' ", f);
			m_Messages.AppendLine();
			m_FontIndexTold = m_CurrentFontIndex;
		}
		#endregion
	}
}
