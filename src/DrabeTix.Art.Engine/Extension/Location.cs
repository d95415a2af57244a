/*
 * Pairs a page index with a zone and measures the distance between two such locations.
 */
using System.Drawing;

namespace DrabeTix.Art.Engine.Extension
{
    public class Location
    {
        public Rectangle Zone { get; set; }
        public int PageIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", Zone.ToString(), PageIndex.ToString());
        }

        /// <summary>
        /// Shifts each zone down by PageIndex × 4000 so that all pages share one vertical axis,
        /// then adds the horizontal and vertical gaps. An overlapping axis adds 0. Example: Right
        /// 10 and Left 15 give 15 − 10 + 1 = 6.
        /// </summary>
        internal int Distance(Location location)
        {
            var zone = new Rectangle(Zone.X, Zone.Y + PageIndex * 4000, Zone.Width, Zone.Height);
            var location2 = new Rectangle(location.Zone.X, location.Zone.Y + location.PageIndex * 4000, location.Zone.Width,
                location.Zone.Height);
            int distanceX = 0;
            if (zone.Right < location2.Left)
                distanceX = location2.Left - zone.Right + 1;
            if (location2.Right < zone.Left)
                distanceX = zone.Left - location2.Right + 1;
            int distanceY = 0;
            if (zone.Bottom < location2.Top)
                distanceY = location2.Top - zone.Bottom + 1;
            if (location2.Bottom < zone.Top)
                distanceY = zone.Top - location2.Bottom + 1;
            return distanceX + distanceY;
        }
    }
}
