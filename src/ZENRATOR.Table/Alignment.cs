/*
 * Declares four alignment values: left, right, centered and undetermined.
 */
namespace ZENRATOR.Table
{
    public enum Alignment
    {
        Left,
        Right,
        Centered,
        Undetermined
    }
}
