/*
 * Plain list parameters whose Id names UrlFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class UrlParams : UserPlainListParams
	{
		public UrlParams()
		{
			Id = typeof (UrlFunction).FullName;
		}
	}
}
