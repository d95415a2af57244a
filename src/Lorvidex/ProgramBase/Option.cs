/*
 * Describes one command-line option: its name, an optional alias, an optional parameter
 * placeholder and a help text. It formats these for usage output.
 */
using System;

namespace Lorvidex.ProgramBase
{
	public class Option
	{
		protected string value;
		protected string alias;
		protected string parameter;
		protected string description;

		public Option(string value, string description)
		{
			this.value = value;
			this.description = description;
		}

		/// <summary>
		/// A non-null parameter makes NeedsArgument true, so the formatted name shows the parameter
		/// after a colon.
		/// </summary>
		public Option(string value, string description, string parameter) : this(value, description)
		{
			this.parameter = parameter;
		}

		public bool HasAlias 
		{
			get { return alias != null; }
		}

		public string Alias 
		{
			// Returns String.Empty rather than null when no alias is set.
			get { return HasAlias ? alias : String.Empty; }
			set { alias = value; }
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public string Parameter
		{
			get { return parameter; }
			set { parameter = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public bool NeedsArgument
		{
			get { return parameter != null; }
		}

		public override string ToString()
		{
			return "    " + CompleteOptionName() + "\t" + Description;
		}

        /// <summary>
        /// Example: Value "out", Alias "o" and Parameter "file" give "/out:file or /o:file".
        /// Without an alias or a parameter the result is just "/out".
        /// </summary>
        public string CompleteOptionName()
        {
            string name = CompleteOptionName(Value);
            if (HasAlias)
            {
                name += " or " + CompleteOptionName(Alias);
            }
            return name;
        }

        private string CompleteOptionName(string name)
        {
            string s = "/" + name;
            if (NeedsArgument)
            {
                s += ":" + parameter;
            }
            return s;
        }	
	}
}
