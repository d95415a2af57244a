namespace ZENRATOR.Table
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Models a white stripes.
    /// </summary>
    public class Whitespace
    {
        /// <summary>
        /// Starting point.
        /// </summary>
        private int from;

        /// <summary>
        /// End point.
        /// </summary>
        private int to;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZENRATOR.Table.Whitespace"/> class.
        /// </summary>
        /// <param name="from">Start</param>
        /// <param name="to">End</param>
        /// <param name="horizontal">Type of stipe</param>
        /// <param name="zone">Actual zone</param>
        /// <param name="separatorsSoFar">White stripes that was injected before.</param>
        /// <param name="parameters">Table params.</param>
        public Whitespace(int from, int to, bool horizontal, Rectangle zone, List<int> separatorsSoFar, TableParams parameters)
        {
            this.from = from;
            this.to = to;
            this.Horizontal = horizontal;
            this.ComputeDistanceToNextGap(zone, separatorsSoFar);
            // Gaps closer to an earlier separator than TopDownBonusForSimilarGap earn a bonus of
            // the difference, clamped at zero; with 10 and a distance of 4 the bonus is 6. When
            // there is no earlier separator the distance is int.MaxValue and the bonus is 0.
            int bonus = parameters.TopDownBonusForSimilarGap - this.DistanceToNextGap;
            if (bonus < 0)
            {
                bonus = 0;
            }

            int stipeSize = this.Size + bonus; // the number of lines of this stripe plus the bonus

            // top-down-bonus: increase the gap in order to get similar gaps
            if (horizontal)
            {
                // Horizontal stripes are scaled by the full zone width and a preference factor,
                // vertical stripes by the zone height.
                this.Area = stipeSize * zone.Width * parameters.TopDownPreferHorizontalGap;
            }
            else
            {
                this.Area = stipeSize * zone.Height;
            }
        }

        /// <summary>
        /// Computes the bonus.
        /// </summary>
        /// <param name="zone">Actual zone</param>
        /// <param name="separatorsSoFar">White stripes that was injected before</param>
        private void ComputeDistanceToNextGap(Rectangle zone, List<int> separatorsSoFar)
        {
            this.DistanceToNextGap = int.MaxValue;

            // divide the area into two halfs (this == A, B). If there exist a previous injected separator, compute the distance to next gap
            int position = this.Center + ((this.Horizontal) ? zone.Top : zone.Left);

            if (separatorsSoFar.Any())
            {
                // BinarySearch needs the separator list sorted ascending. An exact hit gives a
                // distance of zero.
                int index = separatorsSoFar.BinarySearch(position);
                if (index < 0)
                {
                    // no separatro found at 'position'
                    index = ~index;
                    if (index == 0)
                    {
                        // base case: 'position' lays before the first found separator
                        this.DistanceToNextGap = separatorsSoFar[index] - position;
                    }
                    else if (index == separatorsSoFar.Count)
                    {
                        // base case: zone is after the last separator
                        this.DistanceToNextGap = position - separatorsSoFar[index - 1];
                    }
                    else
                    {
                        int distBefore = position - separatorsSoFar[index - 1];
                        int distAfter = separatorsSoFar[index] - position;
                        this.DistanceToNextGap = (distBefore < distAfter) ? distBefore : distAfter;
                    }
                }
                else
                {
                    this.DistanceToNextGap = 0;
                }
            }
        }

        /// <summary>
        /// Gets the Area.
        /// </summary>
        /// <value>
        /// The Area.
        /// </value>
        public double Area { get; private set; }

        /// <summary>
        /// Gets the white stripes center.
        /// </summary>
        /// <value>
        /// The center.
        /// </value>
        public int Center
        {
            // Integer division rounds down; the stripe 10-15 has center 12.
            get { return this.from + (this.Size / 2); }
        }

        /// <summary>
        /// Gets the distance to next gap.
        /// </summary>
        /// <value>
        /// The distance to next gap.
        /// </value>
        public int DistanceToNextGap { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the white stripes is horizontal.
        /// </summary>
        /// <value>
        /// <c>true</c> if horizontal; otherwise, <c>false</c>.
        /// </value>
        public bool Horizontal { get; private set; }

        /// <summary>
        /// Gets the white stripes size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size
        {
            get { return this.to - this.from; }
        }

        /// <summary>
        /// Returns a well arranged string of the Whitespace object.
        /// </summary>
        /// <returns>Well arranged string of the Whitespace.</returns>
        public override string ToString()
        {
            return string.Format("{0}-{1}", this.from, this.to);
        }
    }

    /// <summary>
    /// Enables the comparison of stripes by position.
    /// </summary>
    public class WhitespaceComparerByPosition : IComparer<Whitespace>
    {
        /// <summary>
        /// Compares two of the given stripes, if they are equal or not.
        /// </summary>
        /// <param name="a">First white stripes.</param>
        /// <param name="b">Second white stripes.</param>
        /// <returns>0 if the white stripes are equal.</returns>
        public int Compare(Whitespace a, Whitespace b)
        {
            int c = a.Center.CompareTo(b.Center);

            if (c == 0)
            {
                c = a.Horizontal.CompareTo(b.Horizontal);
            }

            return c;
        }
    }

    /// <summary>
    /// Enables the comparison of stripes by area.
    /// </summary>
    public class WhitespaceComparerByArea : IComparer<Whitespace>
    {
        /// <summary>
        /// Compares two of the given stripes, in area, if they are equal or not.
        /// </summary>
        /// <param name="a">First white stripes.</param>
        /// <param name="b">Second white stripes.</param>
        /// <returns>0 if the white stripes are equal.</returns>
        public int Compare(Whitespace a, Whitespace b)
        {
            // The operands are reversed so that larger areas sort first; ties go to the smaller
            // distance to a gap, then the lower center, then vertical before horizontal.
            int c = b.Area.CompareTo(a.Area);

            if (c == 0)
            {
                c = a.DistanceToNextGap.CompareTo(b.DistanceToNextGap);

                if (c == 0)
                {
                    c = a.Center.CompareTo(b.Center);

                    if (c == 0)
                    {
                        c = a.Horizontal.CompareTo(b.Horizontal);
                    }
                }
            }

            return c;
        }
    }
}
