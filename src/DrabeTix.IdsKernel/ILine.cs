using System;
using System.Drawing;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Parameter interface for Line
	/// </summary>
	public interface ILine : IParam
	{
		#region Value
		/// <summary>
		/// Start and end points as one pair; Item1 is the start point that X1 and Y1 also describe.
		/// </summary>
		Tuple<Point, Point> Value {get; set;}
		#endregion
		
		/// <summary>
		/// a coordinate of start point of this line
		/// </summary>
		#region X1
		double X1 {get; set;}
		#endregion
		
		/// <summary>
		/// a coordinate of start point of this line
		/// </summary>
		#region Y1
		double Y1 {get; set;}
		#endregion
	}
}
