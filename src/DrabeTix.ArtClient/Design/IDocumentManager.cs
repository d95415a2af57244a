/*
 * Holds a settable session, the full and selected document collections, and a Reset operation.
 */
using System.Windows.Forms;

namespace DrabeTix.ArtClient.Design {
    public interface IDocumentManager {
        ISession Session { get; set; }
        void Reset();

        DocumentInfoCollection Items { get; }
        DocumentInfoCollection SelectedItems { get; }
    }
}
