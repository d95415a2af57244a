/*
 * Defines the Slovak invoice output: it sets the sk-SK country and its cultures, and as its only
 * country-specific step it enables the delivery date practice and shows the delivery date field.
 */
using System;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
	[Serializable]

	public class SK_InvoiceStrategy : InvoiceDocumentTypeStrategy
	{
		public SK_InvoiceStrategy()
		{
			Country = Country.GetCountry("sk-SK");
			Cultures = "sk-SK de-DE pl-PL fr-BE de-CH de-AT da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO pt-PT sv-SE en-US ja-JP";
		}
		
		public override void setCountrySpecifics(OutputChannel channel){
			InstallDeliveryDatePractice(channel, false);
			channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);

		}
	}
}
