/*
 * Read-only event data naming the previous and the active document.
 */
namespace BELRAVEL {
    public interface IDocumentChangedEventArgs {
	BELRAVEL.Data.Xml.Document.IDocument PreviousDocument { get; }
	BELRAVEL.Data.Xml.Document.IDocument ActiveDocument { get; }
    }
}
