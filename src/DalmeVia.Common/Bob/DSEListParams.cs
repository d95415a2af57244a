/*
 * Plain list parameters whose Id names DSEListFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class DSEListParams : UserPlainListParams
	{
		public DSEListParams()
		{
			Id = typeof (DSEListFunction).FullName;
		}
	}
}
