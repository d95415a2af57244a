/*
 * Holds format settings as text so they can be stored and compared. AbstractFormatter keeps a
 * format string, and equality and hashing use that text. Date, date-time and time formatters add
 * only cloning. Number formatters keep two flags and encode them as "flag;flag" text. Their Format
 * property rebuilds that text from the flags on read and parses it back into the flags on write.
 */
using System;

using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib.Constants.Profile;

namespace AlraVia.Customization.Model.Project.Xml
{
    /// <summary>
    /// Abstract formatter type
    /// </summary>
    /// <version>$Id$</version>
    public abstract class AbstractFormatter
    {

        private string format;

        /// <summary>
        /// Format
        /// </summary>
        /// <returns>string - the format</returns>
        public virtual string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="format">string</param>
        public AbstractFormatter(string format)
        {
            this.format = format;
        }

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>string - value</returns>
        public override string ToString()
        {
            return this.Format;
        }

        /// <summary>
        /// Equals object
        /// </summary>
        /// <param name="obj">object - to compare with</param>
        /// <returns>bool</returns>
        public override bool Equals(object obj)
        {
            // Only the format text is compared, so a DateFormatter and a TimeFormatter with the
            // same text are equal.
            return obj is AbstractFormatter && string.Equals(this.Format, ((AbstractFormatter)obj).Format);
        }

        /// <summary>
        /// Get hash code
        /// </summary>
        /// <returns>int - value</returns>
        public override int GetHashCode()
        {
            // The hash comes from ToString, which returns Format, so equal formatters hash alike.
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Converts a stored value to model text: the UNDEFINED marker gives null, null gives the
        /// empty string, and a formatter gives its format text.
        /// </summary>
        public static string ToModelValue(object xmlValue)
        {
            if (xmlValue == Value.UNDEFINED)
            {
                return null; // any not found disk value should result in null
            }
            if (xmlValue == null)
            {
                return string.Empty;
            }
            // A value that is neither null, UNDEFINED nor an AbstractFormatter makes the cast
            // yield null, so reading Format throws NullReferenceException.
            return (xmlValue as AbstractFormatter).Format;
        }
    }


    public class DateFormatter : AbstractFormatter, ICloneable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="format">string</param>
        public DateFormatter(string format)
            : base(format)
        {
        }

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            // The clone shares only the format text, so changing one formatter later does not
            // affect the other.
            return new DateFormatter(this.Format);
        }
    }

    public class DateTimeFormatter : AbstractFormatter, ICloneable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="format">string</param>
        public DateTimeFormatter(string format) : base(format)
        {
        }

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new DateTimeFormatter(this.Format);
        }
    }

    public class TimeFormatter : AbstractFormatter, ICloneable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="format">string</param>
        public TimeFormatter(string format)
            : base(format)
        {
        }

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new TimeFormatter(this.Format);
        }
    }

    public abstract class NumberFormatter : AbstractFormatter
    {
        /// <summary>
        /// Encoded as the first part of the format text.
        /// </summary>
        public bool ShowGroupingSeperator;
        public bool FillToPrecision;

        public NumberFormatter(string format) : base(format)
        {
            // Assigning through the overridden setter parses the text into the two flags, e.g.
            // "True;False" sets ShowGroupingSeperator true and FillToPrecision false. A null
            // format throws here.
            this.Format = format;
        }

        /// <summary>
        /// The base constructor only stores the text in the unused field, so the flags are
        /// set here.
        /// </summary>
        public NumberFormatter(bool showGroupingSeperator, bool fillToPrecision)
            : base(ToString(showGroupingSeperator, fillToPrecision))
        {
            ShowGroupingSeperator = showGroupingSeperator;
            FillToPrecision = fillToPrecision;
        }

        private static string ToString(bool showGroupingSeperator, bool fillToPrecision)
        {
            // Produces text such as "True;False" for (true, false), which the Format setter can
            // parse back.
            return showGroupingSeperator.ToString() + ";" + fillToPrecision.ToString();
        }

        public override string Format
        {
            get
            {
                // The text is rebuilt from the flags on every read, so the two always agree.
                return ToString(ShowGroupingSeperator, FillToPrecision);
            }
            set
            {
                // Text without exactly one ';' throws FormatException, e.g. "True" or
                // "True;False;True".
                string[] parts = value.Split(';');
                if (parts.Length != 2)
                {
                    throw new FormatException(string.Format("cannot interprete {0} as number formatter", value));
                }
                // bool.Parse ignores case, so "true;FALSE" is accepted, while text such as "yes"
                // throws FormatException.
                ShowGroupingSeperator = bool.Parse(parts[0]);
                FillToPrecision = bool.Parse(parts[1]);
            }
        }
    }

    public class IntegerFormatter : NumberFormatter, ICloneable
    {
        public IntegerFormatter(string format) : base(format)
        {
        }

        public IntegerFormatter(bool showGroupingSeperator, bool fillToPrecision) : base(showGroupingSeperator, fillToPrecision)
        {
        }

        public object Clone()
        {
            // Cloning goes through the text round trip, so the copy gets the same two flags.
            return new IntegerFormatter(this.Format);
        }
    }

    public class DecimalFormatter : NumberFormatter, ICloneable
    {
        public DecimalFormatter(string format) : base(format)
        {
        }

        public DecimalFormatter(bool showGroupingSeperator, bool fillToPrecision) : base(showGroupingSeperator, fillToPrecision)
        {
        }

        public object Clone()
        {
            // As with IntegerFormatter, the copy is built from the encoded text and so gets the
            // same flags.
            return new DecimalFormatter(this.Format);
        }
    }
}
