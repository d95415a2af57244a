using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Profile node interface to the OCR details settings<br/>
	/// Methods for managing subnodes of a profile
	/// </summary>
	public interface IOcrDetailsSetting : INode
	{
		/// <summary>
		/// true - store char level results for Values in a profile column<br/>
		/// false - don't store char level results for Values
		/// </summary>
		#region ParamSaveCharacterDetails
		bool ParamSaveCharacterDetails {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// true - store Value-level results in a profile column<br/>
		/// false - don't store Value-level results
		/// </summary>
		#region ParamSaveValueDetails
		bool ParamSaveValueDetails {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
