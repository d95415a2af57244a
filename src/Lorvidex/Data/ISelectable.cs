/*
 * An item that can be selected within the ISelectionScope it exposes.
 */
namespace Lorvidex.Data
{
    public interface ISelectable
    {
        ISelectionScope SelectionScope { get;}
        bool IsSelected { get;set;}
    }
}
