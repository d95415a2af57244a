/*
 * Schema type item, a SchemaItem with no members of its own beyond its constructor.
 */
using System.Xml;

namespace DrabeTix.Data.Xml.Schema {
  /// <summary>
  /// Summary description for TypeItem.
  /// </summary>
  public class TypeItem : SchemaItem {
    public TypeItem( DataSchema schema, string name, string baseType ) : base( schema, name, baseType ) {
    }
  }
}
