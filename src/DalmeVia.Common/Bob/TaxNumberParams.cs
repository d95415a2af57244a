/*
 * Plain list parameters whose Id names TaxNumberFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class TaxNumberParams : UserPlainListParams
	{
		public TaxNumberParams()
		{
			Id = typeof (TaxNumberFunction).FullName;
		}
	}
}
