/*
 * Combines data-source and modified-state support with an active flag, an info control, a document
 * dispatcher and its Windows Forms control.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.ArtClient.Design {
    public interface IImageView : ISupportDocumentDataSource, ISupportModified {
        ImageInfoControl ImageInfoControl { get; }

        bool IsActive { get; set; }

        DocumentDataSourceDispatcher ActiveDocumentConsumer { get; }

        Control Control { get; }
    }
}
