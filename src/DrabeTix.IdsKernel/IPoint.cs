using System.Drawing;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The Interface for parameter items of type Point.
	/// </summary>
	public interface IPoint : IParam
	{
		///Returns and sets an unformatted value (XY) class-sensitive of the item.
		#region Value
		Point Value {get; set;}
		#endregion

		///The x coordinate of the point.
		#region X
		double X {get; set;}
		#endregion

		///The y coordinate of the point.
		#region Y
		double Y {get; set;}
		#endregion

		///Sets an unformatted string (X&amp;Y) class-sensitive of the item.
		#region setValue
		void setValue(double X, double Y, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify);
		#endregion
	}
}
