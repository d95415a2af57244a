/*
 * Adds nothing to DField; its value and state come from the inherited properties.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldItemCount : DField
    {
    }
}
