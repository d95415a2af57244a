using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// MouseGestures description
	/// </summary>
	[ComVisible(true), Guid("4CCE7661-AAA5-4b8b-9541-FFF8EB1B8A5E")]
	public enum MouseGestures
	{
		/// <summary>
		/// None
		/// </summary>
		None,
		/// <summary>
		/// Standard
		/// </summary>
		Standard
	}
}
