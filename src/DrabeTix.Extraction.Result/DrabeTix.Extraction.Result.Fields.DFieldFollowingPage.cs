/*
 * Adds nothing to DField and relies entirely on the inherited properties.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldFollowingPage : DField
    {
    }
}
