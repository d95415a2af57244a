using System;
using System.ComponentModel;
using DrabeTix.Collections;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Refers to a schema item by its BindedField path. Document, table, field and column names are
	/// looked up in the schema.
	/// </summary>
	public class PinnedField : ICloneable, INotifyPropertyChanged
	{

		public event PropertyChangedEventHandler PropertyChanged;
		public PinnedField ()
		{
			// The field initializer has already created the proxy. Only this constructor
			// subscribes to it, so a proxy given later, by constructor, setter or Clone, raises no
			// PinnedField notice.
			bindedField.Changed += new SchemaProxyChangedEventHandler (bindedField_Changed);
		}

		public PinnedField (SchemaProxy bindedField)
		{
			this.bindedField = bindedField;
		}

		private SchemaProxy bindedField = new SchemaProxy ();

		public SchemaProxy BindedField
		{
			get
			{
				return bindedField;
			}
			set
			{
				bindedField = value;
			}
		}

		void bindedField_Changed (object sender, SchemaProxyChangedEventArgs e)
		{
			NotifyPropertyChanged ("PinnedField");
		}

		/// <summary>
		/// Determines whether it is a field column.
		/// </summary>
		public bool IsFieldColumn ()
		{
			string path = bindedField.Path;
			
			bool isFieldColumn = false;

			// A path without '/' is top level and never a column.
			if (!path.Contains("/"))
				return false;

			string pathToField = path.Substring (0, path.LastIndexOf ('/'));

			ElementItem pathToFieldElement = bindedField.DataSchema.GetElementByPath (pathToField);
			// A field counts as a column when its parent element is of tableRowType.
			if (bindedField.DataSchema.IsTypeOf (pathToFieldElement, "tableRowType"))
			{
				isFieldColumn = true;

				string documentName = null;
				SchemaItem[] schemaItems = bindedField.DataSchema.GetElementsByPath (path);

				// find associated document for this field
				for (int i = schemaItems.Length - 1; i >= 0 && documentName == null; i--)
					if (bindedField.DataSchema.IsTypeOf (schemaItems [i], "documentType"))
						documentName = schemaItems [i].Name;
			}
			return isFieldColumn;
		}


		/// <summary>
		/// Gets the name of the document for this binded schema item.
		/// </summary>
		/// <returns>name of document</returns>
		public string GetDocumentName ()
		{
			string path = bindedField.Path;
			string documentName = null;
			// The search runs backwards, so the nearest enclosing documentType wins. The result is
			// null if there is none.
			SchemaItem[] schemaItems = bindedField.DataSchema.GetElementsByPath (path);

			// find associated document for this field
			for (int i = schemaItems.Length - 1; i >= 0 && documentName == null; i--)
				if (bindedField.DataSchema.IsTypeOf (schemaItems [i], "documentType"))
					documentName = schemaItems [i].Name;

			return documentName;
		}

		/// <summary>
		/// Gets the name of the column.
		/// </summary>
		/// <returns></returns>
		public string GetColumnName ()
		{
			string path = bindedField.Path;
			string name = null;
			SchemaItem[] schemaItems = bindedField.DataSchema.GetElementsByPath (path);
			// The innermost fieldType wins. The result is null if there is none.
			for (int i = schemaItems.Length - 1; i >= 0 && name == null; i--)
				if (bindedField.DataSchema.IsTypeOf (schemaItems [i], "fieldType"))
					name = schemaItems [i].Name;
			return name;
		}

		/// <summary>
		/// Gets the name of the field. Could be the name of the table.
		/// </summary>
		/// <returns></returns>
		public string GetFieldName ()
		{
			string path = bindedField.Path;
			string name = null;
			if (IsFieldColumn ())
			{
				// table field?
				path = path.Substring (0, path.LastIndexOf ('/'));
				SchemaItem[] schemaItems = bindedField.DataSchema.GetElementsByPath (path);
				for (int i = schemaItems.Length - 1; i >= 0 && name == null; i--)
					if (bindedField.DataSchema.IsTypeOf (schemaItems [i], "tableType"))
						name = schemaItems [i].Name;
			}
			else
			{
				// simple field
				SchemaItem[] schemaItems = bindedField.DataSchema.GetElementsByPath (path);
				for (int i = schemaItems.Length - 1; i >= 0 && name == null; i--)
					if (bindedField.DataSchema.IsTypeOf (schemaItems [i], "fieldType"))
						name = schemaItems [i].Name;
			}
			return name;
		}

		/// <summary>
		/// Copies the specified pinned field.
		/// </summary>
		/// <param name="pinnedField">The pinned field.</param>
		/// <exception cref="System.ArgumentNullException">If pinned field is null.</exception>
		public void Copy (PinnedField pinnedField)
		{
			if (pinnedField == null)
			{
				throw new ArgumentNullException ("PinnedField");
			}
			// Values are copied into the existing proxy, so its instance and subscription stay.
			bindedField.Path = pinnedField.BindedField.Path;
			bindedField.RequestRemoveMessage = pinnedField.BindedField.RequestRemoveMessage;
			bindedField.RequestRemoveMode = pinnedField.BindedField.RequestRemoveMode;
		}


		#region ICloneable Members

		public object Clone ()
		{
			return new PinnedField ((SchemaProxy)bindedField.Clone ());
		}

		#endregion

		protected void NotifyPropertyChanged (string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged (this, new PropertyChangedEventArgs (info));
			}
		}

	}
}
