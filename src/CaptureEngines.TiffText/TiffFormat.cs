/*
 * Four page layouts, DinA4 and DinA3, each portrait or landscape.
 */
namespace CaptureEngines.TiffText
{
    public enum TiffFormat
    {
        DinA4_Portrait = 0,
        DinA4_Landscape,
        DinA3_Portrait,
        DinA3_Landscape
    };
}
