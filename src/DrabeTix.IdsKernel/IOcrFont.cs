using System;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Profile node interface to OCR Font settings
	/// </summary>
	public interface IOcrFont : INode
	{
		/// <summary>
		/// Font name
		/// </summary>
		#region ParamFontName
		FontName ParamFontName {get; set;}
		#endregion
		
		/// <summary>
		/// Confidence factor
		/// </summary>
		#region ParamConfidence
		double ParamConfidence {get; set;}
		#endregion
		
		/// <summary>
		/// Type of character spacing
		/// </summary>
		#region ParamSpacing
		FontSpacing ParamSpacing {get; set;}
		#endregion
		
		/// <summary>
		/// Pixel count between characters
		/// </summary>
		#region ParamCharacterDistance
		int ParamCharacterDistance {get; set;}
		#endregion
		
		#region ParamTrigramVerification
		/// <summary>
		/// Turns on checking read characters against three-character sequences.
		/// </summary>
		bool ParamTrigramVerification {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamWordtypeVerification
		/// <summary>
		/// Turns on checking whole words against the expected word type.
		/// </summary>
		bool ParamWordtypeVerification {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		/// <summary>
		/// The string image height in pixels
		/// </summary>
		#region ParamCharacterHeight
		int ParamCharacterHeight {get; set;}
		#endregion
	}
}
