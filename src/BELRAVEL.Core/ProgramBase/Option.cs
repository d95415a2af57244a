/*
 * Holds one command-line option's name, optional alias, optional argument placeholder and
 * description, and renders them as help text.
 */
namespace BELRAVEL.ProgramBase
{
	public class Option
	{
		protected string	value;
		protected string	alias;
		protected string	parameter;
		protected string	description;

		public Option(string value, string description)
		{
			this.value = value;
			this.description = description;
		}

		public Option(string value, string description, string parameter)  : this(value, description)
		{
			this.parameter = parameter;
		}

		public bool HasAlias
		{
			get{return(alias != null);}
		}

		public string Alias
		{
			get	
			{
				// An unset alias reads as an empty string.
				if(!HasAlias)
					return string.Empty;
				return alias;
			}
			set
			{
				alias = value;
			}
		}

		public string Value
		{
			get{return(this.value);}
			set{this.value = value;}
		}

		public string Parameter
		{
			get{return(parameter);}
			set{parameter = value;}
		}

		public string Description
		{
			get{return(description);}
			set{description = value;}
		}

		/// <summary>
		/// Any non-null parameter, even an empty one, marks the option as taking an argument.
		/// </summary>
		public bool NeedsArgument
		{
			get{return(parameter != null);}
		}

		public override string ToString()
		{
			return("    " + CompleteOptionName() + "\t" + this.Description);
		}

		/// <summary>
		/// With value "out", alias "o" and parameter "file", this yields "/out:file", the localized
		/// "Or" word, then "/o:file".
		/// </summary>
		public string CompleteOptionName()
		{
			string sReturn = CompleteOptionName(this.Value);
			if(this.HasAlias)
			{
				sReturn += " " + ResourceString.Load(this, "Or") + " " + CompleteOptionName(this.Alias);
			}
			return sReturn;
		}

		/// <summary>
		/// The name and the alias get the same ":parameter" suffix.
		/// </summary>
		private string CompleteOptionName(string name)
		{
			string sReturn = "/" + name; 
			if(this.NeedsArgument)
			{
				sReturn += ":" + parameter;
			}
			return sReturn;
		}
	}
}
