/*
 * Gives name-keyed get and set access to an object's properties, with an identifier and the
 * collection of property names.
 */
using System.Collections.Generic;

namespace AlraVia.Cafe.Model
{
    public interface IPropertySetInternal
    {
        object getProperty(string name);
        void setProperty(string name, object val);
        string Identifier { get; set; }
        ICollection<string> PropertyKeys { get; }
    }
}
