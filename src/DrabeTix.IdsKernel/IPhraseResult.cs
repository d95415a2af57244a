/*
 * A recognition result that also exposes read-only OCR details.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPhraseResult : IRecoResult
	{
		#region OcrDetails
		IOcrDetails OcrDetails {get;}
		#endregion
	}
}
