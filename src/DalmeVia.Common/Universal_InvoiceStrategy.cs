/*
 * Wraps a country-specific invoice strategy chosen at run time from a Country object. The
 * constructor picks the inner strategy by base culture, or GR_InvoiceStrategy for "GR-" cultures.
 * It then sets its own Country and Cultures from the given country. Both overrides copy this
 * wrapper's display culture, table names, phrase and exclusion lists and expense settings onto the
 * inner strategy before they delegate. setCountrySpecifics also applies display names that the
 * country's field settings define.
 */
using System;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
	[Serializable]
	public class Universal_InvoiceStrategy : InvoiceDocumentTypeStrategy
	{
		/// <summary>
		/// Leaves Country and Cultures unset and gives InvAppStrat no inner strategy.
		/// </summary>
		public Universal_InvoiceStrategy()
        {

		}

		/// <summary>
		/// Field initializers run before this body, so InvAppStrat already exists when the switch
		/// assigns its inner strategy.
		/// </summary>
		public Universal_InvoiceStrategy(Country country)
		{
			string bucket = country.Windows;
			string taxinlines = country.MultiCountryParseCultures;
			string alias = country.CountryCulture;
			// The test is case-sensitive. Any CountryCulture that starts with "GR-" goes to
			// GR_InvoiceStrategy, which is passed the whole country, and BaseCulture is then not
			// checked.
			if(!alias.StartsWith("GR-"))
			{
				// BaseCulture must match a case label exactly; for example, "zh-CHT" selects
				// CHT_InvoiceStrategy.
				switch(country.BaseCulture)
				{
				case "de-AT":
					InvAppStrat.InvoiceDocumentTypeStrategy = new AT_InvoiceStrategy();
					break;
				case "en-AU":
					InvAppStrat.InvoiceDocumentTypeStrategy = new AU_InvoiceStrategy();
					break;
				case "nl-BE":
					InvAppStrat.InvoiceDocumentTypeStrategy = new BE_InvoiceStrategy();
					break;
				case "pt-BR":
					InvAppStrat.InvoiceDocumentTypeStrategy = new BR_InvoiceStrategy();
					break;
				case "en-CA":
					InvAppStrat.InvoiceDocumentTypeStrategy = new CA_InvoiceStrategy();
					break;
				case "de-CH":
					InvAppStrat.InvoiceDocumentTypeStrategy = new CH_InvoiceStrategy();
					break;
				case "zh-CN":
					InvAppStrat.InvoiceDocumentTypeStrategy = new CN_InvoiceStrategy();
					break;
				case "cs-CZ":
					InvAppStrat.InvoiceDocumentTypeStrategy = new CZ_InvoiceStrategy();
					break;
				case "de-DE":
					InvAppStrat.InvoiceDocumentTypeStrategy = new DE_InvoiceStrategy();
					break;
				case "da-DK":
					InvAppStrat.InvoiceDocumentTypeStrategy = new DK_InvoiceStrategy();
					break;
				case "es-ES":
					InvAppStrat.InvoiceDocumentTypeStrategy = new ES_InvoiceStrategy();
					break;
				case "fi-FI":
					InvAppStrat.InvoiceDocumentTypeStrategy = new FI_InvoiceStrategy();
					break;
				case "fr-FR":
					InvAppStrat.InvoiceDocumentTypeStrategy = new FR_InvoiceStrategy();
					break;
				case "en-GB":
					InvAppStrat.InvoiceDocumentTypeStrategy = new GB_InvoiceStrategy();
					break;
				case "en-IN":
					InvAppStrat.InvoiceDocumentTypeStrategy = new IN_InvoiceStrategy();
					break;
				case "it-IT":
					InvAppStrat.InvoiceDocumentTypeStrategy = new IT_InvoiceStrategy();
					break;
				case "ja-JP":
					InvAppStrat.InvoiceDocumentTypeStrategy = new JP_InvoiceStrategy();
					break;
				case "th-TH":
					InvAppStrat.InvoiceDocumentTypeStrategy = new TH_InvoiceStrategy();
					break;
				case "ko-KR":
					InvAppStrat.InvoiceDocumentTypeStrategy = new KR_InvoiceStrategy();
					break;
				case "vi-VN":
					InvAppStrat.InvoiceDocumentTypeStrategy = new VN_InvoiceStrategy();
					break;
				case "zh-CHT":
					InvAppStrat.InvoiceDocumentTypeStrategy = new CHT_InvoiceStrategy();
					break;
				case "nl-NL":
					InvAppStrat.InvoiceDocumentTypeStrategy = new NL_InvoiceStrategy();
					break;
				case "nb-NO":
					InvAppStrat.InvoiceDocumentTypeStrategy = new NO_InvoiceStrategy();
					break;
				case "pl-PL":
					InvAppStrat.InvoiceDocumentTypeStrategy = new PL_InvoiceStrategy();
					break;
				case "pt-PT":
					InvAppStrat.InvoiceDocumentTypeStrategy = new PT_InvoiceStrategy();
					break;
				case "sv-SE":
					InvAppStrat.InvoiceDocumentTypeStrategy = new SE_InvoiceStrategy();
					break;
				case "en-SG":
					InvAppStrat.InvoiceDocumentTypeStrategy = new SG_InvoiceStrategy();
					break;
				case "en-US":
					InvAppStrat.InvoiceDocumentTypeStrategy = new US_InvoiceStrategy();
					break;
				case "hu-HU":
					InvAppStrat.InvoiceDocumentTypeStrategy = new HU_InvoiceStrategy();
					break;
				case "ru-RU":
					InvAppStrat.InvoiceDocumentTypeStrategy = new RU_InvoiceStrategy();
					break;
				case "tr-TR":
					InvAppStrat.InvoiceDocumentTypeStrategy = new TR_InvoiceStrategy();
					break;
				case "sk-SK":
					InvAppStrat.InvoiceDocumentTypeStrategy = new SK_InvoiceStrategy();
					break;
				// For an unlisted base culture such as "fr-CA", the British strategy is used and
				// the warning "BaseCulture fr-CA not found. Using en-GB." is logged.
				default:
					InvAppStrat.InvoiceDocumentTypeStrategy = new GB_InvoiceStrategy();
					trace.WriteWarning("BaseCulture " + country.BaseCulture + " not found. Using en-GB.");
					break;
				}
			}
			else
			{
				InvAppStrat.InvoiceDocumentTypeStrategy = new GR_InvoiceStrategy(country);
			}

			// Set the correct CountrySpecifics
			Country = Country.GetCountry(alias);
			// MultiCountryParseCultures is comma-separated. Replacing commas with spaces turns
			// "de-DE,en-GB" into "de-DE en-GB", which is the space-separated form of Cultures.
			taxinlines = taxinlines.Replace(",", " ");
			Cultures = taxinlines;
		}

		private DrabeTix.Diagnostics.Tracing.ITrace trace = TraceManager.GetTracer(typeof(Universal_InvoiceStrategy));
		/// <summary>
		/// This holds the inner strategy that both overrides delegate to. Only the country
		/// constructor assigns its InvoiceDocumentTypeStrategy.
		/// </summary>
		private InvoiceApplicationStrategy InvAppStrat = new InvoiceApplicationStrategy();

		/// <summary>
		/// The inner strategy was built without this wrapper's settings, so these are copied onto
		/// it first.
		/// </summary>
		public override void setCountrySpecifics(OutputChannel channel)
		{
			if (this.InvAppStrat != null)
			{
				InvAppStrat.InvoiceDocumentTypeStrategy.DisplayCulture = DisplayCulture;
				InvAppStrat.InvoiceDocumentTypeStrategy.VendorsTableName = VendorsTableName;
				InvAppStrat.InvoiceDocumentTypeStrategy.RecipientsTableName = RecipientsTableName;
				InvAppStrat.InvoiceDocumentTypeStrategy.PhraseList = this.PhraseList;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExclusionList = this.ExclusionList;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExpenseFilter = this.ExpenseFilter;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExpensePhrases = this.ExpensePhrases;
				// Delegation happens before the overrides below, so the country's field-setting
				// names are applied after any display names the inner strategy sets.
				InvAppStrat.InvoiceDocumentTypeStrategy.setCountrySpecifics(channel);
				// This uses the wrapper's Country, which the constructor loaded from
				// CountryCulture, not from BaseCulture.
				setNonBaselineCountryDisplayName(channel, this.Country.CountryCulture);
            }
        }

		/// <summary>
		/// This copies the same settings as setCountrySpecifics, but it applies no display name
		/// overrides afterward.
		/// </summary>
		public override void createInvoiceFields(OutputChannel channel)
		{
			if (this.InvAppStrat != null)
			{
				InvAppStrat.InvoiceDocumentTypeStrategy.DisplayCulture = DisplayCulture;
				InvAppStrat.InvoiceDocumentTypeStrategy.VendorsTableName = VendorsTableName;
				InvAppStrat.InvoiceDocumentTypeStrategy.RecipientsTableName = RecipientsTableName;
				InvAppStrat.InvoiceDocumentTypeStrategy.PhraseList = this.PhraseList;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExclusionList = this.ExclusionList;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExpenseFilter = this.ExpenseFilter;
				InvAppStrat.InvoiceDocumentTypeStrategy.ExpensePhrases = this.ExpensePhrases;
				InvAppStrat.InvoiceDocumentTypeStrategy.createInvoiceFields(channel);
			}
		}

        /// <summary>
        /// Reads the field settings for the given culture and applies only the entries whose type
        /// is "set". fs.Sub is passed as the sub-field name, in the same way that an empty or named
        /// second argument is used in RU_InvoiceStrategy.
        /// </summary>
        private void setNonBaselineCountryDisplayName(OutputChannel channel, string countryCulture)
        {
            var list = Country.GetFieldSettings(countryCulture);
            foreach (Country.FieldSettings fs in list)
            {
                if(fs.type == "set") setDisplayName(channel, fs.Name, fs.Sub, fs.Display);
            }
        }
    }
}
