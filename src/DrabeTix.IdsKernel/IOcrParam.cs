using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// OCR settings of one read field: reader, character set, fonts and layout.
	/// </summary>
	public interface IOcrParam : INode
	{
		#region ParamCharacterSetType
		/// <summary>
		/// Kind of character set; ParamCharacterSet holds the characters actually allowed.
		/// </summary>
		OcrParamCharacterSetType ParamCharacterSetType {get; set;}
		#endregion
		
		/// <summary>
		/// A logical reader
		/// </summary>
		#region ParamReader
		OcrParamReader ParamReader {get; set;}
		#endregion
		
		/// <summary>
		/// Switches automatic font selection.<br/>
		/// Automatic font selection on / off.
		/// </summary>
		#region ParamAutomaticFontSelection
		bool ParamAutomaticFontSelection {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamMixedFont
		/// <summary>
		/// When true both ParamFont1 and ParamFont2 may occur within one field.
		/// </summary>
		bool ParamMixedFont {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamFont1
		IOcrFont ParamFont1 {get;}
		#endregion
		
		#region ParamFont2
		IOcrFont ParamFont2 {get;}
		#endregion
		
		/// <summary>
		/// Set the characters which are used for recognition.<br/>
		/// Character set
		/// </summary>
		#region ParamCharacterSet
		string ParamCharacterSet {get; set;}
		#endregion
		
		#region ParamOcrDictionary
		/// <summary>
		/// Dictionary used to verify OCR results; it is given as a string.
		/// </summary>
		string ParamOcrDictionary {get; set;}
		#endregion
		
		/// <summary>
		/// Interprets, what is outside of the field box.<br/>
		/// BorderCut
		/// </summary>
		#region ParamBorderCut
		bool ParamBorderCut {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamFieldLayoutProcessing
		OcrParamFieldLayoutProcessing ParamFieldLayoutProcessing {get; set;}
		#endregion
		
		#region ParamNumberOfLines
		/// <summary>
		/// Expected number of text lines in the field zone.
		/// </summary>
		int ParamNumberOfLines {get; set;}
		#endregion
	}
}
