namespace DalmeVia.Common
{
    /// <summary>
    /// A currency row of the currency translation dialog: a word translation that can be the
    /// default currency.
    /// </summary>
    public class ExtendedCurrency : WordTranslation
    {
        public bool Default { get; set; }
    }

    /// <summary>
    /// The currency rows of the currency translation dialog, found by ISO code or row.
    /// </summary>
    public class ExtendedCurrencies : WordTranslationCollection
    {
        public string DefaultCurrency { get; set; }

        public new ExtendedCurrency this[string iso]
        {
            get { return (ExtendedCurrency)base[iso]; }
        }

        public new ExtendedCurrency this[int i]
        {
            get { return (ExtendedCurrency)base[i]; }
        }
    }
}
