/*
 * Names two classifier modes, Large and Compact, with the underlying values 0 and 1.
 */
namespace DrabeTix.Act.Engine
{
    public enum ClassifierMode
    {
        Large,
        Compact,
    }
}
