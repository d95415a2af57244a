/*
 * Internal contract: a caption, showing sample documents for a session, and Reset.
 */
using System.Windows.Forms;

namespace DrabeTix.ArtClient.Design {
    interface ISampleViewer {
        string Caption { get; }

        void ShowDocuments(ISession session, DocumentInfoCollection samples);

        void Reset();
    }
}
