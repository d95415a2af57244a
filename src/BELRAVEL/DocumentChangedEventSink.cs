/*
 * Signature for handlers told that the controller's document changed.
 */
namespace BELRAVEL {
    public delegate void DocumentChangedEventHandler(IController sender, IDocumentChangedEventArgs e);
}
