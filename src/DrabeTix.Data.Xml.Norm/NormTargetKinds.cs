using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{

/// <summary>
/// A target naming a field type: the task normalizes every field of that type.
/// </summary>
public class TypeTarget : NormTarget
{
    public TypeTarget() { }
    public TypeTarget(string name) : base(name) { }
}

/// <summary>
/// A target naming a field by its path in the schema; Tag holds what the editor links to it.
/// </summary>
public class FieldTarget : NormTarget
{
    private object tag;
    public FieldTarget() { }
    public FieldTarget(string name) : base(name) { }

    [XmlIgnore]
    public object Tag { get { return tag; } set { tag = value; } }
}

/// <summary>
/// A target naming the nodes an XPath selects.
/// </summary>
public class XPathTarget : NormTarget
{
    public XPathTarget() { }
    public XPathTarget(string name) : base(name) { }
}
}
