using System.ComponentModel;

using DalmeVia.Common;


namespace DalmeVia.Common
{
    /// <summary>
    /// To prevent exception while trying to display Null value in Combobx 
    /// We have to use this proxy
    /// </summary>
    public class CountryProxy
    {
        public Country Country { get; set; }

        public CountryProxy(Country country)
        { this.Country = country; }

        /// <summary>
        /// Falls back to "Unknown" for a missing country or culture name, so the combo box always
        /// has text to show.
        /// </summary>
        public override string ToString()
        {
            if (this.Country == null)
                return "Unknown";

            if (this.Country.Windows == null)
                return "Unknown";

            // GetCultureInfo throws on an unknown culture name rather than returning null, so the
            // exception is caught and the raw name is returned instead.
            try
            {
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo(this.Country.Windows);
                if (culture != null)
                    return culture.DisplayName;
            }
            catch (System.ArgumentException)
            {
            }

            return (this.Country.Windows);
        }
    }
}
