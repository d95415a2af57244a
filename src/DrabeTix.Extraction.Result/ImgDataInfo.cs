/*
 * Mutable value type holding image size, bit depth, resolution and a preference.
 */
namespace DrabeTix.Extraction.Result;

public struct ImgDataInfo
{
    public int Width;
    public int Height;
    public int BitsPerPixel;
    public int ResolutionX;
    public int ResolutionY;
    public int Preference;
}
