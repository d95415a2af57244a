/*
 * Drop-down styles of None, Split or Full; the default value is None.
 */
namespace Lorvidex.Controls
{
    public enum DropDownStyle
    {
        None=0,
        Split=1,
        Full=2,
    }
}
