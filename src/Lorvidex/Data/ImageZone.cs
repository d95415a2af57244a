/*
 * Immutable record pairing an image with a rectangle on it and a data state. All three values are
 * fixed by the constructor.
 */
using System.Windows;
using DrabeTix.Data.Xml;

namespace Lorvidex.Data
{
    public class ImageZone
    {
        private readonly DataState stat;
        public ImageZone(BusinessImage image, Rect zone, DataState state)
        {
            this.Zone = zone;
            this.Image = image;
            this.stat = state;
        }

        public Rect Zone
        {
            get;
            private set;
        }

        public BusinessImage Image
        {
            get;
            private set;
        }
        public DataState State
        {
            get
            {
                return this.stat;
            }
        }
    }
}
