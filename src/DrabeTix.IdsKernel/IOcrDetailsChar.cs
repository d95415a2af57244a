using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Interface for characters with details.
	/// </summary>
	public interface IOcrDetailsChar : IOcrDetailsBase
	{
		#region ResultChoices
		/// <summary>
		/// Alternative character candidates for this position; ResultShurely marks whether the top
		/// choice is certain.
		/// </summary>
		CharChoices ResultChoices {get; set;}
		#endregion
		
		/// <summary>
		/// true: char is certain<br/>
		/// false: cahr is uncertain
		/// </summary>
		#region ResultShurely
		bool ResultShurely {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
