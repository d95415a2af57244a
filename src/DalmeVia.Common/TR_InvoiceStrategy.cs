/*
 * Defines the Turkish invoice output: it sets the tr-TR country and three cultures, and adds no
 * country specifics.
 */
using System;

namespace DalmeVia.Common
{
	[Serializable]

	public class TR_InvoiceStrategy : InvoiceDocumentTypeStrategy
	{
		public TR_InvoiceStrategy()
		{
			Country = Country.GetCountry("tr-TR");
			Cultures = "tr-TR en-GB de-DE";
		}

		public override void setCountrySpecifics(OutputChannel channel)
		{
			
		}
	}
}
