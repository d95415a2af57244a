/*
 * Declares a two-member mode: One or All.
 */
namespace Nordaza.Scan.Extension.Livelink
{
    public enum EMode
    {
        One,
        All
    }
}
