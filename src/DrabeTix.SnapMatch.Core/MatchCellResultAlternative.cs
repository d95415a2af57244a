/*
 * Holds one candidate result for a matched cell: the value found, the zone where it lies, a
 * confidence and the text positions it was built from.
 */
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
    public class MatchCellResultAlternative
    {
        private string foundValue = null;
        private Zone zone = null;
        private double confidence = 0.0;
        /// <summary>
        /// The field starts as null but the constructor replaces it with an empty list, so after
        /// construction it is never null.
        /// </summary>
        private List<TextPosition> textPositions = null;

        public MatchCellResultAlternative()
        {
            foundValue = null;
            zone = null;
            confidence = 0;
            textPositions = new List<TextPosition>();
        }

        public string FoundValue
        {
            get
            {
                return foundValue;
            }
            set
            {
                foundValue = value;
            }
        }

        public Zone Zone
        {
            get
            {
                return zone;
            }
            set
            {
                zone = value;
            }
        }

        public double Confidence
        {
            get
            {
                return confidence;
            }
            set
            {
                confidence = value;
            }
        }

        /// <summary>
        /// Read-only property: callers add positions to the returned list in place and cannot swap
        /// it for another list.
        /// </summary>
        public List<TextPosition> TextPositions
        {
            get
            {
                return textPositions;
            }
        }
    }
}
