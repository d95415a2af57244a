/*
 * Adds nothing to DField; DFieldCheckBoxGroup creates one per pixelcount child.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldPixelCount : DField
    {
    }
}
