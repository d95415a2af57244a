/*
 * Declares a field holding the settings for reading patch codes: orientation, search order, and
 * integer quality, width, height and spot filter size, each readable and settable.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPatchcodeOperator : IField
	{
		#region ParamCodeOrientation
		BarcodeOrientation ParamCodeOrientation {get; set;}
		#endregion
		
		#region ParamQuality
		int ParamQuality {get; set;}
		#endregion
		
		#region ParamCodeSearchOrder
		BarcodeSearchOrder ParamCodeSearchOrder {get; set;}
		#endregion
		
		#region ParamPatchCodeWidth
		int ParamPatchCodeWidth {get; set;}
		#endregion
		
		#region ParamPatchCodeHeight
		int ParamPatchCodeHeight {get; set;}
		#endregion
		
		#region ParamSpotFilterSize
		int ParamSpotFilterSize {get; set;}
		#endregion
	}
}
