/*
 * Plain list parameters whose Id names IbanNumberFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class IbanNumberParams : UserPlainListParams
	{
		public IbanNumberParams()
		{
			Id = typeof (IbanNumberFunction).FullName;
		}
	}
}
