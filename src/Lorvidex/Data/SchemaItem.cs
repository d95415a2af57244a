using System;
using System.Xml;

using Microsoft.Practices.Unity;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml.Schema;

using DalmeVia.Common;

namespace Lorvidex.Data
{
	/// <summary>
	/// The describes a Schema Element.
	/// </summary>
	public class SchemaItem : ViewModel
	{
        SchemaItems fieldTypes = null;
        SchemaItems documentTypes = null;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public SchemaItem (IUnityContainer services, DrabeTix.Data.Xml.Schema.SchemaItem schemaItem, SchemaItem parent)
			: base (services, parent)
		{
			this.InnerSchemaItem = schemaItem;
            this.State = ViewModelState.Ready;
		}

		/// <summary>
		/// Returns the inner DrabeTix.Data.Xml.Schema.SchemaItem.
		/// </summary>
		public DrabeTix.Data.Xml.Schema.SchemaItem InnerSchemaItem { get; private set; }

		/// <summary>
		/// Returns the name of the item.
		/// </summary>
		public String Name
		{
			get { return InnerSchemaItem.Name; }
		}

		/// <summary>
		/// Returns the name of the item.
		/// </summary>
		public String Caption
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Returns the DataSchema of the modelled schema element.
		/// </summary>
		public DataSchema DataSchema
		{
			get { return InnerSchemaItem.Schema; }
		}

		public ISchemaService SchemaService
		{
			get { return this.Services.Resolve<ISchemaService>(); }
		}

		/// <summary>
		/// Returns the collection of the FieldTypes available for teh modelled schema element.
		/// </summary>
		public SchemaItems FieldTypes
		{
			get
			{
				// Both type lists are built once on first access and then cached. Later schema
				// changes are not picked up.
				if (this.DataSchema == null)
					return null;

                if (fieldTypes != null)
                    return fieldTypes;

                fieldTypes = new SchemaItems();
				foreach (DrabeTix.Data.Xml.Schema.SchemaItem typeItem in DataSchema.GetChildren (this.InnerSchemaItem))
				{
					//Ignore the document types
					if (!DataSchema.IsTypeOf (typeItem, "documentType"))
					{
						// Table types are checked before field types, so a table type always
						// becomes a TableTypeDescriptor.
						if (DataSchema.IsTypeOf(typeItem, "tableType"))
						{
							fieldTypes.Add(new TableTypeDescriptor(Services, typeItem, this));
						}
						else if (DataSchema.IsTypeOf (typeItem, "fieldType"))
						{
							fieldTypes.Add (new FieldTypeDescriptor (Services, typeItem, this));
						}
					}
				}
				return fieldTypes;
			}
		}

		/// <summary>
		/// Returns the collection of the DocumentTypes available for teh modelled schema element.
		/// </summary>
		public SchemaItems DocumentTypes
		{
			get
			{
				if (this.DataSchema == null)
					return null;

                if (documentTypes != null)
                    return documentTypes;

                documentTypes = new SchemaItems();
				foreach (DrabeTix.Data.Xml.Schema.SchemaItem typeItem in DataSchema.GetChildren (this.InnerSchemaItem))
				{
					//Take only the document types
					if (DataSchema.IsTypeOf (typeItem, "documentType"))
					{
						documentTypes.Add(new DocumentTypeDescriptor(Services, typeItem, this));
					}
				}
				return documentTypes;
			}
		}

		/// <summary>
		/// Returns the application absolute path of the modelled schema element.
		/// </summary>
		public static String GetPath (ViewModel viewModel)
		{
			if (viewModel == null)
			{
				return String.Empty;
			}

			String name1 = String.Empty;
			ViewModel parent = viewModel.Parent;

			if (viewModel is TableBusinessRow)
			{
				TableBusinessRow row = (TableBusinessRow)viewModel;
				name1 = "row";
				// Rows and fields climb to their parent field when they have one, and to their
				// view-model parent otherwise.
				parent = ((row.ParentField != null) ? (ViewModel)row.ParentField : (ViewModel)row.Parent);
			}
			else if (viewModel is BusinessField)
			{
				BusinessField field = viewModel as BusinessField;
				name1 = field.Name;
				parent = ((field.ParentField != null) ? (ViewModel)field.ParentField : (ViewModel)field.Parent);
			}
			else if (viewModel is BusinessDocument)
			{
				name1 = ((BusinessDocument)viewModel).Name;
			}

			// A document name gets no leading slash, so the path starts with the document name
			// itself.
			if (String.IsNullOrEmpty(name1) == false && (viewModel is BusinessDocument) == false)
			{
				name1 = "/" + name1;
			}
			return SchemaItem.GetPath (parent) + name1;
		}
	}

	/// <summary>
	/// This class represents the base class for all kinds of field type describing items.
	/// </summary>
	public class FieldTypeDescriptor : SchemaItem
	{
		public FieldTypeDescriptor (IUnityContainer services, DrabeTix.Data.Xml.Schema.SchemaItem schemaItem, SchemaItem parent)
			: base (services, schemaItem, parent)
		{
		}
	}

	/// <summary>
	/// used to gather informations about available schema element.
	/// </summary>
	public class SchemaItems : System.Collections.ObjectModel.ObservableCollection<SchemaItem>
	{
		/// <summary>
		/// Returns the schema item denoted by the specified name. 
		/// </summary>
		/// <param name="name">The name of the schema item.</param>
		/// <returns>The schema item.</returns>
		public SchemaItem this[String name]
		{
			get
			{
				foreach (var item in this)
				{
					if (name == item.Name)
					{
						return item;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the index of the denoted item. Return -1 if not found.
		/// </summary>
		/// <param name="name">The name of the schema item.</param>
		/// <returns>The index.</returns>
		public Int32 IndexOf (String name)
		{
			int index = 0;
			foreach (var item in this)
			{
				// A null name argument returns -1. An item whose Name is null throws here.
				if (item.Name.Equals (name))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Returns true if the denoted item is found.
		/// </summary>
		/// <param name="name">The name of the schema item.</param>
		/// <returns>True if found.</returns>
		public bool Contains (String name)
		{
			return this.IndexOf(name) != -1;
		}
	}
}
