namespace DrabeTix.Diagnostics
{
	using System;
	using System.Text.RegularExpressions;
	using System.Collections.Specialized;

	/// <summary>
	/// This class collects command line arguments, including flags off the form
	/// /f, -d and --ReportNamespace. Command line arguments that are not a part of
	/// a switch are stored in an array as Files. Command line arguments that are 
	/// specified after a switch, separated by either a space, a math-sign (=), or
	/// a colon (:) they are stored as a parameter associated with the switch.
	/// </summary>
	public class CommandLineArguments
	{
		static string programName;
		/// <summary>
		/// StringDictionary stores keys lower-cased, so "/Report" and "/report" name the same
		/// switch.
		/// </summary>
		static StringDictionary parameters = new StringDictionary();
		static StringCollection files = new StringCollection();

		/// <summary>
		///  Static constructor. It is initiated the first time that some
		///  member of the class is called.
		/// </summary>
		static CommandLineArguments()
		{
			// Parsing runs once per process, on first access to any member, so Parameters and
			// Files always reflect the whole command line and are shared by all callers.
			programName = Environment.GetCommandLineArgs()[0];
			Parse(Environment.GetCommandLineArgs());
		}

		/// <summary>
		///  Returns the name of the program.
		/// </summary>
		public static string ProgramName
		{
			get
			{
				return programName;
			}
		}
		
		/// <summary>
		///  Returns the parameters as a string dictionary to support
		///  converting from and to an xml-format.
		/// </summary>
		public static StringDictionary Parameters
		{
			get
			{
				return parameters;
			}
		}
			
		/// <summary>
		///  Returns all the arguments that are not associated with parameters.
		/// </summary>
		public static StringCollection Files
		{
			get
			{
				return files;
			}
		}
		
		/// <summary>
		///  Finds, parses and stores the command line parameters into convenient 
		///  structures.
		/// </summary>
		private static void Parse(String[] args)
		{
			// Create two regular expressions outside of the loop for speed
			Regex cmdRegex = new Regex(@"^-{1,2}|^/|=|:", 
			  RegexOptions.IgnoreCase|RegexOptions.Compiled);
				   
			// Strips one optional quote from each end; the lazy group lets the trailing quote be
			// taken by the pattern, e.g. "'abc'" becomes "abc".
			Regex trimRegex =  new Regex(@"^['""]?(.*?)['""]?$", 
			  RegexOptions.IgnoreCase|RegexOptions.Compiled);

			// Use the previous argument to allow for
			//    a) single qualifier arguments, in which no = or : is used, and
			//    b) multiple qualifiers specified as e.g. /A- or /A+.
			String previous = null; 
		
			// The first argument is the program name, which is kept separately.
			for (int index = 1; index < args.Length; index++)
			{
				String arg = args[index];

				// Find the command line qualifier and get an array of parameters 
				// separated by =
				String[] pieces = (arg.StartsWith("-") || arg.StartsWith("/")) ? cmdRegex.Split(arg, 3) : new String[] { arg };

				// Split with a limit of 3 yields one piece for a plain argument, two for "/f" (an
				// empty piece before the prefix), three for "/Report=Enable"; further = or : stay
				// inside the value.
				switch (pieces.Length)
				{
						// No command line qualifier found, this is a file entry
					case 1: 
						// A loose argument after a bare switch becomes that switch's value, e.g.
						// "/out log.txt" stores out=log.txt; only the first value per switch is
						// kept.
						if(previous != null)
						{    
							// Check if this is a single qualifier command.
							if(!parameters.ContainsKey(previous)) 
							{
								// Trim the quotes away from this argument's ends
								pieces[0] = trimRegex.Replace(pieces[0], "$1");
								parameters.Add(previous, pieces[0]);
							}
							previous = null;
						}
						else // No previous parameter to put an argument to.
							files.Add(pieces[0]);
						break;

						// The argument has the form "/f" or "-d"
					case 2:
						// A bare switch followed by another switch had no value, so it is recorded
						// as "true".
						if(previous != null) // Two qualifiers in a row (e.g. /A- -Search) 
						{
							if(!parameters.ContainsKey(previous)) 
								parameters.Add(previous, "true");
						}
						// Held until the next argument decides whether it takes a value.
						previous = pieces[1];       // The last qualifier found
						break;


						// The argument has the form "--Report=Enable", 
						// "-Report:Enable" or "/Report=Enable.
					case 3:
						if(previous != null) // Two qualifiers in a row.
						{
							if(!parameters.ContainsKey(previous)) 
								parameters.Add(previous, "true");
						}
						previous = pieces[1];  // The last qualifier found

						// A repeated switch keeps its first value; later ones are dropped.
						if(!parameters.ContainsKey(previous))
						{
							// Trim the quotes away from this argument's ends
							pieces[2] = trimRegex.Replace(pieces[2], "$1");
							parameters.Add(previous, pieces[2]);
						}
						previous = null;
						break;
				} // switch
			} // for

			// A bare switch at the very end never saw a following argument, so it defaults to
			// "true".
			if(previous != null) // There was a trailing single qualifier
			{
				if(!parameters.ContainsKey(previous))
					parameters.Add(previous, "true");
			}
		} // Parse()
	}
}
