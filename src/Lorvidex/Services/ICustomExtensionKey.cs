/*
 * Adds WPF preview and bubbling key-down handlers to ICustomExtension.
 */
using System.Windows.Input;
using DrabeTix.Data.Xml;

namespace Lorvidex.Services
{
    public interface ICustomExtensionKey : ICustomExtension
    {
        void OnPreviewKeyDown(object sender, KeyEventArgs e);
        void OnKeyDown(object sender, KeyEventArgs e);
    }
}
