/*
 * Declares a field that carries a mark type, a rectangle size, a double tolerance and a reference
 * point, all readable and settable.
 */
using System.Drawing;

namespace DrabeTix.IdsKernel
{
	public interface IMeasurementMark : IField
	{
		#region ParamMarkType
		MeasurementMarkType ParamMarkType {get; set;}
		#endregion
		
		#region ParamMarkSize
		Rectangle ParamMarkSize {get; set;}
		#endregion
		
		#region ParamMarkTolerance
		double ParamMarkTolerance {get; set;}
		#endregion
		
		#region ParamReferenceMarkPosition
		Point ParamReferenceMarkPosition {get; set;}
		#endregion
	}
}
