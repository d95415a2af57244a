using System;
using System.Collections;

namespace CymeVio
{	/// <summary>
	/// Implementierung der Unscharfen Suche.
	/// </summary>
	public class ApproxLookup : Lookup
	{
		// substitutions und kosten
		private string subs;
		private float[] cost;
		 
		public ApproxLookup(TableIterator it): base(it)
		{
			// Sorting by key length only orders the table; the fuzzy search scans every entry and
			// does not rely on the order.
			exComp = new lengthComparer();
		}

		/// <summary>
		/// Definition der Ersetzungsregeln
		/// </summary>
		/// <param name="subList"></param>
		/// <param name="costList"></param>
		public void Sublist(string subList, float[] costList){
			// subList holds two-character pairs of "from" and "to" characters; only a pair found
			// at an even index is used, and it then takes the cost at its pair position in costList.
			subs = subList;
			cost = costList;
		}

        /// <summary>
        /// Bestimmung des fuer den Key aehnlichsten Elementes in der Tabelle.
        /// <para>Zunaechst wird der Levenstheindistanzen fuer jedes Elment der Tabelle berechnet.
        /// Der Wert Aehnlichkeit (in Prozent) ergibt sich dann aus Laenge des Keys und des gef. Wortes.</para>
        /// <para>Als Ergbenis wird das aehnlichste Element gefunden. 
        /// Das Element wird mitsamt Wert und Aehnlichkeit in das Ergebnis geschrieben.</para>
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="foundKey">The out of the found key.</param>
        /// <param name="val">The out of the connected value.</param>
        /// <returns></returns>
        public override int lookup(string Key, out string foundKey, out string val)
		{
			// On equal distances the first entry wins because the comparison is strict, so the
			// shorter key after the length sort is kept.
			float minDiff = float.MaxValue;
			int minInd=0;
			Distance dist = new Distance();

			// fuer jedes Element wird Leveinstheindistanz berechnet
			// Ergebnis wird auf Laenge des Keys normiert
			// Element mit geringsten Abstand wird als aehnlichstes Element gespeichert
			for(int i=0; i<table.Length; i++){
				// The distance is divided by the key length, so 2 edits against a 10-character key
				// give 0.2 and a similarity of 80; a distance larger than the key makes the
				// similarity negative.
				var diff = (float)dist.LD(((string[])table.GetValue(i))[0], Key, subs, cost) / (float)Key.Length;
				if(diff<minDiff) {
					minDiff=diff; minInd=i;
				}
			}


			// minDiff stays at float.MaxValue only when the table is empty, so any non-empty table
			// yields a match, however poor.
			if(minDiff < float.MaxValue){	// Ergebnis gefunden
				foundKey = ((string[])table.GetValue(minInd))[0];
				val = ((string[])table.GetValue(minInd))[1];
				var result = (int)(100d * (1d-minDiff));
				return result;
			}

			foundKey = "";
			val = "";
			// With an empty table minDiff is still float.MaxValue, so the cast result here is not
			// a meaningful percentage.
			var result1 = (int)(100d * (1d-minDiff));
			return result1;
		}
	}

	public class lengthComparer: IComparer	{
		int IComparer.Compare(Object x, Object y){
			// Orders rows by the length of the key in column 0; rows of equal length keep no
			// defined order among themselves.
			return (((string[])x)[0].Length - ((string[])y)[0].Length);
		}
	}

	/// <summary>
	/// Implementierung des Levenstheinalgorithmus.
	/// </summary>
	public class Distance
	{
		public int LD(string s, string t, string subs, float[] costList)
		{
			int hilf = 0;
			string testsubs = string.Empty;
			int n = s.Length; //Laenge string 1
			int m = t.Length; //Lanege string 2
			float[,] d = new float[n + 1, m + 1];
			// Schritt 1
			if (n == 0)
			{
				// With an empty string the distance is simply the length of the other string,
				// without any substitution costs.
				return m;
			}
			if (m == 0)
			{
				return n;
			}
			// Schritt 2
			for (int i = 0; i <= n; d[i, 0] = i++)
			{
			}
			for (int j = 0; j <= m; d[0, j] = j++)
			{
			}
			// Schritt 3
			for (int i = 1; i <= n; i++)
			{
				//Schritt 4
				for (int j = 1; j <= m; j++)
				{
					// Schritt 5
					float cost = ((t.Substring(j - 1, 1) == s.Substring(i - 1, 1)) ? 0 : 1);
					// Custom costs apply only to mismatching characters, and only when both the
					// pair list and the cost list are given.
					if ((subs != null) && (costList != null) && (cost != 0) && (subs != string.Empty))
					{
						testsubs = s.Substring(i - 1, 1) + t.Substring(j - 1, 1);
						if (testsubs != string.Empty)
						{
							// IndexOf returns -1 when the pair is missing, so a
							// missing pair keeps the default cost of 1.
							hilf = subs.IndexOf(testsubs);
							if ((hilf>= 0 )&&( hilf % 2 == 0))
							{
								// Each pair takes the cost at its own pair position;
								// a shorter cost list falls back to its last entry.
								cost = costList[Math.Min(hilf / 2, costList.Length - 1)];
							}
						}

					}
					// Schritt 6
					d[i, j] = Math.Min(Math.Min((d[i - 1, j] + 1), (d[i, j - 1] + 1)),
							(d[i - 1, j - 1] + cost));
				}
			}
			// Schritt 7
			return (int)d[n, m];
		}
	}
}
