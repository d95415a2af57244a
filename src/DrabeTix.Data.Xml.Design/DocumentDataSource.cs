/*
 * Links a document binding proxy and an external page document for data binding. Refresh points
 * one BindingSource at the proxy's fields and another at its images, and makes this object the
 * proxy's Parent. When the field position moves, the image position can follow the field's image
 * index. A change in either position raises an activation event. Images are built from the
 * external document's pages by index, and an optional expander fills pages that have no image
 * bytes. The class also holds services, a schema and the read-only and modified flags.
 */
namespace DrabeTix.Data.Xml.Design
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using DrabeTix.Data.Xml.Design.Utility;
	using DrabeTix.Data.Xml.Schema;
	using BELRAVEL.Imaging;

	public class DocumentDataSource : IDocumentDataSource, ISupportServices, ISupportSchema, IBindingProxyImageProvider, INotifyPropertyChanged, ISupportPropertyUpdate, ISupportModified
	{
		private Services services = new Services();
		private DocumentBindingProxyBase document = null;
		private DataSchema schema = null;
		private BELRAVEL.Data.Xml.Document.IDocument belravelDocument = null;
		private bool readOnly = false;
		private string documentType = string.Empty;
		private bool modified = false;
		private bool syncFieldAndImage = true;
		private FieldBindingSource fieldBindingSource = new FieldBindingSource();
		private BindingSource imageBindingSource = new BindingSource();
		private ISCEDocumentExpander expander = null;

		public DocumentDataSource(DocumentBindingProxyBase document, BELRAVEL.Data.Xml.Document.IDocument belravelDocument)
		{
			Guard.ArgumentNotNull(belravelDocument, "belravelDocument");
			Guard.ArgumentNotNull(document, "document");

			this.document = document;
			this.belravelDocument = belravelDocument;
			this.Refresh();
		}

		public DocumentDataSource(DocumentBindingProxyBase document, BELRAVEL.Data.Xml.Document.IDocument belravelDocument, DataSchema schema)
		{
			Guard.ArgumentNotNull(schema, "schema");
			Guard.ArgumentNotNull(belravelDocument, "belravelDocument");
			Guard.ArgumentNotNull(document, "document");

			this.document = document;
			this.belravelDocument = belravelDocument;
			this.schema = schema;
			this.Refresh();
		}

		/// <summary>
		/// Unhooks the position handlers from both binding sources when the object is finalized.
		/// </summary>
		~DocumentDataSource()
		{
			this.fieldBindingSource.PositionChanged -= new EventHandler(fieldBindingSource_PositionChanged);
			this.imageBindingSource.PositionChanged -= new EventHandler(imageBindingSource_PositionChanged);
		}

		/// <summary>
		/// Rebinds both sources to the current proxy's collections. With a null document it returns
		/// early, leaving the earlier bindings in place.
		/// </summary>
		private void Refresh()
		{
			if (this.document == null)
				return;

			this.document.Parent = this;

			// Removing the handler before adding it keeps a single subscription, even though
			// Refresh runs from both constructors and from every Document assignment.
			this.fieldBindingSource.PositionChanged -= new EventHandler(fieldBindingSource_PositionChanged);
			this.fieldBindingSource.PositionChanged += new EventHandler(fieldBindingSource_PositionChanged);
			this.fieldBindingSource.AllowNew = false;
			// DataMember is cleared so each source binds to the whole collection rather than to a
			// member of it.
			this.fieldBindingSource.DataMember = null;
			this.fieldBindingSource.DataSource = this.document.Fields;

			this.imageBindingSource.PositionChanged -= new EventHandler(imageBindingSource_PositionChanged);
			this.imageBindingSource.PositionChanged += new EventHandler(imageBindingSource_PositionChanged);
			this.imageBindingSource.AllowNew = false;
			this.imageBindingSource.DataMember = null;
			this.imageBindingSource.DataSource = this.document.Images;

			// The document type is only overwritten when the proxy has a document node; otherwise
			// the previous value stays.
			if (this.document.Document != null)
				this.documentType = ((DataNode)this.document.Document).Name;

			this.UpdateProperty("Document");
			this.UpdateProperty("FieldBindingSource");
			this.UpdateProperty("ImageBindingSource");
			// Syncing runs last so that the image position matches the current field of the newly
			// bound data.
			this.UpdateSyncFieldAndImage();
		}

		private void fieldBindingSource_PositionChanged(object sender, EventArgs e)
		{
			// Syncing runs before FieldActivated, so handlers already see the matching image as
			// current.
			this.UpdateSyncFieldAndImage();
			if (this.FieldActivated != null)
				this.FieldActivated(this, EventArgs.Empty);
		}

		private void imageBindingSource_PositionChanged(object sender, EventArgs e)
		{
			if (this.ImageActivated != null)
				this.ImageActivated(this, EventArgs.Empty);
		}

		/// <summary>
		/// Moves the image position only if the index is in range. For example, with 3 images an
		/// ImageIndex of 2 selects the third image, while -1 or 3 leaves the image position
		/// unchanged.
		/// </summary>
		private void UpdateSyncFieldAndImage()
		{
			if (this.syncFieldAndImage && this.FieldBindingSource.CurrentField != null)
			{
				int position = this.FieldBindingSource.CurrentField.ImageIndex;
				if (position >= 0 && position < this.imageBindingSource.Count)
					this.ImageBindingSource.Position = position;
			}
		}

		/// <summary>
		/// Finds the image proxy's list index. If it is the current item, Position is used;
		/// otherwise a scan matches by Guid, so a different instance with the same Guid is still
		/// found. That index is then used as the page index.
		/// </summary>
		public Image GetImage(ImageBindingProxy imageSource)
		{
			if (imageSource == null || this.BELRAVELDocument == null)
				return null;

			int index = -1;
			if (imageSource.Equals(this.imageBindingSource.Current))
			{
				index = this.imageBindingSource.Position;
			}
			else
			{
				int idx = -1;
				foreach (ImageBindingProxy item in this.imageBindingSource)
				{
					idx++;
					Guid guid = item.Guid;
					if (item.Guid.Equals(imageSource.Guid))
					{
						index = idx;
						break;
					}
				}
			}

			if (index < 0)
				return null;

			return this.GetImage(index);
		}

		/// <summary>
		/// Returns null when the page is missing or is not a Page. If the image bytes are null at
		/// any level or have zero length, the expander may fill the page, and the bytes are checked
		/// again.
		/// </summary>
		public Image GetImage(int imageIndex)
		{
			if (this.BELRAVELDocument == null)
				return null;

			BELRAVEL.Data.Xml.Document.Page page = this.BELRAVELDocument.Pages.GetByIndex(imageIndex) as BELRAVEL.Data.Xml.Document.Page;
			if (page == null)
				return null;

			if (page.Image == null ||
				page.Image.Data == null ||
				page.Image.Data.Data == null ||
				page.Image.Data.Data.Length == 0)
			{
				if (this.BELRAVELExpander != null)
					this.BELRAVELExpander.FillPage(page, imageIndex);
			}

			if (page.Image == null || page.Image.Data == null || page.Image.Data.Data == null || page.Image.Data.Data.Length == 0)
				return null;

			// A new image object is built from the page bytes on every call.
			BELRAVEL.Imaging.Image image = new BELRAVEL.Imaging.Image(page.Image.Data.Data);
			return image;
		}

		/// <summary>
		/// Services are stored by type parameter in the private Services instance.
		/// </summary>
		public T GetService<T>()
		{
			return this.services.GetService<T>();
		}

		public void SetService<T>(object service)
		{
			this.services.SetService<T>(service);
		}

		public void RemoveService<T>()
		{
			this.services.RemoveService<T>();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void UpdateProperty(string name)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(name));
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, args);
		}

		public event EventHandler<EventArgs> ModifiedChanged;

		/// <summary>
		/// ModifiedChanged fires only on a real change; assigning the same value does nothing.
		/// </summary>
		public bool Modified
		{
			get { return this.modified; }
			set
			{
				if (this.modified == value)
					return;
				this.modified = value;

				if (this.ModifiedChanged != null)
					this.ModifiedChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The casts require the proxy's Fields and Images to implement ISupportAllowEdit, or an
		/// InvalidCastException is thrown.
		/// </summary>
		public bool ReadOnly
		{
			get { return this.readOnly; }
			set
			{
				this.readOnly = value;
				((ISupportAllowEdit)this.document.Fields).AllowEdit = !this.readOnly;
				((ISupportAllowEdit)this.document.Images).AllowEdit = !this.readOnly;
			}
		}
		public BELRAVEL.Data.Xml.Document.IDocument BELRAVELDocument
		{
			get { return this.belravelDocument; }
			set { this.belravelDocument = value; }
		}

		/// <summary>
		/// Setting the flag runs the sync at once, so turning it on realigns the image position
		/// immediately.
		/// </summary>
		public bool SyncFieldAndImage
		{
			get { return this.syncFieldAndImage; }
			set
			{
				this.syncFieldAndImage = value;
				this.UpdateSyncFieldAndImage();
			}
		}

		/// <summary>
		/// The change notice is raised on every set, even when the value is unchanged.
		/// </summary>
		public string DocumentType
		{
			get { return this.documentType; }
			set
			{
				this.documentType = value;
				this.UpdateProperty("DocumentType");
			}
		}

		public event EventHandler FieldActivated;
		public event EventHandler ImageActivated;

		public ISCEDocumentExpander BELRAVELExpander
		{
			get { return this.expander; }
			set { this.expander = value; }
		}

		/// <summary>
		/// Rebinds through Refresh and then marks the source modified, which raises ModifiedChanged
		/// if it was false.
		/// </summary>
		public DocumentBindingProxyBase Document
		{
			get { return this.document; }
			set
			{
				this.document = value;
				this.Refresh();
				this.Modified = true;
			}
		}

		public FieldBindingSource FieldBindingSource
		{
			get { return this.fieldBindingSource; }
		}

		public BindingSource ImageBindingSource
		{
			get { return this.imageBindingSource; }
		}

		/// <summary>
		/// The getter returns null when no field is current.
		/// </summary>
		public IField ActiveField
		{
			get
			{
				if (this.FieldBindingSource.CurrentField == null)
					return null;
				return this.fieldBindingSource.CurrentField.Field;
			}

			// Null clears the position to -1. Otherwise every binding whose Field is the same
			// reference moves the position, so with duplicates the last match wins, and no match
			// leaves the position unchanged.
			set
			{
				if (value == null)
				{
					this.fieldBindingSource.Position = -1;
					return;
				}

				foreach (FieldBindingProxy fieldBinding in this.fieldBindingSource)
				{
					if (fieldBinding.Field == value)
						this.fieldBindingSource.Position = this.fieldBindingSource.IndexOf(fieldBinding);
				}
			}
		}

		public ImageSource ActiveImage
		{
			get
			{
				// An empty list, or a current item that is not an image proxy, yields null.
				if (!(this.imageBindingSource.Current is ImageBindingProxy))
					return null;

				ImageBindingProxy image = (ImageBindingProxy)this.imageBindingSource.Current;
				return image.ImageSource;
			}

			set
			{
				// Same rule as the ActiveField setter: null clears the position, the last image
				// proxy whose ImageSource is the same reference wins, and no match changes
				// nothing.
				if (value == null)
				{
					this.imageBindingSource.Position = -1;
					return;
				}

				foreach (ImageBindingProxy imageBinding in this.imageBindingSource)
				{
					if (imageBinding.ImageSource == value)
						this.imageBindingSource.Position = this.imageBindingSource.IndexOf(imageBinding);
				}
			}
		}

		/// <summary>
		/// Only the three-argument constructor or this setter fills the schema; the two-argument
		/// constructor leaves it null.
		/// </summary>
		public DataSchema Schema
		{
			get { return this.schema; }
			set { this.schema = value; }
		}
	}
}
