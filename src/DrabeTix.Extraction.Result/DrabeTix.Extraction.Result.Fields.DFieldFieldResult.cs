/*
 * Adds nothing to DField; all data comes through the inherited properties.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldFieldResult : DField
    {
    }
}
