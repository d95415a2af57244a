/*
 * Base for document binding proxies that holds the schema and the Document that Attach checks and
 * stores. Subclasses supply the field and image lists. Setting Document re-attaches with the
 * stored schema, and Detach clears only the document reference, not the schema.
 */
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Design
{
  /// <summary>
  /// DocumentBindingProxy and FieldBindingProxy gives a bridge
  /// between SourceProxy and DocumentBindingProxy.
  /// </summary>
  public abstract class DocumentBindingProxyBase : BindingProxy
  {
    public DocumentBindingProxyBase()
    {
    }

    public DocumentBindingProxyBase(DataSchema schema, Document document)
      : base()
    {
      Attach(schema, document, null);
    }

    protected Document document;
    protected DataSchema schema;

    public abstract IBindingList Fields
    {
      get;
    }
    public abstract IBindingList Images
    {
      get;
    }

    public override void Detach()
    {
      this.document = null;
    }

    public override void Attach(DataSchema schema, object dataObject, object data)
    {
		// 绑定对象，也即 XML 文档。
      Guard.ArgumentNotNull(dataObject, "dataObject");
      // Both guards run before either field is assigned, so if one throws, the previous schema and
      // document stay in place.
      Guard.ArgumentIsType(dataObject, "dataObject", typeof(DrabeTix.Data.Xml.Document));
      this.schema = schema;
      this.document = (DrabeTix.Data.Xml.Document)dataObject;
    }

    public DrabeTix.Data.Xml.Document Document
    {
      get
      {
        return document;
      }
      set
      {
        // Reuses the schema from the last Attach, which is null if none was ever given.
        Attach(schema, value, null);
      }
    }
  }
}
