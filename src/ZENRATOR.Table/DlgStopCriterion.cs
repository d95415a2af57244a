/*
 * Declares a boolean test over a previous and a current Unicode category.
 */
namespace ZENRATOR.Table
{
    using System.Globalization;

    public delegate bool DlgStopCriterion(UnicodeCategory previous, UnicodeCategory actual);
}
