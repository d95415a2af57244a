/*
 * Adds nothing to DField; only the inherited properties apply.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldKeyword : DField
    {
    }
}
