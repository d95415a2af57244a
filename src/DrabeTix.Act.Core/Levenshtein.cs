/*
 * Computes the edit distance between two strings, counting each single-character insertion,
 * deletion and substitution as one, e.g. 3 for "kitten" and "sitting". The matrix is a flat array
 * of n+1 rows by m+1 columns, where row i holds distances from the first i characters of s.
 */
using System;

namespace DrabeTix.Act.Core {
    [Serializable]
    sealed class Levenshtein {
        private Levenshtein() { }

        static internal int Match(string s, string t) {
            int n = s.Length; // length of s
            int m = t.Length; // length of t

            // An empty string is as far from the other string as that string's length.
            if (n == 0) {
                // Nothing to match
                return m;
            }
            if (m == 0) {
                // Nothing to match
                return n;
            }
            // initialize 
            int nPlus1 = n + 1;
            int mPlus1 = m + 1;
            int dSize = nPlus1 * mPlus1;
            int[] d = new int[dSize]; // matrix
            // The first column and the first row hold the distances from and to an empty prefix.
            for (int i = 0; i < nPlus1; i++) {
                d[i * mPlus1] = i;
            }

            for (int i = 0; i < mPlus1; i++) {
                d[i] = i;
            }

            // Fill matrix with distances
            for (int i = 1; i <= n; i++) {
                int j1 = i - 1;
                int rowIndex = j1 * mPlus1;
                int currentRow = i * mPlus1;
                for (int j = 1; j <= m; j++) {
                    // match ?
                    int j1_ = j - 1;
                    int cost = t[j1_] == s[j1] ? 0 : +1;

                    // These read the cell to the left, the cell above and the cell diagonally
                    // above-left of the current cell.
                    int valueDiagonalSum =    d [currentRow + j1_] + 1; // insertion
                    int valueHorizontalSum =  d [rowIndex + j] + 1;     // deletion
                    int valueDiagonalCost =   d [rowIndex + j1_] + cost;   // substitution

                    d[currentRow + j] =
                        Math.Min (Math.Min (valueDiagonalSum, valueHorizontalSum), valueDiagonalCost);
                }
            }
            // Distance is stored in bottom right;
            return d [dSize - 1];
        }
    }
}
