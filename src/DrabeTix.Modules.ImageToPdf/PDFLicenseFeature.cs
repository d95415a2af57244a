/*
 * Names four PDF license features: full page reader, with or without Asian, plus reader and Asian.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    public enum PdfLicenseFeature
    {
        FullPageReader,
        FullPageReaderWithAsian,
        Reader,
        Asian
    }
}
