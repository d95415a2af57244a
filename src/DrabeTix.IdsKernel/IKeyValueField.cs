using System.Drawing;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Parameter interface for key value fields.
	/// </summary>
	public interface IKeyValueField : IField
	{
		/// <summary>
		/// Determines the point at which the field should be read.
		/// </summary>
		#region ParamOccurrences
		KeyValueFieldOccurrences ParamOccurrences {get; set;}
		#endregion
		
		/// <summary>
		/// Determines the point of reference for the zone to be read.
		/// </summary>
		#region ParamReferencePoint
		KeyValueReferencePoint ParamReferencePoint {get; set;}
		#endregion
		
		/// <summary>
		/// If true, addKeyOnly value as a result.<br/>
		/// If false, keep old value(maybe from saved before).
		/// </summary>
		#region ParamAddKeyOnlyResults
		bool ParamAddKeyOnlyResults {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// flag indicating whether the key height should be used (not used).
		/// </summary>
		#region ParamUseKeyHeight
		bool ParamUseKeyHeight {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// Vertical distance to refenrece point(
		///     posotive: on direction of ReadDirection form the left boundary of Key,
		///     negative: on opposite direction of ReadDirection from the left boundary of Key
		/// ).
		/// </summary>
		#region ParamValueHeightOffset
		int ParamValueHeightOffset {get; set;}
		#endregion
		
		#region ParamPoint
		/// <summary>
		/// Fixed point used with ParamReferencePoint to place the value zone relative to the key;
		/// the shown code does not give its unit or origin.
		/// </summary>
		Point ParamPoint {get; set;}
		#endregion
		
		/// <summary>
		/// Returns the key operator control.
		/// </summary>
		#region Key
		IKeyOperatorSelector Key {get;}
		#endregion

		/// <summary>
		/// Returns the value operator control.
		/// </summary>
		#region Value
		IValueOperatorSelector Value {get;}
		#endregion
	}
}
