/*
 * Adds nothing to DField; all data is read through the inherited properties.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldPhrase : DField
    {
    }
}
