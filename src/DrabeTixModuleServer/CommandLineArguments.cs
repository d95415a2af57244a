using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace DrabeTix.Module.Server
{
    /// <summary>
    /// Parses the command line and turns the parameters into a string collection.
    /// Parameters are named by a - and a : follows the parameter name with its value.
    /// If the value contains blanks, it must be quoted by ".
    /// </summary>
    public class CommandLineArguments
    {
        /// <summary>
        /// Parsing runs once, from the static constructor, on first use of any member. Keys in a
        /// StringDictionary are case-insensitive, so "-ProxyUrl" and "-proxyurl" name the same
        /// parameter.
        /// </summary>
        private static String programName;
        private static StringDictionary parameters;
        private static StringCollection files;

        static CommandLineArguments()
        {
            parameters = new StringDictionary();
            files = new StringCollection();
            String[] Arguments = Environment.GetCommandLineArgs();
            // Element 0 is the program path, so Parse starts at index 1.
            programName = Arguments[0];
            Parse(Environment.GetCommandLineArgs());
        }

        /// <summary>
        /// Retrieve the program name.
        /// </summary>
        public static String ProgramName
        {
            get { return programName; }
        }

        /// <summary>
        /// Retrieve a parameter value if it exists.
        /// </summary>
        public static StringDictionary Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Retrieve the list of filenames passed to the program.
        /// </summary>
        public static StringCollection Files
        {
            get { return files; }
        }

        private static void Parse(String[] args)
        {
            // Matches a leading "-", "--" or "/" and every "=" or ":". A leading prefix yields an
            // empty first part, so the name is always Parts[1].
            Regex Splitter = new Regex(@"^-{1,2}|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Drops at most one quote at each end; the lazy group leaves the closing quote out,
            // e.g. "'a b'" becomes "a b".
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            String Parameter = null;
            String[] Parts;

            for (Int32 i = 1; i < args.Length; i++)
            {
                String arg = args[i];
                // The limit of 3 keeps later separators inside the value: "-path:C:\x" gives "",
                // "path", "C:\x".
                Parts = (arg.StartsWith("-") || arg.StartsWith("/")) ? Splitter.Split(arg, 3) : new String[] { arg };

                switch (Parts.Length)
                {
                    // Found a value (for the last parameter found (space separator)
                    case 1:
                        if (Parameter != null)
                        {
                            // The first value given for a name wins; later duplicates are dropped.
                            if (!parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");

                                parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }

                        // else filename
                        else
                        {
                            // A bare word with no pending parameter counts as a file name.
                            files.Add(Parts[0]);
                        }
                        break;

                    // Found a parameter (maybe previous parameter had no value)
                    case 2:
                        // A pending parameter followed by another parameter is a flag and gets
                        // "true".
                        if (Parameter != null)
                            if (!parameters.ContainsKey(Parameter))
                                parameters.Add(Parameter, "true");

                        Parameter = Parts[1];
                        break;

                    // Parse a parameter with value
                    case 3:
                        if (Parameter != null)
                            if (!parameters.ContainsKey(Parameter))
                                parameters.Add(Parameter, "true");

                        Parameter = Parts[1];

                        // Remove possible quotes around values, e.g. for paths with blanks.
                        if (!parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");

                            parameters.Add(Parameter, Parts[2]);
                        }

                        Parameter = null;
                        break;
                }
            }

            // In case a parameter is still waiting
            if (Parameter != null)
                if (!parameters.ContainsKey(Parameter))
                    parameters.Add(Parameter, "true");
        }
    }
}
