/*
 * A piece of OCR text on one page, with its bounding zone and its per-character boxes. The
 * distance to a rectangle averages the centre distance and the edge gap. Intersect and RemoveChar
 * cut a geoword down to the characters inside a zone, or to all characters but one, returning a
 * new geoword that keeps PositionInStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SysMath = System.Math;

namespace ZENRATOR.Table
{
    public class Geoword
    {
        /// <summary>
        /// Single-character geoword on page 0 whose one character has quality -1 and shares the
        /// geoword's zone.
        /// </summary>
        internal Geoword(Rectangle zone, char value) : this(zone, 0, value.ToString(), new Character[] { new Character(value, -1, zone) }) { }

        public Geoword(Rectangle zone, int page, string value) : this(zone, page, value, null) { }

        public Geoword(int page) : this(Rectangle.Empty, page, string.Empty){}

        public Geoword(Rectangle zone, int page, string value, Character[] chars)
        {
            Value = value;
            Zone = zone;
            Page = page;
            Chars = chars;
        }

        public static Geoword Construct(Rectangle zone, int page, string value, Character[] chars)
        {
            return new Geoword(zone, page, value, chars);
        }

        public int Page { get; private set; }

        /// <summary>
        /// Lowest quality among the characters, so one weak character lowers the whole word; -1
        /// when there are no characters.
        /// </summary>
        public int OcrQuality
        {
            get
            {
                if (Chars.Any())
                {
                    return Chars.Min(x => x.OcrQuality);
                }
                else
                {
                    return -1;
                }
            }
        }

        public int PositionInStore { get; set; }

        public string Value { get; private set; }

        public Rectangle Zone { get; private set; }

        public Character[] Chars { get; private set; }

        /// <summary>
        /// Covers -1,000,000 to +1,000,000 on both axes.
        /// </summary>
        public static Rectangle GetDefaultCutRectangle()
        {
            return new Rectangle(-1000000, -1000000, 2000000, 2000000);
        }

        /// <summary>
        /// Example: same-line zones whose centres are 30 apart with a 10 pixel gap between edges
        /// give (30 + 10) / 2 = 20. Overlapping zones have a margin distance of 0, leaving half the
        /// centre distance.
        /// </summary>
        public double GetDistanceToRectangle(Rectangle rectangle)
        {
            double a = GetDistanceToRectangle_BetweenCenters(rectangle);
            double b = GetDistanceToRectangle_BetweenMargins(rectangle);
            return (a + b) * 0.5;
        }

        private double GetDistanceToRectangle_BetweenCenters(Rectangle rectangle)
        {
            double dx = (Zone.HorCenter - rectangle.HorCenter);
            double dy = (Zone.VerCenter - rectangle.VerCenter);
            return SysMath.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The gap along each axis is zero when the extents overlap on that axis.
        /// </summary>
        private double GetDistanceToRectangle_BetweenMargins(Rectangle rectangle)
        {
            double dx = 0.0;
            if (Zone.Left > rectangle.Right) dx = Zone.Left - rectangle.Right;
            else if (rectangle.Left > Zone.Right) dx = rectangle.Left - Zone.Right;

            double dy = 0.0;
            if (Zone.Top > rectangle.Bottom) dy = Zone.Top - rectangle.Bottom;
            else if (rectangle.Top > Zone.Bottom) dy = rectangle.Top - Zone.Bottom;
            return SysMath.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns this unchanged when the zone lies fully inside the rectangle or when the kept
        /// characters spell the same text. An empty or zero-size intersection gives a placeholder
        /// with an empty zone and a single '\0' character. Otherwise the new zone is the
        /// intersection, not the union of the kept characters.
        /// </summary>
        public Geoword Intersect(Rectangle rectangle)
        {
            if (Chars == null)
            {
                throw new ArgumentOutOfRangeException("Geoword without chars: " + Value);
            }
            Rectangle zone = Rectangle.Intersect(Zone, rectangle);
            if (zone == Zone)
            {
                return this;
            }
            if (zone.IsEmpty || zone.Width == 0 || zone.Height == 0)
            {
                return new Geoword(Rectangle.Empty, '\0') { PositionInStore = PositionInStore};
            }
            string segment = string.Empty;
            var chars = new List<Character>(Chars.Length);
            foreach (Character character in Chars)
            {
                // A character is kept when MainlyInRectangle reports its box as mainly inside the
                // intersection.
                if (character.Zone.MainlyInRectangle(zone))
                {
                    chars.Add(character);
                    segment += character.Value;
                }
            }
            if (segment == Value)
            {
                return this;
            }
            return new Geoword(zone, Page, segment, chars.ToArray()) { PositionInStore = PositionInStore};
        }

        /// <summary>
        /// Characters are matched by zone, so every character sharing toRemove's box is dropped.
        /// The new zone is the union of the remaining boxes and stays empty if none remain.
        /// </summary>
        public Geoword RemoveChar(Character toRemove)
        {
            var chars = new List<Character>(Chars.Length);
            Rectangle zone = Rectangle.Empty;
            string segment = "";
            foreach (Character character in Chars)
            {
                if (character.Zone != toRemove.Zone)
                {
                    chars.Add(character);
                    segment += character.Value;
                    if (zone.IsEmpty)
                    {
                        zone = character.Zone;
                    }
                    else
                    {
                        zone = Rectangle.Union(zone, character.Zone);
                    }
                }
            }
            return new Geoword(zone, Page, segment, chars.ToArray()) { PositionInStore = PositionInStore};
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
