namespace DalmeVia.Common
{
    /// <summary>
    /// Simple class holding minimum and maximum decimal values.
    /// </summary>
    public class NumberRange
    {
        #region Public Methods
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NumberRange()
        {

        }

        /// <summary>
        /// Constructor.
        /// Initializes class with specified values.
        /// </summary>
        public NumberRange(decimal fromValue, decimal toValue)
        {
            // No check is made that From is not above To; an inverted range is stored as given.
            this.From = fromValue;
            this.To = toValue;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Numbers greater or equal this value are accepted for this range.
        /// </summary>
        public decimal From
        {
            // Defaults to 0 when the parameterless constructor is used.
            get;
            set;
        }

        /// <summary>
        /// Numbers lower or equal this value are accepted for this range.
        /// </summary>
        public decimal To
        {
            // Defaults to 0 as well, so a default range is 0 - 0.
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Override to return informative text of this object.
        /// Used by user interaction dialogs, for example for selection in lists and dropdowns.
        /// </summary>
        public override string ToString()
        {
            // Uses the current culture for the decimal format, for example 1.5 and 10 give "1.5 -
            // 10" under en-US.
            return string.Format("{0} - {1}", this.From, this.To);
        }
    }
}
