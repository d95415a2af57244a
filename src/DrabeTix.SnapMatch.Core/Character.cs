/*
 * Pairs one char with a Zone, a rectangle plus page index, so that a character carries its place
 * on a page.
 */
using System.Drawing;

namespace DrabeTix.SnapMatch.Core
{
    public class Character
    {
        private char ch;
        private Zone zone;

        public Character()
        {
            // Without arguments the character is a space (code 32) and the zone is a default Zone.
            this.ch = (char)32;
            this.zone = new Zone();
        }
         
        public Character(char ch)
        {
            this.ch = ch;
            this.zone = new Zone();
        }

        public Character(char ch, Zone zone)
        {
            this.ch = ch;
            this.zone = zone;
        }

        /// <summary>
        /// Builds a new Zone from the rectangle and page index instead of taking an existing one.
        /// </summary>
        public Character(char ch, Rectangle rect, int pageIndex)
        {
            this.ch = ch;
            this.zone = new Zone(rect, pageIndex);
        }

        public char Ch
        {
            get { return this.ch; }
            set { this.ch = value; }
        }

        public Zone Zone
        {
            get { return this.zone; }
            set { this.zone = value; }
        }
    }
}
