using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace DrabeTix.Cluster
{
    /// <summary>
    ///     Provides access to the command line arguments for the application start.
    /// </summary>
    /// <remarks>
    ///     Named parameters are of the forms:
    ///     <see cref="Parameters">- or / or -- followed by the name, then = or : followed by the value. 
    ///     Note that following a '-' or '/' with a space, causes parameter to be interpreted as a file.</see>
    /// </remarks>
	public class CommandLineArguments
	{
		/// <summary>
		/// Parsing happens once, on first access to any static member, using the process's own
		/// command line.
		/// </summary>
		static CommandLineArguments ()
		{
			string[] args = System.Environment.GetCommandLineArgs();
			// The first element is the program path, so it is stored separately and skipped by
			// Parse.
			programName = args[0];
			// Separate command line properties and files
			Parse(System.Environment.GetCommandLineArgs());
		}

        /// <summary>
        ///     Path of command line application.
        /// </summary>
		public static string ProgramName
		{
			get
			{
				return programName;
			}
		}

        /// <summary>
        ///     Returns a StringDictionary of the command line parameters.
        /// </summary>
		public static StringDictionary Parameters
		{
			get
			{
				return parameters;
			}
		}

        /// <summary>
        ///     Returns a StringCollection of the command line file arguments.
        /// </summary>
		public static StringCollection Files
		{
			get
			{
				return files;
			}
		}

		private static void Parse(string[] args)
		{
            // The regular expression below handles named parameters delimited by '-' or '/',
            // followed by ':' or '=' with the value within quotes or not.
            // Imbedded quotes in quoted values are ok.

            Regex parser = new Regex(@"^-{1,2}|^/|(?<=^(?:-{1,2}|/)[^=:]*)[=:]"
                + @"",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips one optional leading and one optional trailing quote; the two quotes need not
            // match.
            Regex remover  = new Regex(@"^['""]?(.*?)['""]?$",  
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

			string parameter = null;
			string[] parts;

			// the first argument is the program name and is not considered a command line argument
			for(int i = 1; i < args.Length; i++) 
			{
                string arg = args[i];
                // At most three parts: "-a" gives ["", "a"], "-a=b" gives ["", "a", "b"], a plain
                // "x" stays ["x"].
                parts = parser.Split(arg, 3);
                switch (parts.Length)
                {
					// file - if no pending parameter, otherwise parameter value - remove quotes
                    case 1:
						if (parameter != null)
						{
							// The first value for a parameter name wins; repeated names are
							// ignored.
							if (!parameters.ContainsKey(parameter))
							{
								parts[0] = remover.Replace(parts[0], "$1");
								parameters.Add(parameter, parts[0]);
							}
							parameter = null;
                        }
						else
						{
							files.Add(parts[0]);
						}
						break;
	
					// parameter without value
                    case 2:
						// A new switch ends a pending one, which then gets the value "true".
						if (parameter != null && !parameters.ContainsKey(parameter))
						{
							parameters.Add(parameter, "true");
						}
                        // This switch may take its value from the next argument if that argument
                        // is not a switch.
                        parameter = parts[1];
                        break;

					// parameter with value - remove quotes
					case 3:
						if (parameter != null && !parameters.ContainsKey(parameter))
						{
							parameters.Add(parameter, "true");
						}
						parameter = parts[1];
						if (!parameters.ContainsKey(parameter))
						{
							parts[2] = remover.Replace(parts[2], "$1");
							parameters.Add(parameter, parts[2]);
						}
						parameter = null;
                        break;
                }
            }
			// Reached the end
			if (parameter != null && !parameters.ContainsKey(parameter))
			{
				// A trailing switch without a value gets "true".
				parameters.Add(parameter, "true");
			}
		}

		// Variables
		private static string programName;
		/// <summary>
		/// StringDictionary stores keys in lower case, so parameter lookups are case-insensitive.
		/// </summary>
		private static StringDictionary parameters = new StringDictionary();
		private static StringCollection files = new StringCollection();
	}
}
