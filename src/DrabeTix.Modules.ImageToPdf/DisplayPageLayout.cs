/*
 * Lists the display page layouts: default, single page, one column or two columns.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    public enum DisplayPageLayout
    {
        Default,
        SinglePage,
        OneColumn,
        TwoColumns
    }
}
