/*
 * Supplies data providers for a parent WPF element, along with a caption and an availability flag.
 */
using System.Windows;

namespace Lorvidex.Data
{
    public interface IDataProviderFactory
    {
        bool IsAvailable { get;}
        string Caption { get;}
        IDataProvider GetProvider(DependencyObject parent);
    }
}
