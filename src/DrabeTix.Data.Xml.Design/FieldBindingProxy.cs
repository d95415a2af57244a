/*
 * Wraps one schema Field for design-time editing and exposes its value, name, zone and image
 * source as properties. Attach binds the field and schema and resets the cached image index. The
 * Field setter and the two-argument constructor both go through Attach, and Detach clears that
 * state. When the bound field is a Table, Attach also builds a TableBindingProxy. ImageIndex ties
 * the field's single ImageSource to a position in the owning document's Sources, and Image turns
 * that position into a picture through the nearest IBindingProxyImageProvider ancestor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using BELRAVEL.Imaging;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml;

namespace DrabeTix.Data.Xml.Design
{
  /// <summary>
  /// FieldBindingProxy gives access to a Filed in a document.
  /// </summary>
  [TypeConverter(typeof(FieldProxyTypeConverter))]
  public class FieldBindingProxy : BindingProxy
  {
    /// <summary>
    /// The bound Field; it is null before Attach and after Detach, and then the accessors fall back
    /// to empty defaults.
    /// </summary>
    private Field field;

    public FieldBindingProxy()
    {
    }

    public FieldBindingProxy(DataSchema schema, Field field)
      : base()
    {
      // Goes through Attach, so construction gets the same checks and table-proxy setup as a later
      // rebind.
      Attach(schema, field, null);
    }

    /// <summary>
    /// Set only by Attach when the bound field is a Table; otherwise it stays null.
    /// </summary>
    private TableBindingProxy tableProxy;

    private DataSchema schema;

    public override void Detach()
    {
      // The schema is not cleared here, so a later Field assignment reuses it.
      this.field = null;
      // int.MaxValue marks the image index as not yet computed.
      this.imageIndexCache = int.MaxValue;
      this.tableProxy = null;
    }

    public override void Attach(DataSchema schema, object dataObject, object data)
    {
	//绑定的对象应是Field类，否则抛出异常。
      Guard.ArgumentNotNull(dataObject, "dataObject");
      Guard.ArgumentIsType(dataObject, "dataObject", typeof(Field));
      // Kept so that the Field setter can rebind with the same schema.
      this.schema = schema;
      // A rebind may target a different field, so the earlier image lookup must be discarded.
      this.imageIndexCache = int.MaxValue;
      this.field = (Field)dataObject;
      this.tableProxy = null;
	//如果是表格数据，生成表格绑定代理对象。
      if (IsTableField)
      {
        // CreateTableBindingProxy is virtual, so a subclass can supply its own table proxy.
        this.tableProxy = CreateTableBindingProxy(schema);
      }
    }
//获得每个字段对应的图片来源。
    public BELRAVEL.Imaging.Image Image
    {
      get
      {
      	//获得提供图片的祖先对象。
        IBindingProxyImageProvider p = GetAncestor<IBindingProxyImageProvider>(this.Parent);
        // Without an image-provider ancestor there is nothing to resolve the index against.
        if (p == null)
        {
          return null;
        }
        return p.GetImage(this.ImageIndex);
      }
    }

    public virtual string Value
    {
      get
      {
        if (this.Field == null)
        {
          return string.Empty;
        }
        return this.Field.Value;
      }
      set
      {
        if (this.Field == null)
        {
          return;
        }
        // Line breaks are stored as "\n" only; a null value throws here.
        this.Field.Value = value.Replace("\r\n", "\n");
        UpdateProperty("Value");
      }
    }

    public virtual string Name
    {
      get
      {
        if (this.Field == null)
        {
          return string.Empty;
        }
        return this.Field.Name;
      }
    }

    public virtual bool FixField
    {
      get
      {
        // False in this class; subclasses can override it.
        return false;
      }
    }

    public TableBindingProxy TableProxy
    {
      get
      {
        return this.tableProxy;
      }
    }

    public bool IsTableField
    {
      get
      {
        if (this.Field == null)
        {
          return false;
        }
        return this.Field is Table;
      }
    }

    private int imageIndexCache = int.MaxValue;

    public int ImageIndex
    {
      get
      {
        // Cached result; -1 means no matching image, so it is not recomputed until the cache is
        // reset.
        if (imageIndexCache != int.MaxValue)
        {
          return imageIndexCache;
        }

        //初始化估计坐标位置为-1
        imageIndexCache = -1;
        if (this.Field == null)
        {
          return imageIndexCache;
        }
        //如果field的Source集合里有一个Source，说明该field对应一张图片
        if (this.Field.Sources.Count != 1)
        {
          return imageIndexCache;
        }
        //该图片时ImageSource类型
        ImageSource imageSource = this.Field.Sources[0] as ImageSource;
        if (imageSource == null)
        {
          return imageIndexCache;
        }

        //便利含有该Field的文档
        DocumentBindingProxyBase dbp = this.DocumentProxy;
        if (dbp == null)
        {
          return imageIndexCache;
        }
        //便利Document节点的所有Source
        Document doc = dbp.Document;
        if (doc == null)
        {
          return imageIndexCache;
        }
        // Index counts every document source, including non-image ones, so it matches
        // document.Sources positions.
        int index = 0;
        // For Sources [non-image, image X, image Y] with the field matching Y, this returns 2, the
        // same position the setter reads back through document.Sources[2].
        foreach (Source source in doc.Sources)
        {
          ImageSource docSource = source as ImageSource;
          //判断两个source的guid是否一致
          if (docSource != null)
          {
            if (docSource.Guid.Equals(imageSource.Guid))
            {
              imageIndexCache = index;
              return imageIndexCache;
            }
          }
          index++;
        }

        return imageIndexCache;
      }
      set
      {
        // Reset first so that the next read recomputes from the new Sources, even when an early
        // return follows.
        imageIndexCache = int.MaxValue;
        DocumentBindingProxyBase docProxy = this.DocumentProxy;
        if (docProxy == null)
        {
          return;
        }

        //获得document源节点
        Document document = docProxy.Document;
        if (this.Field == null || document == null)
        {
          return;
        }
        //清空source中的节点
        this.Field.Sources.Clear();
        //如果删除ImageSource之后设定index为-1，则该处不设置数据
        if (value < 0)
        {
          return;
        }
        //在设置时，先绑定document的dataobject，即绑定document中sources的一个节点
        if (value >= document.Sources.Count)
        {
          // Any index at or past the source count throws after sources are already cleared.
          throw new IndexOutOfRangeException();
        }
        // If the source at this index is not an image, the field is left with no sources, and the
        // next ImageIndex read gives -1.
        ImageSource docSource = document.Sources[value] as ImageSource;

        if (docSource != null)
        {
          //在Field中添加该Source节点的clone体
          this.Field.Sources.Add(
                                (ImageSource)docSource.Clone());
        }
        // Only reached for a non-negative, in-range value; the early returns above send no change
        // notification.
        UpdateProperty("ImageIndex");
      }
    }

    public System.Drawing.Rectangle Zone
    {
      get
      {
        // An unbound proxy reports an empty rectangle and ignores assignments.
        if (this.field == null)
          return System.Drawing.Rectangle.Empty;
        return this.field.Zone;
      }
      set
      {
        if (this.field == null)
          return;
        this.field.Zone = value;
        UpdateProperty("Zone");
      }
    }

    public Field Field
    {
      get
      {
        return field;
      }
      set
      {
        // Assigning runs the full Attach, with its argument guards, and a Table value gets a new
        // table proxy.
        Attach(schema, value, null);
      }
    }

    public DocumentBindingProxyBase DocumentProxy
    {
      get
      {
        // Looked up on every read, so moving the proxy under another parent changes which document
        // ImageIndex searches.
        return GetAncestor<DocumentBindingProxyBase>(this.Parent);
      }
    }

    protected virtual TableBindingProxy CreateTableBindingProxy(DataSchema schema)
    {
      return new TableBindingProxy(schema, this, (DrabeTix.Data.Xml.Table)field);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      base.OnPropertyChanged(args);
      // Like the document proxy, a field change marks the nearest ISupportModified ancestor as
      // modified.
      ISupportModified sm = GetAncestor<ISupportModified>(this);
      // Without such an ancestor the change is still raised through the base class, but nothing is
      // marked modified.
      if (sm != null)
      {
        sm.Modified = true;
      }
    }
  }
}
