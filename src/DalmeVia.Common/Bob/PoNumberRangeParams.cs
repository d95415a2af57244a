/*
 * Plain list parameters whose Id names PoNumberRangeFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class PoNumberRangeParams : UserPlainListParams
	{
		public PoNumberRangeParams()
		{
			Id = typeof(PoNumberRangeFunction).FullName;
		}
	}
}
