using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace InvoiceCaptureCenter.SLD
{
  /// <summary>
  /// helps to parse the command line parameters.
  /// </summary>
  public class CommandLineArguments {
    private static string programName;
    private static StringDictionary parameters;
    private static StringCollection files;

    /// <summary>
    /// initializes static data of CommandLineArguments.
    /// </summary>
    static CommandLineArguments()
    {
      parameters = new StringDictionary();
      files = new StringCollection();

      programName = Environment.GetCommandLineArgs()[0];
      Parse(Environment.GetCommandLineArgs());
    }

    /// <summary>
    /// returns the program name.
    /// </summary>
    public static string ProgramName
    {
      get { return programName; }
    }

    /// <summary>
    /// returns a dictionary of the command line parameters.
    /// </summary>
    public static StringDictionary Parameters
    {
      get { return parameters; }
    }

    /// <summary>
    /// returns a collection of all command line arguments that are not parameters.
    /// </summary>
    public static StringCollection Files
    {
      get { return files; }
    }

    private static void Parse(string[] args)
    {
      Regex splitter = new Regex(@"^-{1,2}|^/|=|(?<!^[A-Za-z]):", RegexOptions.IgnoreCase | RegexOptions.Compiled);
      Regex remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

      string parameterName = null;

      for (int i = 1; i < args.Length; i++)
      {
        string[] parts = splitter.Split(args[i], 3); // for name = -value (the value part may also contain '=')

        switch (parts.Length)
        {
          case 1: // no parameter parts on the line
            if (parameterName != null)
            {
              if (!parameters.ContainsKey(parameterName))
              {
                parts[0] = remover.Replace(parts[0], "$1");
                parameters.Add(parameterName, parts[0]);
              }
              parameterName = null;
            }
            else
            {
              files.Add(parts[0]);
            }
            break;
          case 2: // one parameter part on the line
            if (parameterName != null)
            {
              if (!parameters.ContainsKey(parameterName))
              {
                parameters.Add(parameterName, "true");
              }
            }
            parameterName = parts[1];
            break;
          case 3: // two parameter parts on the line
            if (parameterName != null)
            {
              if (!parameters.ContainsKey(parameterName))
              {
                parameters.Add(parameterName, "true");
              }
            }
            parameterName = parts[1];
            if (!parameters.ContainsKey(parameterName))
            {
              parts[2] = remover.Replace(parts[2], "$1");
              parameters.Add(parameterName, parts[2]);
            }
            parameterName = null;
            break;
        }
      }

      if (parameterName != null)
      {
        if (!parameters.ContainsKey(parameterName))
        {
          parameters.Add(parameterName, "true");
        }
      }
    }
  }
}
