/*
 * Binds one XML document for data-bound editors and exposes its field nodes and image sources as
 * two child proxy lists whose parent is this proxy. Attach first binds the document in the base
 * class, then binds each list with an XPath query against that document, so the order matters.
 * Property changes mark the nearest ISupportModified ancestor as modified.
 */
using System.ComponentModel;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// DocumentBindingProxy and FieldBindingProxy gives a bridge
	/// between SourceProxy and DocumentBindingProxy.
	/// </summary>
	public class DocumentBindingProxy<FieldType, ImageSourceType> : DocumentBindingProxyBase
		where FieldType : IBindingProxy , new ()
		where ImageSourceType : IBindingProxy, new ()
	{
		public DocumentBindingProxy()
		{
			this.fields.Parent = this;
			this.images.Parent = this;
		}
		
		public DocumentBindingProxy(DataSchema schema, Document document)
			: base(schema, document)
		{
			// Field initializers run before the base constructor, so both lists already exist when
			// it calls the overridden Attach.
			this.fields.Parent = this;
			this.images.Parent = this;
		}
		
		private FieldBindingList fields = new FieldBindingList();
		private ImageSourceBindingList images = new ImageSourceBindingList();

		public class FieldBindingList : XmlDataBindingProxyList<FieldType>
		{
		};

		public class ImageSourceBindingList : XmlDataBindingProxyList<ImageSourceType>
		{
		};

		public override void Detach()
		{
			base.Detach();
		}

		public override void Attach(DataSchema schema, object dataObject, object data)
		{
			base.Attach(schema, dataObject, data);
			//获得文档里的所有字段节点。
			fields.Attach(schema, this.document, "*[attribute::baseType='fieldType']|*[attribute::baseType='tableType']");
			// Image proxies come from the document's sources/image child elements.
			images.Attach(schema, this.document, "./sources/image");
		}

		public virtual string Name
		{
			get
			{
				if (this.Document == null)
				{
					return string.Empty;
				}
				return this.Document.Name;
			}
		}

		public override IBindingList Fields
		{
			get
			{
				return this.fields;
			}
		}

		public override IBindingList Images
		{
			get
			{
				return this.images;
			}
		}

		/// <summary>
		/// 文档属性改变后，修改该属性的父控件。
		/// </summary>
		protected override void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			base.OnPropertyChanged(args);
			// GetAncestor starts with this proxy itself, so a document proxy that implements
			// ISupportModified marks itself.
			ISupportModified sm = GetAncestor<ISupportModified>(this);
			if (sm != null)
			{
				sm.Modified = true;
			}
		}
	}
}
