/*
 * Backs many kinds of toolkit image operator with one class. Each property reads or writes a typed
 * parameter slot at a fixed Params index, and indices 500 to 508 are reused by unrelated
 * properties with different types. Which properties work therefore depends on the node. Where a
 * slot holds another type, the as cast yields null and touching Value throws
 * NullReferenceException. ParamSafetyClass is the only property that picks its index from the
 * node's Luid, and ParamPunchingTypes converts a bool-set parameter through Module1 helpers.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
internal class ToolkitOperatorImpl : NodeImpl, IToolkitOperator
{
	#region IToolkitOperator Members

	public virtual DocumentOrientation ParamDocumentOrientation
	{
		get { return (DocumentOrientation) (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = (int)value; }
	}
	
	public virtual InputOrientation ParamInputOrientation
	{
		get { return (InputOrientation) (Params.At(501) as IInt).Value; }
		
		set { (Params.At(501) as IInt).Value = (int)value; }
	}
	
	/// <summary>
	/// Reads index 500 as IBool, the same index ParamDocumentOrientation reads as IInt, so it only
	/// works where that slot is an IBool.
	/// </summary>
	public virtual bool  ParamKeepBlackFrame
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(500) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(500) as IBool).Value = value; }
	}
	
	/// <summary>
	/// Reads slot 501 as IFloat, while ParamInputOrientation, ParamErode and ParamDespeckleHeight
	/// read the same index as IInt.
	/// </summary>
	public virtual double ParamMaxBlackFrameArea
	{
		get { return (Params.At(501) as IFloat).Value; }
		
		set { (Params.At(501) as IFloat).Value = value; }
	}
	
	public virtual bool  ParamDetectBlackFrame
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(503) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(503) as IBool).Value = value; }
	}
	
	public virtual bool  ParamDetectTextSkew
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(504) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(504) as IBool).Value = value; }
	}
	
	/// <summary>
	/// IInt slot 500 is shared with ParamDocumentOrientation, ParamDespeckleWidth, ParamSkewRange,
	/// ParamWidth, ParamSmoothLength and both speckle modes, so setting ParamGrow to 3 makes
	/// ParamSkewRange read 3 on that node.
	/// </summary>
	public virtual int ParamGrow
	{
		get { return (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = value; }
	}
	
	public virtual int ParamErode
	{
		get { return (Params.At(501) as IInt).Value; }
		
		set { (Params.At(501) as IInt).Value = value; }
	}
	
	/// <summary>
	/// The only string slot in this class, at 502, which ParamUseLinesForVertical reads as IBool
	/// and ParamDashedLineLength as IFloat.
	/// </summary>
	public virtual string ParamSpecificGrowErode
	{
		get { return (Params.At(502) as IString).Value; }
		
		set { (Params.At(502) as IString).Value = value; }
	}
	
	public virtual int ParamDespeckleWidth
	{
		get { return (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = value; }
	}
	
	public virtual int ParamDespeckleHeight
	{
		get { return (Params.At(501) as IInt).Value; }
		
		set { (Params.At(501) as IInt).Value = value; }
	}

	public virtual bool  ParamIgnoreHoles
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(500) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(500) as IBool).Value = value; }
	}
	
	public virtual bool  ParamUseLinesForHorizontal
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(501) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(501) as IBool).Value = value; }
	}
	
	public virtual bool  ParamUseLinesForVertical
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(502) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(502) as IBool).Value = value; }
	}
	
	public virtual double ParamMinLineLength
	{
		get { return (Params.At(503) as IFloat).Value; }
		
		set { (Params.At(503) as IFloat).Value = value; }
	}
	
	public virtual double ParamLeftMargin
	{
		get { return (Params.At(504) as IFloat).Value; }
		
		set { (Params.At(504) as IFloat).Value = value; }
	}
	
	public virtual double ParamTopMargin
	{
		get { return (Params.At(505) as IFloat).Value; }
		
		set { (Params.At(505) as IFloat).Value = value; }
	}
	
	/// <summary>
	/// Reads slot 506 as IInt, while ParamInvertedRegionWidth reads it as IFloat.
	/// </summary>
	public virtual RegisterImageDirection ParamDirection
	{
		get { return (RegisterImageDirection) (Params.At(506) as IInt).Value; }
		
		set { (Params.At(506) as IInt).Value = (int)value; }
	}
	
	/// <summary>
	/// Picks the slot from Luid: 7355 gives 502, 7357 gives 505, 7368 gives 500 and 7380 gives 501.
	/// ToolkitSequenceOperatorImpl passes these same numbers when inserting DetectPaperArea,
	/// RemovePunchHoles, RemoveBarCodes and RemoveTableStructure operators.
	/// </summary>
	public virtual SafetyClass ParamSafetyClass
	{
		get 
		{
			// Any other Luid leaves nInd at 0, so slot 0 is read.
			uint nInd = 0;
			switch ( Luid )
			{
				case 7355:
					nInd = 502;
					break;

				case 7357:
					nInd = 505;
					break;

				case 7368:
					nInd = 500;
					break;

				case 7380:
					nInd = 501;
					break;
			}
			// On Luid 7357 this reads slot 505 and casts its int to SafetyClass with no range
			// check.
			return (SafetyClass) (Params.At(nInd) as IInt).Value;
		}
		
		set 
		{
			// Repeats the getter's mapping so that a value written here is read back from the same
			// slot.
			uint nInd = 0;
			switch ( Luid )
			{
				case 7355:
					nInd = 502;
					break;

				case 7357:
					nInd = 505;
					break;

				case 7368:
					nInd = 500;
					break;

				case 7380:
					nInd = 501;
					break;
			}
			(Params.At(nInd) as IInt).Value = (int)value; 
		}
	}
	
	/// <summary>
	/// Slot 2020 is an IBox whose Value is already a System.Drawing.Rectangle, so nothing is
	/// converted.
	/// </summary>
	public virtual System.Drawing.Rectangle ParamSearchRegion
	{
		get { return (Params.At(2020) as IBox).Value; }
		
		set { (Params.At(2020) as IBox).Value = value; }
	}
	
	public virtual RemoveBlackSpecklesMode ParamRemoveBlackSpecklesMode
	{
		get { return (RemoveBlackSpecklesMode)(Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = (int)value; }
	}
	
	/// <summary>
	/// IFloat slots 500 to 507 and IInt slot 508 form one block. ParamMinLineLength,
	/// ParamLeftMargin and ParamTopMargin also read IFloat slots 503 to 505.
	/// </summary>
	public virtual double ParamHorizontalLineLength
	{
		get { return (Params.At(500) as IFloat).Value; }
		
		set { (Params.At(500) as IFloat).Value = value; }
	}
	
	public virtual double ParamVerticalLineLength
	{
		get { return (Params.At(501) as IFloat).Value; }
		
		set { (Params.At(501) as IFloat).Value = value; }
	}
	
	public virtual double ParamDashedLineLength
	{
		get { return (Params.At(502) as IFloat).Value; }
		
		set { (Params.At(502) as IFloat).Value = value; }
	}
	
	public virtual double ParamMaxLineWidth
	{
		get { return (Params.At(503) as IFloat).Value; }
		
		set { (Params.At(503) as IFloat).Value = value; }
	}
	
	public virtual double ParamMaxGapWidth
	{
		get { return (Params.At(504) as IFloat).Value; }
		
		set { (Params.At(504) as IFloat).Value = value; }
	}
	
	public virtual double ParamBoxSeparatorHeight
	{
		get { return (Params.At(505) as IFloat).Value; }
		
		set { (Params.At(505) as IFloat).Value = value; }
	}
	
	public virtual double ParamInvertedRegionWidth
	{
		get { return (Params.At(506) as IFloat).Value; }
		
		set { (Params.At(506) as IFloat).Value = value; }
	}
	
	public virtual double ParamInvertedRegionHeight
	{
		get { return (Params.At(507) as IFloat).Value; }
		
		set { (Params.At(507) as IFloat).Value = value; }
	}
	
	public virtual LineQuality ParamLineQuality
	{
		get { return (LineQuality)(Params.At(508) as IInt).Value; }
		
		set { (Params.At(508) as IInt).Value = (int)value; }
	}
	
	/// <summary>
	/// Converts between the IBools parameter at 7371 and PunchingTypes with Module1.MarshalBools
	/// and UnmarshalBools. GC.KeepAlive(this) then keeps this object reachable until those calls
	/// have finished.
	/// </summary>
	public virtual PunchingTypes ParamPunchingTypes
	{
		get 
		{ 
			PunchingTypes __ret = Module1.MarshalBools((Params.At(7371) as IBools).Value);
			GC.KeepAlive(this);
			
			return __ret;
		}
		
		set 
		{ 
			// Nothing is assigned to Value here; value and the parameter's current Value are both
			// handed to UnmarshalBools.
			Module1.UnmarshalBools( value, (Params.At(7371) as IBools).Value );
			GC.KeepAlive(this);
		}
	}
	
	/// <summary>
	/// IBool slots 500 to 504 overlap ParamKeepBlackFrame, ParamIgnoreHoles, both line flags,
	/// ParamDetectBlackFrame and ParamDetectTextSkew. Setting ParamMarginLeft on a node therefore
	/// also changes what ParamIgnoreHoles reads there.
	/// </summary>
	public virtual bool  ParamMarginLeft
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(500) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(500) as IBool).Value = value; }
	}
	
	public virtual bool  ParamMarginRight
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(501) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(501) as IBool).Value = value; }
	}
	
	public virtual bool  ParamMarginTop
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(502) as IBool).Value; }

		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(502) as IBool).Value = value; }
	}
	
	public virtual bool  ParamMarginBottom
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(503) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(503) as IBool).Value = value; }
	}
	
	public virtual bool  ParamMultiplePunchings
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(504) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(504) as IBool).Value = value; }
	}
	
	/// <summary>
	/// IFloat slots 500 and 501 coincide with ParamHorizontalLineLength and
	/// ParamVerticalLineLength, and 501 also with ParamMaxBlackFrameArea.
	/// </summary>
	public virtual double ParamMinRegionWidth
	{
		get { return (Params.At(500) as IFloat).Value; }
		
		set { (Params.At(500) as IFloat).Value = value; }
	}
	
	public virtual double ParamMinRegionHeight
	{
		get { return (Params.At(501) as IFloat).Value; }
		
		set { (Params.At(501) as IFloat).Value = value; }
	}
	
	/// <summary>
	/// Slots 7366 and 7371 sit outside the 500 range, and no other property in this class reuses
	/// them.
	/// </summary>
	public virtual bool  ParamRegisterImage
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(7366) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(7366) as IBool).Value = value; }
	}

	public virtual int ParamSkewRange
	{
		get { return (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = value; }
	}

	public virtual RemoveWhiteSpecklesMode ParamRemoveWhiteSpecklesMode
	{
		get { return (RemoveWhiteSpecklesMode)(Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = (int)value; }
	}

	/// <summary>
	/// ParamWidth and ParamHeight share IInt slots 500 and 501 with ParamGrow and ParamErode.
	/// ParamThreshold is the only IInt use of 502.
	/// </summary>
	public virtual int ParamWidth
	{
		get { return (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = value; }
	}

	public virtual int ParamHeight
	{
		get { return (Params.At(501) as IInt).Value; }
		
		set { (Params.At(501) as IInt).Value = value; }
	}

	public virtual int ParamThreshold
	{
		get { return (Params.At(502) as IInt).Value; }
		
		set { (Params.At(502) as IInt).Value = value; }
	}

	public virtual int ParamSmoothLength
	{
		get { return (Params.At(500) as IInt).Value; }
		
		set { (Params.At(500) as IInt).Value = value; }
	}
	
	#endregion
}
}
