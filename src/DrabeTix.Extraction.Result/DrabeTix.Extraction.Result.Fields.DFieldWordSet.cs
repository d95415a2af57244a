/*
 * Adds nothing to DField; the inherited properties carry all of its data.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldWordSet : DField
    {
    }
}
