/*
 * Computes the Levenshtein edit distance between two strings with a flat (n+1) × (m+1) table
 * stored row by row. Besides the full distance, it returns the distance between the shorter string
 * and the equally long prefix of the longer one.
 */
using System;

namespace DrabeTix.SnapMatch.Core
{
	[Serializable]
	sealed class Levenshtein
	{
		private Levenshtein()
		{
		}

		/// <summary>
		/// Levenshtein edit distance
		/// </summary>
		internal static int Match(string s, string t, out int startsWithEditDistance)
		{
			int n = s.Length;
			int m = t.Length;

			startsWithEditDistance = 0;

			// With an empty input the distance is the other string's length, and the prefix
			// distance stays 0.
			if (n == 0)
			{
				return m;
			}

			if (m == 0)
			{
				return n;
			}

			// matrix
			int nn = n + 1;
			int mm = m + 1;

			int nm = nn * mm;
			int[] d = new int[nm];

			// Step 2: Initialize first column and first row
			int i = 0;
			for (; i < nn; i++)
			{
				// Row starts lie mm apart, so this fills column 0 with 0..n.
				d[i * mm] = i;
			}

			int j = 0;
			for (; j < mm; j++)
			{
				d[j] = j;
			}

			// Find the minimal edit distance
			i = 1;

			for (; i < nn; i++)
			{
				int ii = i - 1;
				int iin = ii * mm;
				int iim = i * mm;

				j = 1;
				for (; j < mm; j++)
				{
					int jj = j - 1;

					int cost = (t[jj] == s[ii]) ? 0 : 1;

					int delete = d[iin + j] + 1;
					int insert = d[iim + jj] + 1;
					int substitute = d[iin + jj] + cost;
					// Each cell is the cheapest of deleting, inserting or substituting. For
					// example, "kitten" against "sitting" ends at 3.
					d[iim + j] = Math.Min(Math.Min(delete, insert), substitute);
				}
			}

			// Reads row min(n, m), column min(n, m). For example, "abcd" against "ab" reads the
			// cell for "ab" against "ab", which is 0.
			startsWithEditDistance = (nn > mm) ? d[mm - 1 + ((mm - 1) * mm)] : d[nn - 1 + ((nn - 1) * mm)];

			return d[nm - 1];
		}
	}
}
