using System.Collections.Generic;


namespace Lorvidex.Data
{
	public class XPathComparer : IComparer<string>
	{
		/// <summary>
		/// Compares two XPath notations to find out which is deeper in the xml tree structure.
		/// </summary>
		/// <returns>1 if s1 is deeper, -1 if s2 is deeper, 0 if they are equal</returns>
		public int Compare(string s1, string s2)
		{
			int result = 0;

			// A prefix of a different length counts as shallower, e.g. "/a/b" sorts before
			// "/a/b/c"; otherwise plain culture-sensitive string order decides.
			if (s1.Length != s2.Length)
			{
				if (s1.StartsWith(s2))
				{
					result = 1;
				}
				else if (s2.StartsWith(s1))
				{
					result = -1;
				}
				else
				{
					result = string.Compare(s1, s2);
				}

				return result;
			}
			else
				return string.Compare(s1, s2);
		}
	}
}
