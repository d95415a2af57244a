/*
 * Three separation modes: by barcode, by patchcode, or by number of pages.
 */
namespace DalmeVia.Common
{
    public enum SeparationModes
    {
        Barcode, Patchcode, NumberOfPages
    }
}
