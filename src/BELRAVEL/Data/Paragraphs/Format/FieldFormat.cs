/*
 * Applies a field's formats to a value in order, each one taking the previous result. Composite
 * formats recurse over their members, and formats of any other kind leave the value unchanged.
 */
using System;
using System.Text.RegularExpressions;

// external
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL.Data.Paragraphs.Format 
{
  internal class FieldFormat
  {
    public static string Format (string value, IField field)
    {
      string result = value;

      foreach (IFormat format in field.Formats)
      {
        result = Format(result, format);
      }

      return result;
    }

    protected static string Format (string value, IFormat format)
    {
      string result = value;

      if (format is IRegularExpressionFormat)
      {
        IRegularExpressionFormat regularExpressionFormat = (IRegularExpressionFormat)format;

        result = Format (result, regularExpressionFormat);
      }
      else if (format is ICompositeFormat)
      {
        foreach (IFormat innerFormat in ((ICompositeFormat)format).Formats)
        {
          result = Format(result, innerFormat);
        }
      }
            
      return result;
    }

    protected static string Format (string value, IRegularExpressionFormat format)
    {
      // Replaces every match. For example, expression "(\d+)\.(\d+)" with output "$1,$2" turns
      // "3.50" into "3,50".
      return Regex.Replace (value, format.Expression, format.OutputFormat, RegexOptions.Singleline|RegexOptions.Multiline);
    }
  }
}
