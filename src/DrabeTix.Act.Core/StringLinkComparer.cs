/*
 * Orders StringLinks by the feature texts their keys point to in the owning Features, reading
 * Features.searchValue instead when a key is negative, which lets BinarySearch look up text that
 * is not stored.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DrabeTix.Act.Core
{
	[Serializable]
	internal class StringLinkComparer : Comparer<StringLink>
	{
		private Features features;

		internal StringLinkComparer(Features features)
		{
			this.features = features;
		}


		public override int Compare(StringLink x, StringLink y)
		{
			string strX = (x.Key >= 0 ? features.stringBuffers.GetString(x.Key) : features.searchValue);
			string strY = (y.Key >= 0 ? features.stringBuffers.GetString(y.Key) : features.searchValue);
			return CompareStrings(strX, strY);
		}

		private static int CompareStrings(string a, string b)
		{
			// Compares char codes, not culture rules, and a prefix sorts first: "AB" < "ABC" <
			// "AC".
			int leastCount = Math.Min(a.Length, b.Length);
			for (int i = 0; i < leastCount; i++)
			{
				if (a[i] < b[i])
				{
					return -1;
				}
				else if (a[i] > b[i])
				{
					return 1;
				}
			}
			// every char is equal. So compare resulting strings' length:

			if (a.Length == b.Length)
			{
				return 0;
			}
			if (a.Length < b.Length)
			{
				return -1;
			}
			return 1;
		}
	}
}
