/*
 * Mirrors a DataSchema as a tree of controllers with two branches: an optional types branch at
 * index 0 and a document model branch built from the children of the root element's base type. A
 * static registry maps base type names to controller classes. CreateSchemaItemController follows
 * an item's BaseType chain until it reaches a registered name. UpdateAll reconciles both branches
 * through the recursive UpdateController. It is triggered by the schema's Updating event, by the
 * property setters here and by item controllers after each edit. A flag turns nested UpdateAll
 * calls into no-ops, and the path helpers convert between controller FullPath values and element
 * paths rooted at the root element's name.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Schema.Design
{
	public class SchemaController : MainController
	{
		/// <summary>
		/// Static, so it is shared by every instance. Registering an existing key replaces the
		/// earlier type.
		/// </summary>
		private static Hashtable registeredControllers = new Hashtable();

		DataSchema dataSchema;
		IController documentModelController;
		IController typesController;

		/// <summary>
		/// These names are base types, not item names. Any item whose BaseType chain reaches one of
		/// them gets the matching controller class.
		/// </summary>
		static SchemaController()
		{
			RegisterController("fieldType", typeof(FieldTypeController));
			RegisterController("documentType", typeof(DocumentTypeController));
			RegisterController("tableType", typeof(TableTypeController));
			RegisterController("tableRowType", typeof(TableRowTypeController));
			RegisterController("fieldGroupType", typeof(FieldGroupTypeController));
			RegisterController("lookupListType", typeof(LookupListTypeController));
		}
		public SchemaController()
			: base()
		{
		}
		public DataSchema DataSchema
		{
			get 
			{
				return dataSchema;
			}
			set
			{
				// Assigning the same schema again does nothing. Otherwise the tree and both branch
				// references are dropped before the new schema is attached, so UpdateAll rebuilds
				// the branches from scratch.
				if (dataSchema == value) return;
				Children.Clear();
				typesController = null;
				documentModelController = null;
				OnCleared();				
				dataSchema = value;
				if (dataSchema == null) return;
				dataSchema.Updating += new EventHandler<EventArgs>(dataSchema_Updating);
				UpdateAll();			
			}
		}

		private void dataSchema_Updating(object sender, EventArgs e)
		{
			UpdateAll();
		}

		/// <summary>
		/// Set for the duration of UpdateAll. Child controllers call UpdateAll during
		/// reconciliation, and this flag stops those calls from starting a second pass.
		/// </summary>
		bool UpdateRecursiveCall;

		bool readOnly;
		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				// showTypes is set through its field rather than the ShowTypes setter, so no
				// branch selection takes place. A read-only view hides the types branch.
				readOnly = value;
				showTypes = !readOnly;
				UpdateAll();
			}
		}

		bool showTypes;
		public bool ShowTypes
		{
			get
			{
				return showTypes;
			}
			set
			{
				// The rebuild runs only when the value changes. Afterwards the branch just shown
				// is selected: the types branch when types are shown, otherwise the document model
				// branch.
				if (showTypes != value)
				{
					showTypes = value;
					UpdateAll();
					if (dataSchema != null)
					{
						if (showTypes)
							OnSelected(typesController);
						else
							OnSelected(documentModelController);
					}
				}
			}
		}

		/// <summary>
		/// A null filter means every type is visible. A non-null filter holds the base type names
		/// an item must descend from.
		/// </summary>
		ArrayList typesFilter;
		public bool ShowOnlyDocuments
		{
			get
			{
				return typesFilter != null;
			}
			set
			{
				if (value && typesFilter == null)
				{
					typesFilter = new ArrayList(1);
					typesFilter.Add("documentType");
				}
				else if (!value && typesFilter != null)
				{
					typesFilter = null;
				}
				UpdateAll();
			}
		}
		
		/// <summary>
		/// Starting with the item itself, each step looks up the type named by BaseType. The item
		/// is visible if any name along that chain matches a filter entry. For example, an item
		/// with BaseType "invoiceType", where "invoiceType" has BaseType "documentType", passes the
		/// "documentType" filter. The walk ends when the lookup returns null.
		/// </summary>
		internal bool IsTypeVisible(SchemaItem item)
		{
			if (typesFilter == null)
				return true;

			foreach (string typeName in typesFilter)
			{
				SchemaItem test = item;
				while (test != null)
				{
					if (test.Name == typeName)
						break;
					test = test.Schema.TypeItems[test.BaseType];
				}
				if (test != null)
					return true;
			}
			return false;

		}

		/// <summary>
		/// The registry is tried on each BaseType in turn. For example, an item with BaseType
		/// "orderType" is unregistered; if TypeItems["orderType"].BaseType is "documentType", a
		/// DocumentTypeController is created. If the chain runs out, an exception is thrown. The
		/// registered class needs a constructor that takes (SchemaController, SchemaItem).
		/// </summary>
		public IController CreateSchemaItemController(SchemaItem schemaItem)
		{
			Type type = null;
			SchemaItem temp = schemaItem;
			while (temp != null && type == null)
			{
				type = (Type)registeredControllers[temp.BaseType];
				temp = dataSchema.TypeItems[temp.BaseType];
			}
			if (type == null)
				throw new Exception(String.Format("Creating designer failed, base type {0} not registered.", schemaItem.BaseType));
			return (IController)Activator.CreateInstance(type, new Object[] { this, schemaItem });
		}

		public static void RegisterController(string baseType, Type type)
		{
			registeredControllers[baseType] = type;
		}

		public IController TypesController
		{
			get
			{
				return typesController;
			}
		}
		public IController DocumentModulController
		{
			get
			{
				return documentModelController;
			}
		}

		public override void OnChildRemoved(IController controller, int index, IController childController)
		{
			base.OnChildRemoved(controller, index, childController);
		}

		/// <summary>
		/// Maps a controller path to an element path: with root "doc", "/DrabeTix.Data/Order/Line"
		/// becomes "/doc/Order/Line". Paths outside that prefix give an empty string.
		/// </summary>
		public string GetElementPath(IController controller)
		{
			string baseName = "/DrabeTix.Data";
			string path = controller.FullPath;
			
			if (!path.StartsWith(baseName))
				return String.Empty;

			path = "/" + dataSchema.RootElement.Name + path.Substring(baseName.Length, path.Length - baseName.Length);
			return path;
		}

		/// <summary>
		/// Reverses GetElementPath. Splitting "/doc/Order/Line" gives "", "doc", "Order", "Line",
		/// so the walk starts at index 2 beneath the document model branch. The result is null once
		/// a segment has no matching child.
		/// </summary>
		public IController SelectElement(string path)
		{
			if (dataSchema == null) return null;

			if (!path.StartsWith("/" + dataSchema.RootElement.Name))
				return null;
			string[] subpaths = path.Split('/');
			IController controller = documentModelController;
			for (int i = 2; i < subpaths.Length && controller != null; i++)
				controller = controller.Children[subpaths[i]];
			return controller;
		}

		public void Select(IController controller)
		{
			OnSelected(controller);
		}

		/// <summary>
		/// Reconciles parentController's children with schemaItems by position and recurses into
		/// each item's children. Controllers are reused where they still hold the same SchemaItem,
		/// so the tree keeps its nodes across updates.
		/// </summary>
		private void UpdateController(SchemaItemCollection schemaItems, IController parentController)
		{
			int i;

			for (int j = 0; j < schemaItems.Count; j++)
			{
				// Items rejected by IsTypeVisible are removed from the collection that was passed
				// in. The j-- keeps the index on the element that slid into the freed slot.
				if (!IsTypeVisible(schemaItems[j]))
					schemaItems.RemoveAt(j--);
			}
			// Children that are not schema item controllers are handed to the parent's
			// MoveDownChild. What that does depends on the parent's override.
			for (int j = 0; j < parentController.Children.Count - 1; j++)
			{
				if (!(parentController.Children[j] is SchemaItemController))
				{
					parentController.MoveDownChild(parentController.Children[j]);
				}
			}
			// At position i the cases are: fewer children, so a new controller is appended; the
			// same name on a different item object, so the controller is replaced; the next child
			// holds this item, so the current child is dropped as deleted; any other mismatch, so
			// a new controller is inserted before the current one. A non-schema child at i also
			// gets a new controller inserted before it. Exceptions for one item are swallowed and
			// that item is skipped.
			for (i = 0; i < schemaItems.Count; i++)
			{
				try
				{
					SchemaItem schemaItem = schemaItems[i];
					SchemaItemController itemController = null;
					// insert new item
					if (parentController.Children.Count <= i)
					{
						itemController = (SchemaItemController)CreateSchemaItemController(schemaItem);
						parentController.Children.Add(itemController);
					}
					// test for insert
					else 
					{
						itemController = parentController.Children[i] as SchemaItemController;
						if (itemController != null)
						{
							if (itemController.SchemaItem != schemaItem)
							{
								if (itemController.SchemaItem.Name == schemaItem.Name)
								{
									parentController.Children.Remove(itemController);
									itemController = (SchemaItemController)CreateSchemaItemController(schemaItem);
									parentController.Children.Insert(i, itemController);
								}
								else if (parentController.Children.Count > i + 1 &&
									parentController.Children[i + 1] is SchemaItemController &&
									((SchemaItemController)parentController.Children[i + 1]).SchemaItem == schemaItem)
								{
									parentController.Children.Remove(itemController);
									itemController = (SchemaItemController)parentController.Children[i];
								}
							}
							if (itemController.SchemaItem != schemaItem)
							{
								itemController = (SchemaItemController)CreateSchemaItemController(schemaItem);
								parentController.Children.Insert(i, itemController);
							}
							if (itemController.Name != schemaItem.Name)
							{
								itemController.Name = schemaItem.Name;
							}
						}
						else
						{
							itemController = (SchemaItemController)CreateSchemaItemController(schemaItem);
							parentController.Children.Insert(i, itemController);
						}
					}
					UpdateController(dataSchema.GetChildren(schemaItem), itemController);
				}
				catch { }
			}
			// Schema item controllers left after the last item have no counterpart and are
			// removed. Other child kinds stay.
			for (int j = i; j < parentController.Children.Count; j++)
			{
				if (parentController.Children[j] is SchemaItemController)
				{
					parentController.Children.RemoveAt(j--);
				}
			}
			// A document type node rebuilds its class tree after its children have been
			// reconciled. The GetTypeItem result is discarded.
			if (parentController is DocumentTypeController)
			{
				DocumentTypeController documentType = parentController as DocumentTypeController;
				documentType.GetTypeItem();
				documentType.CreateClassTree();
			}

		}

		/// <summary>
		/// The types branch is created or removed to match showTypes, and the document model branch
		/// is created once. The catch swallows every exception, so the reentrancy flag is always
		/// reset.
		/// </summary>
		public void UpdateAll()
		{
			if (dataSchema == null) 
				return;

			if (UpdateRecursiveCall) 
				return;
			UpdateRecursiveCall = true;
			try
			{
				if (typesController == null && showTypes)
				{
					typesController = new TypesController(this);
					Children.Insert(0, TypesController);
				}
				else if (typesController != null && showTypes == false)
				{
					Children.Remove(typesController);
					typesController = null;
				}
				if (documentModelController == null)
				{
					documentModelController = new DocumentModelController(this);
					Children.Add(documentModelController);
				}

				if (showTypes)
				{
					SchemaItemCollection schemaItems = new SchemaItemCollection(null);
					// The types branch lists only user-defined types. It leaves out registered
					// base names, rootType, every row type and the listed built-in value types.
					foreach(SchemaItem schemaItem in dataSchema.TypeItems)
					{
						if (!registeredControllers.ContainsKey(schemaItem.Name)
							&& schemaItem.Name != "rootType"
							&& !dataSchema.IsTypeOf(schemaItem, "tableRowType")
							&& schemaItem.Name != "amountType"
							&& schemaItem.Name != "decimalType"
							&& schemaItem.Name != "dateType"
							&& schemaItem.Name != "dateTimeUtcType"
							&& schemaItem.Name != "doubleType"
							&& schemaItem.Name != "int64Type"
							&& schemaItem.Name != "boolType")
							schemaItems.Add(schemaItem);
					}
					UpdateController(schemaItems, typesController);
				}
				UpdateController(dataSchema.TypeItems[dataSchema.RootElement.BaseType].Children, documentModelController);
			}
			catch {}
			
            UpdateRecursiveCall = false;
		}
		
		/// <summary>
		/// Writes the tree to the console depth first, indenting two spaces per level.
		/// </summary>
		public void WriteTree(IController controller, string indent)
		{
			Console.WriteLine("{0}{1}", indent, controller.Name);
			foreach (IController child in controller.Children)
			{
				WriteTree(child, indent + "  ");
			}
		}

		/// <summary>
		/// Empty overrides, so top-level branches cannot be removed or moved through these calls.
		/// </summary>
		public override void RemoveChild(IController childController)
		{
		}
		public override void MoveDownChild(IController childController)
		{
		}
		public override void MoveUpChild(IController childController)
		{
		}
	}
}
