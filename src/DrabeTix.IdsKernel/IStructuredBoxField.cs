/*
 * A field holding one replaceable subfield inside a read-only raster box, with a settable box
 * type.
 */
namespace DrabeTix.IdsKernel
{
	public interface IStructuredBoxField : IField
	{
		#region ParamBox
		IRasterBox ParamBox {get;}
		#endregion
		
		#region ParamBoxType
		StructureBoxBoxType ParamBoxType {get; set;}
		#endregion
		
		#region SubField
		IField SubField {get;}
		#endregion
		
		#region ReplaceSubField
		void ReplaceSubField(IField subField);
		#endregion
	}
}
