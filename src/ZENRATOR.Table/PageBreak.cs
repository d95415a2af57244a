/*
 * Declares three page break values: False, True and True0.
 */
namespace ZENRATOR.Table
{
    public enum PageBreak
    {
        False,
        True,
        True0
    }
}
