/*
 * Turns each TraceMessage into one line of text from a user template whose %Name% tokens stand for
 * message fields. The FormatString setter rewrites those tokens into composite-format indexes 0 to
 * 9, test-formats a sample message and only then stores both the readable and the indexed
 * template. Format then feeds the indexed template to string.Format with the chosen culture. In
 * the output, trace types are shown through the label map and null fields through NullString.
 */
namespace DrabeTix.Diagnostics.Tracing
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Globalization;

    public class TraceFormatter : ITraceFormatter
    {
        /// <summary>
        /// Maps each TraceType name to the label printed at index 0; FormatRaw looks up
        /// TraceType.ToString() here.
        /// </summary>
        private Dictionary<string, string> formatLevel = new Dictionary<string,string>();

        #region Constructors

        public TraceFormatter()
        {
            // Seeds every TraceType name with itself, so a label lookup has an entry even if
            // FormatLevel is never set.
            foreach (var name in Enum.GetNames(typeof(TraceType)))
            {
                this.formatLevel[name] = name;
            }

            this.nullString = DefaultNullString;
            this.FormatString = DefaultFormatString;
        }

        public TraceFormatter(string formatString)
            : this()
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// nullString is assigned before FormatString so the new template is test-formatted with
        /// it; this() has already installed the default template.
        /// </summary>
        public TraceFormatter(string formatString, string nullString)
            : this()
        {
            this.nullString = nullString;
            this.FormatString = formatString;
        }

        #endregion Constructors

        #region Public Instance Properties
 


        public string NullString
        {
            set { nullString = value; }
            get { return nullString; }
        }

        /// <summary>
        /// The getter returns the English display name, for example "English (United States)" after
        /// setting "en-US". An unknown name is swallowed and the previous culture, invariant by
        /// default, stays.
        /// </summary>
        public string Culture
        {
            get { return culture.EnglishName; }
            set
            {
                try
                {
                    culture = new CultureInfo(value);
                }
                catch
                {
                    // Trace.Ignore
                }
            }
        }


        public string FormatLevel
        {
            set
            {
                // Input like "Info:INF;Error:ERR" overrides those two labels and keeps all others.
                // An entry must split into exactly two non-empty parts, so "Bad" and "Warning:W:X"
                // are skipped, and a label cannot contain ':' or ';'. Keys match type names
                // case-sensitively.
                foreach (var lines in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kvPair = lines.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (kvPair.Length == 2)
                    {
                        this.formatLevel[kvPair[0]] = kvPair[1];
                    }
                }
            }
            // Rebuilds the same "Key:Label;Key:Label" form in the dictionary's own order.
            get
            {
                var result = string.Empty;
                foreach (var s in formatLevel.Keys)
                {
                    if (result.Length != 0)
                    {
                        result += ";";
                    }

                    result += s + ":" + this.formatLevel[s]; 
                }

                return result;
            }
        }

        public string FormatString
        {
            get { return formatString; }
            set
            {
                // A blank template clears both fields, so FormatRaw falls back to
                // TraceMessage.ToString().
                if (value == null || value.Trim().Length <= 0)
                {
                    // Ignore format
                    formatString = null;
                    rawFormatString = null;
                }
                else
                {
                    // Validate that FormatString has valid syntax
                    if (!(value == formatString)) // not same as current FormatString
                    {
                        // Only the token text is replaced, never braces. So "{%DateTime%:yyyy}"
                        // becomes "{1:yyyy}", while a bare "%Message%" becomes the literal
                        // character 8. A value equal to the current template skips this work
                        // because it already passed validation.
                        var formatTemp = value;
                        formatTemp = formatTemp.Replace(
                            "%Type%",
                            "0"
                            );
                        formatTemp = formatTemp.Replace(
                            "%DateTime%",
                            "1"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Computer%",
                            "2"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Application%",
                            "3"
                            );
                        formatTemp = formatTemp.Replace(
                            "%PID%",
                            "4"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Category%",
                            "5"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Thread%",
                            "6"
                            );
                        formatTemp = formatTemp.Replace(
                            "%EventId%",
                            "7"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Message%",
                            "8"
                            );
                        formatTemp = formatTemp.Replace(
                            "%Details%",
                            "9"
                            );

                        // A sample message with a fixed type and text is formatted so that bad
                        // brace syntax or an out-of-range index fails here, as an
                        // ArgumentException carrying both the given and the rewritten template,
                        // rather than later inside Format.
                        var traceMessage = new TraceMessage(TraceType.Info, DateTime.Now, "TraceFormatter", 0, "my message", "my details");
                        try
                        {
                            FormatRaw(
                                traceMessage, // mock message
                                formatTemp,
                                nullString
                                );
                        }
                        catch (Exception ex)
                        {
                            throw new ArgumentException(
                                "Bad TraceFormatter format string syntax. "
                                + ex.Message
                                + "\n value=\"" + value + "\""
                                + "\n raw=\"" + formatTemp + "\""
                                , "value"
                                , ex
                                );
                        }

                        // Both fields are assigned only after the test succeeds, so a rejected
                        // value leaves the previous template in effect.
                        formatString = value;
                        rawFormatString = formatTemp;
                    }
                }
            }
        }

        #endregion Public Instance Properties

        /// <summary>
        /// The default template uses all ten tokens; the DateTime token carries its own date format
        /// after the colon.
        /// </summary>
        public const string DefaultFormatString = @"{%DateTime%:yyyy.MM.ddTHH:mm:ss} {%Type%}: {%Computer%} {%Application%} {%PID%} {%Category%} {%Thread%} {%EventId%} [[{%Message%}][{%Details%}]]";

        public const string DefaultNullString = @"null";

        #region Primary Private Methods

        /// <summary>
        /// Uses the rewritten template, not the readable one.
        /// </summary>
        public string Format(TraceMessage traceMessage)
        {
            return FormatRaw(
                                traceMessage,
                                rawFormatString,
                                nullString
                                );
        }

        private string FormatRaw(
            TraceMessage traceMessage,
            string rawFormatString,
            string nullString
            )
        {
            if (traceMessage == null)
            {
                return null;
            }
            else if (rawFormatString == null)
            {
                // No format string, uses default 
                return traceMessage.ToString();
            }
            else
            {
                // Fields 2 to 6 are replaced by nullString when null. EventId, Message and Details
                // are passed as they are, and string.Format prints a null argument as an empty
                // string.
                return string.Format(culture,
                                        rawFormatString,
                                        formatLevel[traceMessage.TraceType.ToString()],
                                        traceMessage.DateTime,  // {1}
                                        traceMessage.Computer == null ? nullString : traceMessage.Computer,     // {2}
                                        traceMessage.Application == null ? nullString : traceMessage.Application, // {3}
                                        traceMessage.PID == null ? nullString : traceMessage.PID, // {4}
                                        traceMessage.Category == null ? nullString : traceMessage.Category, // {5}
                                        traceMessage.ThreadId == null ? nullString : traceMessage.ThreadId, // {6}
                                        traceMessage.EventId, // {7}
                                        traceMessage.Message, // {8}
                                        traceMessage.Details); // {9}
            }
        }

        /// <summary>
        /// Produces, for example, null="null" FormatString="..." Type=TraceFormatter, and shows
        /// &lt;null&gt; for an unset value.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            result.Append("null=");

            if (nullString != null)
            {
                result.Append("\"").Append(nullString).Append("\"");
            }
            else
            {
                result.Append("<null>");
            }

            result.Append(" ");

            result.Append("FormatString=");

            if (formatString != null)
            {
                result.Append("\"").Append(formatString).Append("\"");
            }
            else
            {
                result.Append("<null>");
            }

            result.Append(" ");

            result.Append("Type=").Append(this.GetType().Name);

            return result.ToString();
        }
        #endregion Primary Private Methods

        #region Private Instance Fields

        
        /// <summary>
        /// formatString holds the template as given and rawFormatString its indexed form. Only the
        /// FormatString setter writes them, always together.
        /// </summary>
        private string formatString;

        private string rawFormatString;

        /// <summary>
        /// Text printed in place of null Computer, Application, PID, Category and ThreadId values.
        /// </summary>
        private string nullString;

        #endregion Private Instance Fields

        /// <summary>
        /// Governs how string.Format renders dates and numbers in every formatted line.
        /// </summary>
        private CultureInfo culture = CultureInfo.InvariantCulture;
    }
}
