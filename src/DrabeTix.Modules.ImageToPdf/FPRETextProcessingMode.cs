/*
 * Chooses the recognition text source: OCR, eText, a vote between them, or eText-or-OCR.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    public enum FprETextProcessingMode
    {
        OcrOnly,
        ETextOnly,
        Vote,
        ETextOrOcr        
    }
}
