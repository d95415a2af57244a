/*
 * Numeric helpers: a fuzzy ramp score, a median, a trimmed mean with its spread, rounding,
 * clamping and swapping. ComputeMedianAverage sorts a copy, trims both tails, passes the rest to
 * Average, then hands that mean to Variance.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Algorithms.MathBase
{
    public static class MathFunctions
    {
        /// <summary>
        /// Maps val onto a straight ramp between minval and maxval, rising for Large and falling
        /// for Small, then clamps it to [0,1]; for example Large with bounds 2 and 6 gives 0.5 at
        /// val 4. Equal bounds turn the ramp into a strict step, and any other type yields 0.
        /// </summary>
        public static double FuzzyThresh(double val, FuzzyType type, double minval, double maxval)
        {
            var result = 0.0;
            switch (type)
            {
                case FuzzyType.Large:
                    if (maxval == minval)
                        result = val > maxval ? 1.0 : 0.0;
                    else
                        result = (val - minval)/(maxval - minval);
                    break;

                case FuzzyType.Small:
                    if (maxval == minval)
                        result = val < maxval ? 1.0 : 0.0;
                    else
                        result = (maxval - val)/(maxval - minval);
                    break;
            }

            Limitate(ref result, 0.0, 1.0);
            return result;
        }

        /// <summary>
        /// Sorts the caller's list in place and returns the element at index Count/2, so an even
        /// count gives the upper of the two middle values; an empty list yields zero.
        /// </summary>
        public static T GetMedian<T>(List<T> values)
        {
            T median = (dynamic)0;
            if (values.Count > 0)
            {
                values.Sort();
                median = values[values.Count/2];
            }

            return median;
        }

        public static MedianAverage ComputeMedianAverage<T> (List<T> values, double relFilterWidth)
            where T : struct, IConvertible
        {
            var valuesTaken = new List<T>(values);
            valuesTaken.Sort();
            // Capping the width at 0.4 keeps at least a fifth of the values; with 10 values and
            // width 0.25, two are dropped from each end and six remain.
            Limitate(ref relFilterWidth, 0.0, 0.4);
            var numToDelete = (int)(valuesTaken.Count * relFilterWidth);
            valuesTaken.RemoveRange(0, numToDelete);
            valuesTaken.RemoveRange(valuesTaken.Count - numToDelete, numToDelete);

            var result = new MedianAverage();
            result.NumTaken = valuesTaken.Count;
            result.Average = Average(valuesTaken);
            result.Variance = Variance(valuesTaken, result.Average);
            return result;
        }

        public static double Average<T>(List<T> values) where T : struct, IConvertible
        {
            var result = 0.0;
            if (values.Count > 0)
            {
                var sum = 0.0;
                foreach (var val in values)
                {
                    sum += (dynamic)val;
                }

                result = sum/values.Count;
            }

            return result;
        }

        /// <summary>
        /// Returns the square root of the summed squared deviations over Count - 1, the sample
        /// standard deviation; fewer than two values give 0.
        /// </summary>
        public static double Variance<T>(List<T> values, double average) where T : struct, IConvertible
        {
            var result = 0.0;
            if (values.Count > 1)
            {
                var sum = 0.0;
                foreach (var val in values)
                {
                    double delta = (dynamic)val - average;
                    sum += delta*delta;
                }

                result = Math.Sqrt(sum/(values.Count - 1));
            }

            return result;
        }

        /// <summary>
        /// Rounds halves away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
        /// </summary>
        public static int Round(double val) => (int)(val > 0 ? val + 0.5 : val - 0.5);

        public static void Limitate<T>(ref T val, T minVal, T maxVal) where T : IComparable<T>
        {
            if (val.CompareTo(minVal) < 0)
                val = minVal;
            else if (val.CompareTo(maxVal) > 0)
                val = maxVal;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            var help = a;
            a = b;
            b = help;
        }
    }
}
