/*
 * Holds a word value with its page index and zone, built either from a space-separated zone string
 * or from a sample field.
 */
using System;

namespace DrabeTix.Art.Engine.Extension
{
    public class Word
    {
        public string WordValue { get; set; }
        public Location Location { get; set; }
        public override string ToString()
        {
            return WordValue;
        }
        /// <summary>
        /// zoneString holds left, top, width and height as integers separated by single spaces;
        /// fewer than four parts or a non-integer part throws. Returns this for chaining.
        /// </summary>
        internal Word Init(int i, string wordValue, string zoneString)
        {
            string[] array = zoneString.Split(' ');
            Location location = new Location
            {
                PageIndex = i,
                Zone = new System.Drawing.Rectangle(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]), int.Parse(array[3]))
            };
            this.Location = location;
            WordValue = wordValue;
            return this;
        }

        /// <summary>
        /// The page index is the position of the field's first source among the parent document's
        /// sources, matched by Guid; if none matches, it equals the number of sources.
        /// </summary>
        internal static Word FromField(DrabeTix.Data.Xml.IField sampleField)
        {
            var sampleImageSource = sampleField.Sources[0] as DrabeTix.Data.Xml.ImageSource;
            var imageSampleSource = sampleImageSource.Url;
            int index = 0;
            foreach (DrabeTix.Data.Xml.ImageSource source in sampleField.ParentDocument.Sources)
            {
                if (source.Guid == sampleField.Sources[0].Guid)
                {
                    break;
                }
                index++;
            }
            return new Word() { WordValue = sampleField.Value, Location = new Location() { Zone = sampleField.Zone, PageIndex = index } };
        }
    }
}
