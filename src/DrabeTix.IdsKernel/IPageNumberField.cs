using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Invoice field that reads the page number of a document.
	/// </summary>
	public interface IPageNumberField : IBasicInvoiceField
	{
		/// <summary>
		/// true: The field uses the value for the zone provided in ParamInvoiceZone (user prefs/tally for BIF fields).<br/>
		/// false: The field uses a default value for the zone.
		/// </summary>
		#region ParamCustomZone
		bool ParamCustomZone {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamOccurrences
		/// <summary>
		/// Which occurrence of the page number is taken as the result.
		/// </summary>
		PageNumberFieldOccurrences ParamOccurrences {get; set;}
		#endregion
		
		#region ParamOutputFormat
		PageNumberFieldOutputFormat ParamOutputFormat {get; set;}
		#endregion
	}
}
