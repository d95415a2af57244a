/*
 * Declares three regular expression kinds: unknown, just a list, and expression.
 */
namespace ZENRATOR.Table
{
    public enum RegExpType
    {
        Unknown,
        JustAList,
        Expression
    }
}
