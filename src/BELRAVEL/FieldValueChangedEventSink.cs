/*
 * Signature for handlers told that a field's value changed.
 */
using BELRAVEL;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    public delegate void FieldValueChangedEventHandler(IController sender, IFieldValueChangedEventArgs e);
}
