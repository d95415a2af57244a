/*
 * Pairs a check of whether it handles a data source with building a Windows Forms control for that
 * source.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.ArtClient.Design {
    public interface IBeamerExtension {
        bool IsResponsible(IDocumentDataSource dataSource);
        Control CreateControl(IDocumentDataSource dataSource);
    }
}
