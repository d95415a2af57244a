/*
 * Exception whose localised message is formatted with the id of the object that navigation failed
 * to reach; logging follows the global CafeLog setting.
 */
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Exceptions {
	/// <summary>
	/// Summary description for NavigationException.
	/// </summary>
	public class NavigationException : CafeException {
		public NavigationException(string objectId)
			:
			base(IXCafe.FormatString("NavigationException.Message",
				new object[] { objectId })) {
		}
	}
}
