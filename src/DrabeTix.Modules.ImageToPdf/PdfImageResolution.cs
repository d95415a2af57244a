/*
 * Lists PDF image resolutions; each value equals its DPI number, and Unchanged is zero.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    public enum PdfImageResolution
    {
        Unchanged = 0,
        DPI75 = 75,
        DPI100 = 100,
        DPI150 = 150,
        DPI200 = 200,
        DPI300 = 300
    }
}
