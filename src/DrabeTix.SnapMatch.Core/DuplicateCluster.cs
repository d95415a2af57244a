/*
 * Groups record numbers under one representative record and parses a text report into such groups.
 * ReadReport creates a cluster for each Center line and adds the numbers from following member
 * lines to the most recent cluster. Clusters order by representative number.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    public class DuplicateCluster : IComparable<DuplicateCluster>
    {
        private int representantRecordNumber;
        private List<int> memberRecordNumbers = new List<int>();

        public DuplicateCluster(int representantRecordNumber)
        {
            this.representantRecordNumber = representantRecordNumber;
        }

        public int RepresentantRecordNumber
        {
            get {return representantRecordNumber;}
            set { representantRecordNumber = value; }
        }

        public List<int> MemberRecordNumbers
        {
            get { return this.memberRecordNumbers; }
        }

        public int CompareTo(DuplicateCluster other)
        {
            return this.representantRecordNumber.CompareTo(other.representantRecordNumber);
        }

        public static List<DuplicateCluster> ReadReport(StreamReader streamReader)
        {
            List<DuplicateCluster> dcs = new List<DuplicateCluster>();

            string line;
            DuplicateCluster dc = null;

            while (true) {
                line = streamReader.ReadLine();
				if (line == null) {
					break;
				}
				// Lines split on both spaces and colons, so " Center:12" gives ["", "Center",
				// "12"], which creates a cluster with representative 12.
				string[] splt = line.Split(new char[] { ' ', ':' });
				if (splt.Length > 1) {
					if (splt[1] == "Center") {  // read Center:
						dc = new DuplicateCluster(int.Parse(splt[2]));
						dcs.Add(dc);
					}

					// A member line with two leading spaces, like "  Member 7", gives ["", "",
					// "Member", "7"] and adds 7. Such a line needs a Center line before it,
					// because dc is still null until the first one.
					if (splt[2].StartsWith("Mem"))	// read  Member in Center:
					{
						int nr = int.Parse(splt[3]);
						dc.MemberRecordNumbers.Add(nr);
					}
				}
			}

            return dcs;
        }
    }
}
