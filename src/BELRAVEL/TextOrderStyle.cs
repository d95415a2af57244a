using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// TextOrderStyle.
	/// </summary>
	[ComVisible(true), Guid("DE8D9319-E2B2-4d48-A4AD-968F02FF5532")]
	public enum TextOrderStyle
	{
		/// <summary>
		/// Writingorder.
		/// </summary>
		WritingOrder = 1,

		/// <summary>
		/// Clicked order.
		/// </summary>
		ClickOrder
	}
}
