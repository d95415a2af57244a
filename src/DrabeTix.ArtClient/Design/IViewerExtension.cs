/*
 * Exposes the Windows Forms control that an extension supplies as its viewer.
 */
using System.Windows.Forms;

namespace DrabeTix.ArtClient.Design {
    public interface IViewerExtension {
        Control Viewer { get; }
    }
}
