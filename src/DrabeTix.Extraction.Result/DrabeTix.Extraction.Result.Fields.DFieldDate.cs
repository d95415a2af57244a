/*
 * Exposes the day, month and year subnodes of a date field as strings, without parsing or checking
 * them; DFieldDateRange uses this class for its two ends.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldDate : DField
    {
        public string Day
        {
            get
            {
                return GetSubnode("day");
            }

            set
            {
                SetSubnode("day", value);
            }
        }

        public string Month
        {
            get
            {
                return GetSubnode("month");
            }

            set
            {
                SetSubnode("month", value);
            }
        }

        public string Year
        {
            get
            {
                return GetSubnode("year");
            }

            set
            {
                SetSubnode("year", value);
            }
        }
    }
}
