/*
 * Offers one insert method per toolkit operator kind, plus the test-document child and a
 * register-image flag. Each method calls InsertToolKitOperator with a fixed number and returns its
 * result directly. That result is returned as each method's own interface, so the helper's return
 * type must convert implicitly to all of them.
 */
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
internal partial class ToolkitSequenceOperatorImpl : OperatorImpl, IToolkitSequenceOperator
{
	#region IToolkitSequenceOperator Members
	
	public virtual IImageSelector TestDocuments
	{
		// Returned as IImageSelector at key 2160, unlike the IImageWafSelector that the other
		// TestDocuments properties return.
		get { return Children.At(2160) as IImageSelector; }
	}
	
	public virtual bool  ParamRegisterTkImage
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(7399) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(7399) as IBool).Value = value; }
	}
	
	public virtual IToolkitOperatorAutoRotate InsertToolkitOperatorAutoRotate()
	{
		// The numbers are not ordered by operator name. Four of them, 7355, 7357, 7368 and 7380,
		// are the Luid values for which ToolkitOperatorImpl.ParamSafetyClass chooses a slot.
		return InsertToolKitOperator(7394);
	}
	
	public virtual IToolkitOperatorDetectPaperArea InsertToolkitOperatorDetectPaperArea()
	{
		return InsertToolKitOperator(7355);
	}
	
	public virtual IToolkitOperatorGrowErode InsertToolkitOperatorGrowErode()
	{
		return InsertToolKitOperator(7392);
	}
	
	public virtual IToolkitOperatorIsolatedDespeckle InsertToolkitOperatorIsolatedDespeckle()
	{
		return InsertToolKitOperator(7391);
	}
	
	public virtual IToolkitOperatorRegisterImage InsertToolkitOperatorRegisterImage()
	{
		return InsertToolKitOperator(7390);
	}
	
	public virtual IToolkitOperatorRemoveBarCodes InsertToolkitOperatorRemoveBarCodes()
	{
		return InsertToolKitOperator(7368);
	}
	
	public virtual IToolkitOperatorRemoveBlackSpeckles InsertToolkitOperatorRemoveBlackSpeckles()
	{
		return InsertToolKitOperator(7351);
	}
	
	public virtual IToolkitOperatorRemoveLineSystem InsertToolkitOperatorRemoveLineSystem()
	{
		return InsertToolKitOperator(7397);
	}
	
	public virtual IToolkitOperatorRemovePunchHoles InsertToolkitOperatorRemovePunchHoles()
	{
		return InsertToolKitOperator(7357);
	}
	
	public virtual IToolkitOperatorRemoveShading InsertToolkitOperatorRemoveShading()
	{
		return InsertToolKitOperator(7350);
	}
	
	public virtual IToolkitOperatorRemoveTableStructure InsertToolkitOperatorRemoveTableStructure()
	{
		return InsertToolKitOperator(7380);
	}
	
	public virtual IToolkitOperatorRemoveWhiteSpeckles InsertToolkitOperatorRemoveWhiteSpeckles()
	{
		return InsertToolKitOperator(7352);
	}
	
	public virtual IToolkitOperatorRepairMatrixFont InsertToolkitOperatorRepairMatrixFont()
	{
		return InsertToolKitOperator(7375);
	}
	
	public virtual IToolkitOperatorSmoothContour InsertToolkitOperatorSmoothContour()
	{
		return InsertToolKitOperator(7393);
	}
	
	#endregion
}
}
