/*
 * Holds the date culture configuration by giving the base class the date culture path and
 * supported cultures, then calling Init.
 */
using DrabeTix.Data.Xml;
using System.Collections.Specialized;

namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Summary description for IcDatePar.
	/// </summary>
	public class IcDatePar : IcFldPar
	{
    private string DateCultPath = "//CultureLists/CultureList[@type='Date']/text()";
    private string[] DateAllCultures = new string[] {"de-DE", "de-CH", "en-GB", "en-US", "fr-FR", "it-IT"};

    /// <summary>
    /// Leaves the culture fields unset and does not call Init.
    /// </summary>
    public IcDatePar() {}

    public IcDatePar(ListDictionary ConfigurationData)
		{
			this.ConfigurationData = ConfigurationData;
			selectedCultPath = DateCultPath;
			allCultures = DateAllCultures;		
			Init();
		}
	}
}
