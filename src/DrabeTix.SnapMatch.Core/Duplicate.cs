/*
 * Holds two record numbers judged as possible duplicates, with a confidence and flags for the
 * decision and its verification.
 */
using System;

namespace DrabeTix.SnapMatch.Core
{
    public class Duplicate : IComparable<Duplicate>
    {
        private int recordNumberLow;
        private int recordNumberHigh;
        private double confidence;
        /// <summary>
        /// Both flags start false, and only their setters change them.
        /// </summary>
        private bool isDuplicate;
        private bool isVerified;

        public Duplicate(int recordNumberLow, int recordNumberHigh, double confidence)
        {
            this.recordNumberLow = recordNumberLow;
            this.recordNumberHigh = recordNumberHigh;
            this.confidence = confidence;
        }

        public int RecordNumberLow
        {
            get { return this.recordNumberLow; }
            set { this.recordNumberLow = value; }
        }

        public int RecordNumberHigh
        {
            get { return this.recordNumberHigh; }
            set { this.recordNumberHigh = value; }
        }

        public double Confidence
        {
            get { return this.confidence; }
            set { this.confidence = value; }
        }

        public bool IsDuplicate
        {
            get { return isDuplicate; }
            set { isDuplicate = value; }
        }

        public bool IsVerified
        {
            get { return this.isVerified; }
            set { this.isVerified = value; }
        }

        public int CompareTo(Duplicate other)
        {
            // Compares other against this, the reverse of the natural order, so sorting puts
            // higher confidence first: 0.9 sorts before 0.4.
            return other.confidence.CompareTo(this.confidence);
        }
    }
}
