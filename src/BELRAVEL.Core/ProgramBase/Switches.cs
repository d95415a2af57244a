using System;
using Lannevia.Version;

using System.Collections;
using System.Text;


namespace BELRAVEL.ProgramBase
{
	/// <summary>
	/// Base class for Switches. This takes command line arguments
	/// and match them with an option.
	/// </summary>
	public class Switches
	{
		protected Option[]	options;
		protected string	name = Product.Name;
		protected string	syntax = string.Empty;
		protected string	where = string.Empty;
		
		/// <summary>
		/// Loaded once per instance and put in front of every error text built below.
		/// </summary>
		protected string	cmdError = ResourceString.Load(typeof(BELRAVEL.ProgramBase.Switches), "Switches.CmdError");

		public Switches(string syntax, Option[] options)
		{
			this.syntax = syntax;
			this.options = options;
		}

		public string Where
		{
			get	{return(where);}
			set	{where = value;}
		}

		/// <summary>
		/// Gets the 'logo' of the product.
		/// </summary>
		public string GetLogo()
		{
			StringBuilder sb = new StringBuilder();

			string sLogo = string.Format("{0} - {1}", name, Product.VersionInfo);
			sb.Append(sLogo);
			sb.Append(Environment.NewLine);
			sb.Append(Product.Copyright);
			sb.Append(Environment.NewLine);
			return sb.ToString();			
		}

		/// <summary>
		/// Gets how to use the program.
		/// </summary>
		public string GetUsage()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("Syntax: " + syntax);
			sb.Append(Environment.NewLine);
			sb.Append(Environment.NewLine);

			// The Where section is printed only when text was set; null and empty are both
			// skipped.
			if(where != null && where != "")
			{
				sb.AppendFormat("{0}:{1}    {2}{3}", ResourceString.Load(this, "Where"), Environment.NewLine, where, Environment.NewLine);
			}
			// Placeholders are swapped so the localized heading comes first, then the newline.
			sb.AppendFormat("{1}:{0}", Environment.NewLine, ResourceString.Load(this, "Options"));
			sb.Append(GetOptionAsString());

		
			return sb.ToString();
		}

		/// <summary>
		/// Returns the option names with aliasses in the correct format with to the user
		/// </summary>
		public string GetOptionAsString()
		{
			StringBuilder sb = new StringBuilder();
			
			if(options.Length != 0)
			{
				foreach(Option option in options)
				{
					string sOption = option.CompleteOptionName();
					sb.AppendFormat("   {0}{2}      {1}{2}", sOption, option.Description,Environment.NewLine);
				}
			}
			return sb.ToString();
		}

		public string GetInvalidArgument(string option, string value)
		{
			// A null value is shown as empty text rather than passed to the format.
			string sValue = value != null ? value : string.Empty;

			return cmdError + string.Format(ResourceString.Load(this, "Switches.InvalidValueForOption"), option, sValue);
		}
		
		public string GetInvalidArgumentValue(string value)
		{
			string sValue = value != null ? value : string.Empty;

			return cmdError + string.Format(ResourceString.Load(this, "Switches.InvalidValue"), sValue);
		}

		public string GetArgumentRequired(string option)
		{
			return (cmdError + string.Format(ResourceString.Load(this, "Switches.MissingValueForOption"), option));
		}

		public string GetInvalidArgument(string option)
		{
			return (cmdError + string.Format(ResourceString.Load(this, "Switches.InvalidOption"), option));
		}

		public string GetCompleteUsage()
		{
			return GetLogo() + Environment.NewLine + GetUsage();
		}

		/// <summary>
		/// Will match the option(s), which is(are) possible, with the
		/// command line.
		/// </summary>
		public Setting[] GetSwitches(Array args)
		{
			ArrayList switches = new ArrayList();
			
			// Walk through all args.
			foreach(string param in args)
			{
				string s = param;
				if(s != "")
				{
					// Is this an 'option' or a 'value'?
					if(CompareString(s, "/") == 0)
					{
						// The count before matching tells afterwards whether an option was added.
						long i = switches.Count;
						string _value;
						string _name;
						
						// identification the option.
						Split(s.Substring(1), ':', out _name, out _value);

						// Compare it with all options.
						foreach(Option option in options)
						{
							// Names match case-insensitively with the invariant culture; the first
							// matching option wins.
							if(string.Compare(_name, option.Value,true, System.Globalization.CultureInfo.InvariantCulture) == 0)
							{
								Setting se = new Setting(option, _value);
								switches.Add(se);
								break;
							}
							else
							{
								if(option.HasAlias && string.Compare(_name, option.Alias,true, System.Globalization.CultureInfo.InvariantCulture) == 0)
								{
									Setting se = new Setting(option, _value);
									switches.Add(se);
									break;
								}
							}
						}

						// Found something, continue
						if(i != switches.Count)
							continue;

						// Add this to the setting.
						Setting sf = new Setting(new Option(_name, string.Empty), _value);
						switches.Add(sf);
						break;
					}

					// A value.
					Setting sv = new Setting(null, s);
					switches.Add(sv);
				}
			}

			// Copy everything to a native array.
			switches.TrimToSize();
			Setting[] sssError = new Setting[switches.Count];
			int j = 0;
			foreach(Setting s in switches)
			{
				sssError[j++] = s;
			}

			return sssError;
		}

		private void Split(string s, char seperator, out string pBefore, out string pAfter)
		{
			int i = s.IndexOf(seperator);
			if(i >= 0)
			{
				pBefore = s.Substring(0, i);
				pAfter = s.Substring(i + 1);
				return;
			}
			pBefore = s;
			pAfter = "";
		}

		private int CompareString(string s1, string s2)
		{
			int i = s1.Length;
			int j = s2.Length;

			int k = (i <= j) ? i : j;

			// When either string is empty the result is the length difference, so a non-empty s1
			// compared to "" is negative.
			if((i == 0) || (j == 0))
				return (j - i); 

			// Only the shorter length is compared, making this a case-insensitive prefix test.
			return string.Compare(s1, 0, s2, 0, k,true, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
