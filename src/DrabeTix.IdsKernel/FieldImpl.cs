/*
 * Maps a field operator's settings onto typed parameter slots, which each accessor fetches by
 * index from Params. Enum-valued settings are converted to and from the stored int. Nothing is
 * cached, so every read and write goes to the slot. If the slot at an index is not of the cast
 * type, as gives null and touching Value throws NullReferenceException. MarshalAs U1 makes each
 * bool cross into unmanaged code as a single byte.
 */
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
internal partial class FieldImpl : OperatorImpl, IField
{
	
	/// <summary>
	/// Read-only here: the stored int is cast straight to BoxRefPoint, so an int with no named
	/// member comes back unchecked.
	/// </summary>
	public virtual BoxRefPoint ParamReferenceCorner
	{
		get { return (BoxRefPoint) (Params.At(2037) as IInt).Value; }
	}
	
	public virtual FieldRelevance ParamRelevance
	{
		get { return (FieldRelevance) (Params.At(2022) as IInt).Value; }
		
		set { (Params.At(2022) as IInt).Value = (int)value; }
	}
	
	public virtual string ParamSource
	{
		get { return (Params.At(2023) as IString).Value; }
		
		set { (Params.At(2023) as IString).Value = value; }
	}
	
	public virtual double ParamConfidenceMultiplier
	{
		get { return (Params.At(2024) as IFloat).Value; }
		
		set { (Params.At(2024) as IFloat).Value = value; }
	}
	
	public virtual int ParamConfidenceAdditive
	{
		get { return (Params.At(2025) as IInt).Value; }
		
		set { (Params.At(2025) as IInt).Value = value; }
	}

	public virtual bool  ParamShareZone
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(2026) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(2026) as IBool).Value = value; }
	}
	
	public virtual string ParamPageFilter
	{
		get { return (Params.At(2027) as IString).Value; }
		
		set { (Params.At(2027) as IString).Value = value; }
	}
	public virtual bool  ParamSaveCharacterDetails
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(2028) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(2028) as IBool).Value = value; }
	}
	
	public virtual bool  ParamSaveValueDetails
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(2040) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(2040) as IBool).Value = value; }
	}
	
	public virtual string ParamImageProcessing
	{
		get { return (Params.At(2041) as IString).Value; }
		
		// Unlike the other setters, this one calls setValue with a second argument of true instead
		// of assigning Value.
		set { (Params.At(2041) as IString).setValue(value, true); }
	}
	
	public virtual bool  ParamUseCurrentImage
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(2044) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(2044) as IBool).Value = value; }
	}
	
	#region IField Members
	
	/// <summary>
	/// Forwards the rectangle's X, Y, Width and Height to the coordinate-based SetZone overload,
	/// passing refpoint and bVerifyAndNotify unchanged.
	/// </summary>
	public virtual void SetZone(System.Drawing.Rectangle zone, BoxRefPoint refpoint, [MarshalAs(UnmanagedType.U1)] bool bVerifyAndNotify)
	{
		SetZone(zone.X, zone.Y, zone.Width, zone.Height, refpoint, bVerifyAndNotify);
	}
	
	public virtual IImageWafSelector TestDocuments
	{
		get { return Children.At(2171) as IImageWafSelector; }
	}

	#endregion
}
}
