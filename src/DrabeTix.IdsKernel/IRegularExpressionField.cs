/*
 * Declares a read field driven by a regular expression, with an exclusion expression, an output
 * format string, occurrence and scope choices, blank and value-box handling, two bool switches and
 * a reference point.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public interface IRegularExpressionField : IReadField
	{
		#region ParamOccurrences
		/// <summary>
		/// Uses the PhraseFieldOccurrences type from IPhraseField, so both fields choose
		/// occurrences from the same set.
		/// </summary>
		PhraseFieldOccurrences ParamOccurrences {get; set;}
		#endregion
		
		#region ParamExpression
		string ParamExpression {get; set;}
		#endregion
		
		#region ParamScope
		RegularExpressionScope ParamScope {get; set;}
		#endregion
		
		#region ParamExclusionExpression
		string ParamExclusionExpression {get; set;}
		#endregion
		
		#region ParamOutputFormat
		string ParamOutputFormat {get; set;}
		#endregion
		
		#region ParamBlankInterpretation
		RegularExpressionBlankInterpretation ParamBlankInterpretation {get; set;}
		#endregion
		
		#region ParamValueBox
		RegularExpressionValueBox ParamValueBox {get; set;}
		#endregion
		
		#region ParamMagic
		bool ParamMagic {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamIgnoreOcrAlternatives
		bool ParamIgnoreOcrAlternatives {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region Dictionaries
		/// <summary>
		/// Dictionaries and DbParams have no setter, so these nodes cannot be replaced through this
		/// interface.
		/// </summary>
		IDictionaryCollector Dictionaries {get;}
		#endregion
		
		#region ParamReferenceMarkPosition
		Point ParamReferenceMarkPosition {get; set;}
		#endregion
		
		#region DbParams
		IDbParams DbParams {get;}
		#endregion
	}
}
