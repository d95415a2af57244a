using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Learns a regular expression from a column's example values. Each example is cut into runs
	/// of one character class (digits, upper case, lower case letters, blanks; any other character
	/// stands for itself); examples with the same sequence of classes share one pattern whose
	/// run lengths span the examples' lengths. The expression matches a whole value.
	/// </summary>
	public class RegexpLearner
	{
		readonly List<string> examples = new List<string>();

		public string RegExp { get; private set; } = string.Empty;

		public void AddExample(string example)
		{
			if (!string.IsNullOrEmpty(example))
				examples.Add(example);
		}

		public void Analyze()
		{
			var patterns = new List<string>();
			foreach (var shape in examples.Select(Runs).GroupBy(r => string.Join("", r.Select(x => x.Key))))
			{
				List<KeyValuePair<string, int>>[] group = shape.ToArray();
				var sb = new StringBuilder();
				for (int i = 0; i < group[0].Count; i++)
				{
					int min = group.Min(r => r[i].Value), max = group.Max(r => r[i].Value);
					sb.Append(group[0][i].Key);
					sb.Append(min == max ? (min == 1 ? "" : "{" + min + "}") : "{" + min + "," + max + "}");
				}
				patterns.Add(sb.ToString());
			}
			RegExp = patterns.Count == 0 ? string.Empty : "^(" + string.Join("|", patterns) + ")$";
		}

		static List<KeyValuePair<string, int>> Runs(string example)
		{
			var runs = new List<KeyValuePair<string, int>>();
			foreach (char c in example)
			{
				string cls = char.IsDigit(c) ? @"\p{Nd}" : char.IsUpper(c) ? @"\p{Lu}" : char.IsLower(c) ? @"\p{Ll}" : char.IsWhiteSpace(c) ? @"\s" : Regex.Escape(c.ToString());
				if (runs.Count > 0 && runs[runs.Count - 1].Key == cls)
					runs[runs.Count - 1] = new KeyValuePair<string, int>(cls, runs[runs.Count - 1].Value + 1);
				else
					runs.Add(new KeyValuePair<string, int>(cls, 1));
			}
			return runs;
		}
	}
}
