/*
 * Plain list parameters whose Id names EMailAddressFunction by its full type name.
 */
using DalmeVia.Common;

namespace Bob
{
	public class EMailAddressParams: UserPlainListParams
	{
		public EMailAddressParams()
		{
			Id = typeof (EMailAddressFunction).FullName;
		}
	}
}
