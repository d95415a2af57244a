/*
 * Holds the decimal culture configuration by giving the base class the decimal culture path and
 * supported cultures, then calling Init.
 */
using System;
using DrabeTix.Data.Xml;
using System.Collections.Specialized;

namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Summary description for IcDecPar.
	/// </summary>
	public class IcDecPar : IcFldPar
	{
    private string DecCultPath = "//CultureLists/CultureList[@type='Decimal']/text()";
    private string[] DecAllCultures = new string[] {"de-DE", "de-CH", "en-GB", "en-US", "fr-FR", "it-IT"};

    /// <summary>
    /// Leaves the culture fields unset and does not call Init.
    /// </summary>
    public IcDecPar() {}

    public IcDecPar(ListDictionary ConfigurationData)
		{
			this.ConfigurationData = ConfigurationData;
			selectedCultPath = DecCultPath;
			allCultures = DecAllCultures;
			Init();
		}
	}
}
