/*
 * Signature for handlers told that a field has been activated.
 */
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    public delegate void FieldActivatedEventHandler(IController sender, IFieldActivatedEventArgs e);
}
