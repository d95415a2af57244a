/*
 * Declares feature names for box size, counts, syntax, surrounding white space and a vector.
 */
namespace ZENRATOR.Table
{
    public enum FeatureName
    {
        BoxHeight,
        BoxWidth,
        Key,
        Key2,
        NumChars,
        NumGeowords,
        NumLines,
        NumShortlines,
        Syntax,
        SyntaxSimple,
        WhiteLeft,
        WhiteAbove,
        WhiteRight,
        WhiteBelow,
        Vector
    }
}
