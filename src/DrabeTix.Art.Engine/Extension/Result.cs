/*
 * A candidate value with its location, match type, confidence and keys, ordered so that sorting
 * puts the highest Confidence first.
 */
using System;

namespace DrabeTix.Art.Engine.Extension
{
    class Result:Word, IComparable<Result>, ICloneable
    {
        public MatchType MatchType { get; set; }
        public double Confidence { get; set; }
        public string[] Keys { get; set; }
        public byte OcrConfidence { get; set; }

        public int CompareTo(Result other)
        {
            return other.Confidence.CompareTo(this.Confidence);
        }

        /// <summary>
        /// The clone gets its own Location and a copy of the Keys array, so changing the clone
        /// leaves the seed untouched. Location and Keys must not be null.
        /// </summary>
        public object Clone()
        {
            return new Result
            {
                Confidence = this.Confidence,
                WordValue = this.WordValue,
                Location = new Location{ PageIndex = this.Location.PageIndex, Zone = this.Location.Zone },
                MatchType = this.MatchType,
                Keys = this.Keys.Clone() as string[],
                OcrConfidence = this.OcrConfidence
            };
        }
    }
}
