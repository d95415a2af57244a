/*
 * Holds a named target with a Guid identity, which XmlSerializer writes as Name and Id attributes,
 * with three subclasses registered for polymorphic XML. Renaming raises PropertyChanged only when
 * the value actually changes.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System;

namespace DrabeTix.Data.Xml.Norm
{

[XmlInclude(typeof(TypeTarget)), XmlInclude(typeof(FieldTarget)), XmlInclude(typeof(XPathTarget))]
public class NormTarget : INotifyPropertyChanged
{
    private string name;
    private Guid guid = Guid.NewGuid();

    public NormTarget()
    {
        // The default name is a separate new Guid, so it differs from Id.
        name = Guid.NewGuid().ToString();
    }

    public NormTarget(string name)
    {
        this.name = name;
    }

    [XmlAttribute]
    public string Name { get { return name; } set { if (this.name != value) { this.name = value; OnPropertyChanged("Name"); } } }

    /// <summary>
    /// Reading Id formats the Guid; assigning it parses the string, throws on non-Guid text, and
    /// raises no change event.
    /// </summary>
    [XmlAttribute]
    public string Id { get { return guid.ToString(); } set { this.guid = new Guid(value); } }

    public void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler PropertyChanged;

}
}
