/*
 * Holds the fixed set of invoice application strategies that callers can enumerate. Each read of
 * the static property builds a new list with 28 new strategy instances in the order written.
 * Callers therefore never share a list or a strategy object between reads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
	public class BaseStrategyManager
	{
		public static List<BaseApplicationStrategy> BaseApplicationTypeStrategies
		{
			get
			{
				// The order is neither alphabetical nor grouped (TH comes before KR, and SK before
				// PT). Anything that picks the first matching strategy sees them in exactly this
				// sequence.
				return new List<BaseApplicationStrategy>
				{
					new AU_InvoiceApplicationStrategy(),
					new AT_InvoiceApplicationStrategy(),
					new BE_InvoiceApplicationStrategy(),
					new BR_InvoiceApplicationStrategy(),
					new CA_InvoiceApplicationStrategy(),
					new CH_InvoiceApplicationStrategy(),
					new CN_InvoiceApplicationStrategy(),
					new CZ_InvoiceApplicationStrategy(),
					new DE_InvoiceApplicationStrategy(),
					new DK_InvoiceApplicationStrategy(),
					new FI_InvoiceApplicationStrategy(),
					new FR_InvoiceApplicationStrategy(),
					new IN_InvoiceApplicationStrategy(),
					new IT_InvoiceApplicationStrategy(),
					new JP_InvoiceApplicationStrategy(),
					new TH_InvoiceApplicationStrategy(),
					new KR_InvoiceApplicationStrategy(),
					new CHT_InvoiceApplicationStrategy(),
					new NL_InvoiceApplicationStrategy(),
					new NO_InvoiceApplicationStrategy(),
					new PL_InvoiceApplicationStrategy(),
					new SK_InvoiceApplicationStrategy(),
					new PT_InvoiceApplicationStrategy(),
					new SG_InvoiceApplicationStrategy(),
					new SE_InvoiceApplicationStrategy(),
					new ES_InvoiceApplicationStrategy(),
					new GB_InvoiceApplicationStrategy(),
					new US_InvoiceApplicationStrategy()
				};
			}
		}
	}
}
