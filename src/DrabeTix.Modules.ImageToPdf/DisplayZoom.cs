/*
 * Lists the display zoom modes; the three fit modes have negative values and Default is zero.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    public enum DisplayZoom
    {
        FitHeight = -3,
        FitWidth = -2,
        FitWindow = -1,
        Default = 0
    }
}
