/*
 * Looks up a named value in a command-line array of "-key=value" tokens, skipping the first entry.
 */
using System;

namespace DrabeTix.Runtime.Design
{
	public class CommandLineArgsSplitter
	{
		string[] args = null;

		public CommandLineArgsSplitter(string[] args)
		{
			this.args = args;
		}

		public string ValueOf(string key)
		{
			if (args == null)
				return "";

			int start = 0;
			foreach (string s in args)
			{
				if (start == 0)
				{
					start++;
				}
				else
				{
					string paramKey = "";
					string paramValue = "";
					string[] parts = s.Split(new char[] { '=' });

					// Every dash is removed from the key, so "--out-dir=x" answers "outdir", and
					// keys match without regard to case. A token without exactly one '=' is
					// returned only when the key asked for is empty.
					if (parts.Length == 2)
					{
						if (parts[0].StartsWith("-"))
						{
							paramKey = parts[0].Replace("-", "");
							paramValue = parts[1];
						}
						else
						{
							paramKey = "";
							paramValue = parts[0];
						}
						if (paramKey.ToLower() == key.ToLower())
						{
							return paramValue;
						}
					}
					else if (key == string.Empty)
					{
						return s;
					}
				}
			}
			return "";
		}
	}
}
