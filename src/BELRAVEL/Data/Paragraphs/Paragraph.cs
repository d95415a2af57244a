/*
 * Represents a piece of recognised text with its rectangle on the page, optionally tied to a Word
 * whose line and characters it can reuse. Paragraphs sort in reading order: on the same line by
 * left edge, otherwise by top edge and then left edge. A paragraph built from text and a zone
 * alone has no Word, so line membership falls back to a vertical tolerance.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs
{
	using Character = BELRAVEL.Data.Paragraphs.Text.Character;
	using Rectangle = System.Drawing.Rectangle;
	using Word = BELRAVEL.Data.Paragraphs.Text.Word;
	using Line = BELRAVEL.Data.Paragraphs.Text.Line;
	internal class Paragraph : IParagraph, IComparable, ICloneable
    {
        /// <summary>
        /// Static, so changing it alters SameLine(IParagraph) for every paragraph at once.
        /// </summary>
        public static int ToleranceLineSpace = 30;

        public string Text { get; protected set; } = string.Empty;
        public Rectangle Zone { get; protected set; } = new Rectangle(0, 0, 0, 0);
        public Word Word { get; protected set; }
        public List<Character> Characters
        {
            get
            {
                // Built on first access only when no list was passed to the constructor and a Word
                // exists; with neither, the getter returns null.
                if (this.characters == null && null != this.Word)
                {
                    this.characters = new List<Character>();
                    foreach (Character character in this.Word.Characters)
                    {
                        this.characters.Add(character);
                    }
                }

                return this.characters;
            }
        }

        protected List<Character> characters;

        public Paragraph()
        {
        }

        public Paragraph(string text)
        {
            this.Text = text;
        }

        public Paragraph(string text, Rectangle zone) : this(text)
        {
            this.Zone = zone;
        }

        /// <summary>
        /// Text and zone are taken from the word's Text and Box; a null word fails here, before any
        /// body runs.
        /// </summary>
        public Paragraph(Word word) : this(word, word.Text, word.Box)
        {
        }

        public Paragraph(Word word, string text, Rectangle zone) : this(text, zone)
        {
            this.Word = word;
		}

		public Paragraph(Word word, string text, Rectangle zone, List<Character> characters) : this(word, text, zone)
		{
			this.characters = characters;
		}

        /// <summary>
        /// The length check lets most unequal texts fail without a full comparison; a match needs
        /// the same zone and the same text, compared case-sensitively.
        /// </summary>
        bool IParagraph.Equals(IParagraph paragraph)
        {
            if (this.Text.Length != paragraph.Text.Length)
            {
                return false;
            }

            return this.Zone.Equals(paragraph.Zone) && this.Text.Equals(paragraph.Text);
        }

        /// <summary>
        /// Example: this at X=0, width 50 and the other at X=80, width 20 take the else branch,
        /// giving 80 - 50 = 30. When this right edge lies past the other's left edge, the result is
        /// this left edge minus the other's right edge, which is negative when the zones overlap.
        /// </summary>
        public int SpaceBetween(IParagraph paragraph)
        {
            if (this.Zone.X + this.Zone.Width > paragraph.Zone.X)
            {
                return (this.Zone.X) - (paragraph.Zone.X + paragraph.Zone.Width);
            }
            else
            {
                return (paragraph.Zone.X) - (this.Zone.X + this.Zone.Width);
            }
        }

        public bool SameLine(IParagraph paragraph)
        {
            return SameLine(paragraph, ToleranceLineSpace);
        }

        public bool SameLine(IParagraph paragraph, int space)
        {
            // Paragraphs built only from text and zone have no Word; for them the tops of the zones
            // may differ by at most space.
            if (null == this.Word || null == paragraph.Word)
            {
                return Math.Abs(this.Zone.Y - paragraph.Zone.Y) <= space;
            }

            // With both words present, the vertical tolerance is ignored and only equality of the
            // two words' lines counts.
            return this.Word.Line.Equals(paragraph.Word.Line);
        }

        public int CompareTo(object obj, ConvertRectangle converter)
        {
            if (!(obj is IParagraph value))
            {
                throw new ArgumentException("Object is not a IParagraph", nameof(obj));
            }

            // The converter, when given, maps each zone before positions are compared. SameLine
            // still receives the unconverted paragraph.
            Rectangle thisZonePage = converter != null ? converter(Zone) : this.Zone;
            Rectangle targetZonePage = converter != null ? converter(value.Zone) : value.Zone;

            // Example: tops at Y=100 and Y=120 without words differ by 20, within the default 30,
            // so only X decides the order.
            if (SameLine(value))
            {
                if (thisZonePage.X < targetZonePage.X)
                {
                    return -1;
                }
                if (thisZonePage.X > targetZonePage.X)
                {
                    return 1;
                }
                return 0;
            }

            // On different lines, the upper zone comes first, and equal tops fall back to the left
            // edge.
            if (thisZonePage.Y < targetZonePage.Y)
            {
                return -1;
            }
            if (thisZonePage.Y > targetZonePage.Y)
            {
                return 1;
            }
            if (thisZonePage.X < targetZonePage.X)
            {
                return -1;
            }
            if (thisZonePage.X > targetZonePage.X)
            {
                return 1;
            }

            return 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj, null);
        }

        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// The copy holds the same Word and the same character list as this paragraph, not copies
        /// of them.
        /// </summary>
        public object Clone()
        {
            return new Paragraph
            {
                Text = this.Text,
                Zone = this.Zone,
                Word = this.Word,
                characters = this.characters,
            };
        }
    }
}
