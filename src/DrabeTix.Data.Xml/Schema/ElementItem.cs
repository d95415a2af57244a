/*
 * Schema element whose occurrence bounds are decimals defaulting to 1. Setting either bound to a
 * new value marks the owning schema dirty, while assigning the current value changes nothing.
 */
using System.Xml;

namespace DrabeTix.Data.Xml.Schema {
  /// <summary>
  /// Summary description for ElementItem.
  /// </summary>
  public class ElementItem : SchemaItem {
    private decimal minOccurs = 1;
    private decimal maxOccurs = 1;

    public ElementItem(DataSchema schema, string name, string baseType) : base(schema, name, baseType) {}
    /// <summary>
    /// Only this constructor sets the bounds, and the other leaves both at 1.
    /// </summary>
    public ElementItem(DataSchema schema, string name, string baseType, decimal minOccurs, decimal maxOccurs) : base(schema, name, baseType) {
      this.minOccurs = minOccurs;
      this.maxOccurs = maxOccurs;
    }

    public decimal MinOccurs {
      get { return minOccurs; }
      set {
        if (minOccurs == value) return;
        minOccurs = value;
        schema.isDirty = true;
      }
    }

    public decimal MaxOccurs {
      get { return maxOccurs; }
      set {
        if (maxOccurs == value) return;
        maxOccurs = value;
        schema.isDirty = true;
      }
    }
  }
}
