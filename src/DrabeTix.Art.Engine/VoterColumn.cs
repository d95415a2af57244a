/*
 * Collects column widths and keeps their mean and variance current after each added width.
 */
using System.Collections.Generic;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Art.Engine
{
    public class VoterColumn
    {

        #region properties
        public List<int> Widths { get; set; }
        public double WidthAverage { get; set; }
        public double WidthVariance { get; set; }
        #endregion properties

        #region constructors
        /// <summary>
        /// With no widths, WidthAverage and WidthVariance keep their default of 0.
        /// </summary>
        public VoterColumn()
        {
            Widths = new List<int>();
        }

        public VoterColumn(int width)
        {
            Widths = new List<int>();
            Add(width);
        }
        #endregion constructors

        public void Add(int width)
        {
            Widths.Add(width);
            // Both statistics are recomputed over the whole list on every call; widths 10 and 20
            // give an average of 15.
            WidthAverage = MathFunctions.Average<int>(Widths);
            WidthVariance = MathFunctions.Variance<int>(Widths, WidthAverage);
        }
    }
}
