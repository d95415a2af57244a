using System;
using System.Drawing;
using System.Windows.Forms;
using BELRAVEL.Imaging;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// A proxy that binds a data node (of a data pool, found through the schema) to controls.
	/// </summary>
	public interface IBindingProxy : ISupportParent
	{
		void Attach(DataSchema schema, object dataObject, object data);
		void Detach();
	}

	/// <summary>
	/// A list of proxies bound to the child nodes of a data node.
	/// </summary>
	public interface IBindingProxyList
	{
		void Attach(DataSchema schema, object dataObject, object data);
		void Detach();
	}

	/// <summary>
	/// An object in a tree of proxies, lists and sources: its parent is where ancestors are found.
	/// </summary>
	public interface ISupportParent
	{
		object Parent { get; set; }
	}

	public interface ISupportPropertyUpdate
	{
		void UpdateProperty(string name);
	}

	public interface ISupportAllowEdit
	{
		bool AllowEdit { get; set; }
	}

	/// <summary>
	/// Makes the proxies of new items.
	/// </summary>
	public interface IProxyFactory
	{
		IBindingProxy CreateProxy();
	}

	/// <summary>
	/// Gives the page images that the fields and image sources of a document refer to.
	/// </summary>
	public interface IBindingProxyImageProvider
	{
		BELRAVEL.Imaging.Image GetImage(int imageIndex);
		BELRAVEL.Imaging.Image GetImage(ImageBindingProxy imageSource);
	}

	/// <summary>
	/// An ancestor that is told when the data below it changes.
	/// </summary>
	public interface ISupportModified
	{
		bool Modified { get; set; }
		event EventHandler<EventArgs> ModifiedChanged;
	}

	public interface ISupportSchema
	{
		DataSchema Schema { get; }
	}

	/// <summary>
	/// Services by type, registered and looked up by the parts of a form.
	/// </summary>
	public interface ISupportServices
	{
		T GetService<T>();
		void SetService<T>(object service);
		void RemoveService<T>();
	}

	/// <summary>
	/// The document that a form edits: its proxies, the binding sources of its fields and images,
	/// and the extraction document behind it.
	/// </summary>
	public interface IDocumentDataSource
	{
		DocumentBindingProxyBase Document { get; set; }
		string DocumentType { get; }
		bool ReadOnly { get; set; }
		FieldBindingSource FieldBindingSource { get; }
		BindingSource ImageBindingSource { get; }
		BELRAVEL.Data.Xml.Document.IDocument BELRAVELDocument { get; }
		ISCEDocumentExpander BELRAVELExpander { get; set; }
		event EventHandler FieldActivated;
		event EventHandler ImageActivated;
	}

	/// <summary>
	/// A part of a form that works on the document data source handed to it.
	/// </summary>
	public interface ISupportDocumentDataSource
	{
		IDocumentDataSource DocumentDataSource { get; set; }
	}

	/// <summary>
	/// Expands the extraction document of a data source (its pages and fields) on demand.
	/// </summary>
	public interface ISCEDocumentExpander
	{
		/// <summary>
		/// Loads the image of the page at that index into the page; true when the page's fields
		/// were built anew.
		/// </summary>
		bool FillPage(BELRAVEL.Data.Xml.Document.IPage page, int imageIndex);
	}

	/// <summary>
	/// The colours of the fields drawn on a page image.
	/// </summary>
	public interface IColorSchema
	{
		Color ActiveFieldOnImage { get; }
		Color InactiveFieldOnImage { get; }
		Color ActiveFieldBorderOnImage { get; }
		Color InactiveFieldBorderOnImage { get; }
		int AlphaForFieldsOnImage { get; }
	}

	/// <summary>
	/// Something drawn over the page image of an image control.
	/// </summary>
	public interface IDrawingObject
	{
		void OnPaint(ImageControl control, Graphics paintGraphics, PaintEventArgs e, IDocumentDataSource dataSource, IColorSchema colors);
	}

	/// <summary>
	/// A data source whose fields are drawn in the colours that its host sets.
	/// </summary>
	public interface ISupportColorSchema
	{
		IColorSchema ColorSchema { get; set; }
	}

	/// <summary>
	/// Gives the caption that the extraction control shows for a field.
	/// </summary>
	public interface ISCENameProvider
	{
		string GetFieldCaption(FieldBindingProxy field);
	}
}
