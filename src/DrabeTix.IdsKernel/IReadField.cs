/*
 * A field that exposes its OCR parameters through a read-only node.
 */
namespace DrabeTix.IdsKernel
{
	public interface IReadField : IField
	{
		#region OcrParam
		IOcrParam OcrParam {get;}
		#endregion
	}
}
