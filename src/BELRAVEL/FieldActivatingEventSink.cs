/*
 * Signature for handlers consulted while a field is being activated.
 */
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    public delegate void FieldActivatingEventHandler(IController sender, IFieldActivatingEventArgs e);

}
