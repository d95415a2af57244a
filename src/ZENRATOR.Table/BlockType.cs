/*
 * Declares ten block type values, whose names stand as given.
 */
namespace ZENRATOR.Table
{
    public enum BlockType
    {
        DDD,
        ZZZ,
        AAA,
        aaa,
        Abc,
        aBc,
        AAZ,
        aaZ,
        aAZ,
        AZA
    }
}
