using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Settings for finding the paper area, black frame and skew.
	/// </summary>
	public interface IToolkitOperatorDetectPaperArea : INode
	{
		/// <summary>
		/// true: if a black image frame was recognized by the operator so use this frame as the limit for the page<br/>
		/// false: if a black image frame was recognized by the operator so remove this frame (discard those<br/>
		///      Parts of the original image corresponding to the frame; the remaining part of the Original image is the sheet.)
		/// </summary>
		#region ParamKeepBlackFrame
		bool ParamKeepBlackFrame {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// determines the maximum size of a black area
		/// </summary>
		#region ParamMaxBlackFrameArea
		double ParamMaxBlackFrameArea {get; set;}
		#endregion
		
		#region ParamSafetyClass
		/// <summary>
		/// Safety class for the paper area detection.
		/// </summary>
		SafetyClass ParamSafetyClass {get; set;}
		#endregion
		
		/// <summary>
		/// determines if the black image frame should be recognized or not.
		/// </summary>
		#region ParamDetectBlackFrame
		bool ParamDetectBlackFrame {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// defines whether paper deviation is compensated or not.
		/// </summary>
		#region ParamDetectTextSkew
		bool ParamDetectTextSkew {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
