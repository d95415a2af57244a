/*
 * An item with a double height, position and distance, plus a filled flag marshalled as a one-byte
 * bool.
 */
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public interface IRaster : IItem
	{
		#region ParamHeight
		double ParamHeight {get; set;}
		#endregion
		
		#region ParamPos
		double ParamPos {get; set;}
		#endregion
		
		#region ParamDistance
		double ParamDistance {get; set;}
		#endregion
		
		#region ParamFilled
		bool ParamFilled {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
