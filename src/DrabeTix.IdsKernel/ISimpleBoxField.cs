using System.Drawing;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Field limited to the rectangle ParamBox; SubField does the reading.
	/// </summary>
	public interface ISimpleBoxField : IField
	{
		#region ParamBox
		Rectangle ParamBox {get; set;}
		#endregion
		
		#region SubField
		IField SubField {get;}
		#endregion
		
		#region ReplaceSubField
		/// <summary>
		/// Swaps in another field as the sub field.
		/// </summary>
		void ReplaceSubField(IField subField);
		#endregion
	}
}
