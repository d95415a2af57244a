/*
 * Parses command-line arguments against a fixed list of Option objects and builds usage and error
 * text for them. GetSwitches turns each argument into a Setting. A slash argument is split at its
 * first colon into name and value, then matched case-insensitively against each option's name or
 * alias. Any other argument becomes a Setting with a null Option. The message helpers prefix
 * cmdError and show option names with a leading slash.
 */
using System.Text;
using System.Collections;
using System.Globalization;
using System;

namespace Lorvidex.ProgramBase
{
	public class Switches
	{
		protected Option[] options;
		protected string name = "DalmeVia Advanced";
		protected string syntax = String.Empty;
		protected string where = String.Empty;
		protected string cmdError = "Command line error: ";

		public Switches(string syntax, Option[] options)
		{
			this.syntax = syntax;
			this.options = options;
		}

		public string Where
		{
			get { return where; }
			set { where = value; }
		}

		public string GetLogo()
		{
			return this.name;
		}

		public string GetUsage()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("Syntax: " + syntax);
			sb.Append(System.Environment.NewLine);
			sb.Append(System.Environment.NewLine);

			// The Where section appears only when Where is set to non-empty text.
			if(where != null && where != "")
			{
				sb.AppendFormat("{0}:{1}    {2}{3}", "Where", System.Environment.NewLine, where, System.Environment.NewLine);
			}

			sb.AppendFormat("{1}:{0}", System.Environment.NewLine, "Options");
			sb.Append(GetOptionAsString());

			return sb.ToString();
		}

		public String GetOptionAsString()
		{
			StringBuilder sb = new StringBuilder();

			if (options.Length != 0)
			{
				foreach (Option o in options)
				{
                    String opts = o.CompleteOptionName();

					sb.AppendFormat("   {0}{2}      {1}{2}", opts, o.Description, System.Environment.NewLine);
				}
			}

			return sb.ToString();
		}

		public string GetInvalidArgument(string option, string value)
		{
            string v = value != null ? value : String.Empty;
			return cmdError + String.Format("invalid value '{1}' for option '/{0}'", option, v);
		}

		public string GetInvalidArgumentValue(string value)
		{
			string v = value != null ? value : String.Empty;
			return cmdError + String.Format("invalid value '{0}'", v);
		}

		public string GetArgumentRequired(string option)
		{
			return cmdError + String.Format("missing value for option '/{0}'", option);
		}

		public string GetInvalidArgument(string option)
		{
			return cmdError + String.Format("invalid option '{0}'", option);
		}

		public string GetCompleteUsage()
		{
			return GetLogo() + System.Environment.NewLine + GetUsage();
		}

		public Setting[] GetSwitches(Array args)
		{
			ArrayList m_switches = new ArrayList();

			foreach (string arg in args)
			{
				// Empty arguments are skipped without producing a Setting.
				if (arg == "")
				{
					continue;
				}
				// A result of zero means the argument starts with "/", because CompareString
				// compares only the shorter length, here one character.
				if (CompareString(arg, "/") == 0)
				{
					// The count is taken before matching; if it is unchanged after the loop, no
					// option matched.
					long count = m_switches.Count;
					String oName, value;
					// Example: "/out:a:b" gives name "out" and value "a:b", while "/v" gives name
					// "v" and value "".
					Split(arg.Substring(1), ':', out oName, out value);

					foreach (Option option in options)
					{
						// try to get the switches resolved
						if (String.Compare(oName, option.Value, true, CultureInfo.InvariantCulture) == 0)
						{
							Setting setting = new Setting(option, value);
							m_switches.Add(setting);
							break;
						}

						if (option.HasAlias)
						{
							if (String.Compare(oName, option.Alias, true, CultureInfo.InvariantCulture) == 0)
							{
								Setting setting = new Setting(option, value);
								m_switches.Add(setting);
								break;
							}
						}
					}
					// An unknown switch is still returned, wrapped in a new Option with an empty
					// description. Processing stops there, so later arguments are not returned.
					if (count == m_switches.Count)
					{
						// not solved
						Setting setting = new Setting(new Option(oName, String.Empty), value);
						m_switches.Add(setting);
						break; // no need to go further
					}
				}
				else
				{
					Setting setting = new Setting(null, arg);
					m_switches.Add(setting);
				}
			}

			m_switches.TrimToSize();
			Setting[] result = new Setting[m_switches.Count];
			int i = 0;
			foreach (Setting s in m_switches)
			{
				result[i++] = s;
			}
			return result;
		}

		private void Split(string s, char seperator, out string pBefore, out string pAfter)
		{
			int splitPosition = s.IndexOf(seperator);

			if (splitPosition >= 0)
			{
				pBefore = s.Substring(0, splitPosition);
				pAfter = s.Substring(splitPosition + 1);
			}
			else
			{
				pBefore = s;
				pAfter = "";
			}
		}

		private int CompareString(string s1, string s2)
		{
			int len1 = s1.Length;
			int len2 = s2.Length;

			int min = (len1 <= len2) ? len1 : len2;
			// If either string is empty, the result is the length difference, which is nonzero
			// unless both are empty.
			if (len1 == 0 || len2 == 0)
			{
				return len2 - len1;
			}
			return String.Compare(s1, 0, s2, 0, min, true, CultureInfo.InvariantCulture);
		}
	}
}
