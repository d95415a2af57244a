/*
 * Holds match input as a list of characters plus page zones. Built from a plain string it has
 * characters only, so HasCoordinates is false; GetContent turns the characters back into text, and
 * GetZone combines the rectangles of a character span into one zone.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace DrabeTix.SnapMatch.Core
{
    public class MatchInput
    {
        private List<Zone> pageZones = null;
        private List<Character> characters = null;

        public MatchInput()
        {
            pageZones = new List<Zone>();
            characters = new List<Character>();
        }

        /// <summary>
        /// Stores the given lists themselves rather than copies, so later changes through this
        /// instance, such as Append, also show in the caller's lists.
        /// </summary>
        public MatchInput(List<Zone> pageZones, List<Character> characters)
        {
            this.pageZones = pageZones;
            this.characters = characters;
        }

        /// <summary>
        /// Each character of the string becomes one Character entry, in order; page zones stay
        /// empty.
        /// </summary>
        public MatchInput(string content)
        {
            if (content == null)
            {
                throw new System.ArgumentNullException("content");
            }

            pageZones = new List<Zone>();
            characters = new List<Character>();

            foreach (char ch in content)
            {
                Character character = new Character(ch);
                characters.Add(character);
            }
        }

        public List<Zone> PageZones
        {
            get
            {
                return pageZones;
            }
            set
            {
                pageZones = value;
            }
        }

        public List<Character> Characters
        {
            get
            {
                return characters;
            }
            set
            {
                characters = value;
            }
        }

        public bool HasCoordinates
        {
            get
            {
                return pageZones.Count > 0;
            }
        }

        public string GetContent()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Character ch in Characters)
            {
                sb.Append(ch.Ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends the other input's zones and characters to this instance's lists; the other input
        /// is left unchanged.
        /// </summary>
        public void Append(MatchInput other)
        {
            pageZones.AddRange(other.PageZones);
            characters.AddRange(other.Characters);
        }

        /// <summary>
        /// Spans characters Start to Start+Length-1 and unions their non-empty rectangles; e.g.
        /// (0,0,10,10) and (10,0,10,10) give (0,0,20,10). The page index comes from the first
        /// character with a rectangle.
        /// </summary>
        public Zone GetZone(TextPosition pos)
        {
            Zone zone = new Zone();
            Rectangle rect = Rectangle.Empty;
            int pageIndex = -1;
            for (int i = 0; i < pos.Length; i++)
            {
                Character ch = Characters[pos.Start + i];
                Rectangle chRect = ch.Zone.Rect;

                if (!chRect.IsEmpty)
                {
                    if (rect.IsEmpty)
                    {
                        rect = chRect;
                        pageIndex = ch.Zone.PageIndex;
                    }
                    else
                    {
                        rect = Rectangle.Union(rect, chRect);
                    }
                }
            }

            // If no character in the span had a rectangle, pageIndex is still -1 and the new zone
            // is returned without setting Rect or PageIndex.
            if (pageIndex >= 0)
            {
                zone.Rect = rect;
                zone.PageIndex = pageIndex;
            }
            return zone;
        }
    }
}
