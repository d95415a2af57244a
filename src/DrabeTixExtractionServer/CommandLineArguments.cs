using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Provides an easy way to access to the command line arguments.
    /// </summary>
    public class CommandLineArguments
    {

        #region Class Properties

        private static string programName;
        private static StringDictionary parameters;
        private static StringCollection files;

        public static string ProgramName
        {
            get { return programName; }
        }

        public static StringDictionary Parameters
        {
            get { return parameters; }
        }

        public static StringCollection Files
        {
            get { return files; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// A static constructor, so parsing happens once, on first use of any member. Index 0 of
        /// the argument array is the program path, so Parse starts at index 1.
        /// </summary>
        static CommandLineArguments()
        {
            parameters = new StringDictionary();
            files = new StringCollection();

            string[] args;

            args = Environment.GetCommandLineArgs();
            programName = args[0];

            Parse(Environment.GetCommandLineArgs());
        }

        #endregion


        #region Class Methods

        private static void Parse(string[] args)
        {
            Regex regex;
            Regex remover;
            string param;

            // Splits on a leading -, -- or / and on = or :. With a count of 3, "/param3:a:b" gives
            // "", "param3", "a:b", so later colons stay in the value. A token without a leading
            // prefix is a bare value.
            regex = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional leading and one optional trailing quote, e.g. "'--=nice=--'"
            // becomes "--=nice=--".
            remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            param = null;
            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'
            for (int i = 1; i < args.Length; i++)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                string[] parts = (args[i].StartsWith("-") || args[i].StartsWith("/")) ? regex.Split(args[i], 3) : new string[] { args[i] };

                switch (parts.Length)
                {
                // Found a value (for the last parameter 
                // found (space separator))
                    case 1:
                        // A bare value belongs to the switch just before it. With no switch
                        // pending, it is collected as a file.
                        if (param != null)
                        {
                            // The first occurrence of a name wins; later duplicates are dropped.
                            // StringDictionary keys are case-insensitive.
                            if (!parameters.ContainsKey(param))
                            {
                                parts[0] =
                                    remover.Replace(parts[0], "$1");

                                parameters.Add(param, parts[0]);
                            }
                            param = null;
                        }
                        else
                        files.Add(parts[0]);
                        break;
                    
                        // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (param != null)
                        {
                            if (!parameters.ContainsKey(param))
                                parameters.Add(param, "true");
                        }
                        // parts[0] is the empty text before the prefix, so the name is at index 1.
                        param = parts[1];
                        break;
                    
                        // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (param != null)
                        {
                            if (!parameters.ContainsKey(param))
                                parameters.Add(param, "true");
                        }

                        param = parts[1];

                        // Remove possible enclosing characters (",')
                        if (!parameters.ContainsKey(param))
                        {
                            parts[2] = remover.Replace(parts[2], "$1");
                            parameters.Add(param, parts[2]);
                        }

                        param = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (param != null)
            {
                if (!parameters.ContainsKey(param))
                    parameters.Add(param, "true");
            }
        }

        #endregion
    }
}
