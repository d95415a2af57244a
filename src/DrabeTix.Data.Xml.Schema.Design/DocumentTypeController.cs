/*
 * Drives a tree node for a documentType schema item in the designer: its icon, its bitmap, its
 * context menu and the handlers behind that menu. The menu's New submenu creates a derived complex
 * type through NewElementDialog and adds an element of it. The Add submenu adds either a simple
 * field or an element of an existing document, table, field group or lookup list type, and each
 * add then asks the main controller to start renaming the new child. Class paths live on the item
 * returned by GetTypeItem, and a Classes subtree of ClassController children is built from them
 * only after Show Classes clears HideClasses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using System.Xml;
using System.Xml.Schema;
using DrabeTix.Data.Xml.Schema.Design.Properties;
using DrabeTix.Data.Xml.Classes;
using System.Drawing;
using DrabeTix.Data.Xml.Schema.Design.Resources;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public class DocumentTypeController : SchemaItemController, IClassController
    {
        /// <summary>
        /// Starts true in both constructors, so CreateClassTree does nothing until the Show Classes
        /// menu item clears it.
        /// </summary>
        bool hideClasses;
        
        public DocumentTypeController(IMainController mainController)
            : base(mainController)
        {
            this.hideClasses = true; 
        }

        public DocumentTypeController(IMainController mainController, SchemaItem schemaItem)
            : base(mainController, schemaItem)
        {
            this.hideClasses = true;
        }

        public bool HideClasses
        {
            get { return hideClasses; }
            // Every assignment, even of an unchanged value, asks the schema controller to refresh
            // the whole tree; the main controller must be a SchemaController or the cast throws.
            set
            {
                hideClasses = value;
                ((SchemaController)this.MainController).UpdateAll();
            }
        }

        public List<string> Classes
        {
            get
            {
                // Fetched from the type item on each access rather than cached in this controller.
                return GetTypeItem().Classes;
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                // Loaded from resources on first access and then served from the inherited icon
                // field.
                if (this.icon == null)
                {
                    this.icon = Resources.Locale.DocumentTypeControllerIcon;
                }
                return this.icon;
            }
        }
        public override object GetBitmap()
        {
            return Resources.Locale.documentBitmap;
        }

        /// <summary>
        /// Adds the type item's class paths under a single Classes child. The first existing
        /// ClassController child is reused, so a repeated call does not create a second Classes
        /// node.
        /// </summary>
        public void CreateClassTree()
        {
            if (!HideClasses)
            {
                ClassController classController = null;
                bool found = false;
                foreach (IController controller in this.Children)
                {
                    if (controller is ClassController)
                    {
                        found = true;
                        classController = (ClassController)controller;
                        break;
                    }
                }
                if (!found)
                {
                    classController = new ClassController(this.MainController, this, this, "Classes", true);
                    classController.Name = "Classes";
                    this.Children.Add(classController);
                }

                foreach (string path in Classes)
                {
                    string p = path;
                    // Strips a leading type-name segment so paths are relative to the Classes
                    // node: for a type named Order, Order.Header.Main becomes Header.Main, while
                    // Header.Main is passed as is.
                    if (path.Contains(".") && path.StartsWith(this.GetTypeItem().Name))
                        p = p.Substring(p.IndexOf(".") + 1);

                    classController.AddClass(p);
                }
            }
        }

        public override ContextMenu ContextMenu
        {
            get
            {
                SchemaController schemaController = (SchemaController)this.mainController;
                // A read-only schema gets no context menu at all.
                if (schemaController.ReadOnly)
                    return null;

                // Builds on the base menu, then appends a separator followed by this type's own
                // New, Add and Show Classes entries.
                ContextMenu cm = base.ContextMenu;
                cm.MenuItems.Add(new MenuItem("-"));

                MenuItem miNewElement = new MenuItem(Properties.Resources.DocumentTypeController_NewContextMenu_New);

                // New lists the registered complex types whose FieldParameterAttribute is not
                // hidden and has either no parent type or the documentType parent. The item text
                // is the XmlName, which menuItemNewType_Click later switches on.
                foreach (Type type in DataPool.RegisteredDataTypes)
                {
                    object[] attr = type.GetCustomAttributes(typeof(FieldParameterAttribute), false);
                    if (attr.Length > 0)
                    {
                        FieldParameterAttribute fieldParameter = (FieldParameterAttribute)attr[0];
                        if (fieldParameter.IsComplexType)
                            if ((fieldParameter.ParentType == null) || (fieldParameter.ParentType == "documentType"))
                                if (!fieldParameter.Hidden)
                                    miNewElement.MenuItems.Add(new MenuItem(fieldParameter.XmlName, new EventHandler(menuItemNewType_Click)));
                    }
                }
                cm.MenuItems.Add(miNewElement);

                MenuItem miAdd = new MenuItem(Properties.Resources.DocumentTypeController_NewContextMenu_Add);
                // For an element, the referenced type is its base type; otherwise the item itself
                // is the type.
                string typeName = (this.schemaItem is ElementItem) ? this.schemaItem.BaseType : this.schemaItem.Name;
                // Existing types that the schema reports as leading to an overflow for this type
                // are left out of the Add lists below.
                SchemaItemCollection overflow = schemaController.DataSchema.CollectTypesResultingInAnOverflow(null, typeName);

                List<Type> fieldTypes = new List<Type>(DataPool.RegisteredDataTypes);
                // Moves Field to the front of the list. Field must be registered, since otherwise
                // IndexOf returns -1 and RemoveAt throws.
                fieldTypes.RemoveAt(fieldTypes.IndexOf(typeof(Field)));
                fieldTypes.Insert(0, typeof(Field));

                foreach (Type type in fieldTypes)
                {
                    object[] attr = type.GetCustomAttributes(typeof(FieldParameterAttribute), false);
                    if (attr.Length > 0)
                    {
                        FieldParameterAttribute fieldParameter = (FieldParameterAttribute)attr[0];
                        if (!fieldParameter.IsComplexType)
                        {
                            if ((fieldParameter.ParentType == null) || (fieldParameter.ParentType == "documentType"))
                            {
                                if (!fieldParameter.Hidden)
                                {
                                    MenuItem miChildItem = new MenuItem(fieldParameter.XmlName, new EventHandler(menuItemAdd_Click));
                                    miAdd.MenuItems.Add(miChildItem);

                                    // A separator is inserted once, right after the first entry,
                                    // which is Field. From then on the count is at least 2, so
                                    // Field sits alone above the other simple types.
                                    if (miAdd.MenuItems.Count == 1)
                                        miAdd.MenuItems.Add("-");
                                }
                            }
                        }
                    }
                }

                // Separates the simple field types from the existing named types appended next,
                // grouped in the order document, table, field group, lookup list.
                miAdd.MenuItems.Add("-");

                // add all documentTypes
                foreach (TypeItem typeItem in schemaController.DataSchema.GetTypesOf("documentType"))
                {
                    if (!overflow.Contains(typeItem))
                    {
                        MenuItem miItem = new MenuItem(typeItem.Name, new EventHandler(menuItemAdd_Click));
                        miAdd.MenuItems.Add(miItem);
                    }
                }

                // add all tableTypes
                foreach (TypeItem typeItem in schemaController.DataSchema.GetTypesOf("tableType"))
                {
                    if (!overflow.Contains(typeItem))
                    {
                        MenuItem miItem = new MenuItem(typeItem.Name, new EventHandler(menuItemAdd_Click));
                        miAdd.MenuItems.Add(miItem);
                    }
                }

                // add all fieldGroupTypes
                foreach (TypeItem typeItem in schemaController.DataSchema.GetTypesOf("fieldGroupType"))
                {
                    if (!overflow.Contains(typeItem))
                    {
                        MenuItem miItem = new MenuItem(typeItem.Name, new EventHandler(menuItemAdd_Click));
                        miAdd.MenuItems.Add(miItem);
                    }
                }

                // add all lookupListTypes
                foreach (TypeItem typeItem in schemaController.DataSchema.GetTypesOf("lookupListType"))
                {
                    if (!overflow.Contains(typeItem))
                    {
                        MenuItem miItem = new MenuItem(typeItem.Name, new EventHandler(menuItemAdd_Click));
                        miAdd.MenuItems.Add(miItem);
                    }
                }

                cm.MenuItems.Add(miAdd);
                cm.MenuItems.Add(new MenuItem("-"));
                // This entry is added on every build of the menu, whatever the current value of
                // HideClasses.
                cm.MenuItems.Add(new MenuItem("Show Classes", new EventHandler(menuItemAddClass_Click)));
                return cm;
            }
        }


        public override string TypeName
        {
            get { return "documentType"; }
        }

        protected void menuItemNewType_Click(object sender, EventArgs e)
        {
            string fieldName = ((MenuItem)sender).Text;
            NewElementDialog dialog = new NewElementDialog(this, fieldName);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                SchemaItemController controller = null;
                // The menu text chooses which kind of controller creates the derived type. Text
                // matching none of the four cases leaves controller null, so nothing is added even
                // after OK.
                switch (fieldName)
                {
                    case "documentType":
                        // A throwaway controller of the chosen kind is used only to call
                        // NewDerivedType. The returned controller's Name is then passed with the
                        // dialog's element name to CreateNewElement.
                        controller = new DocumentTypeController(mainController).NewDerivedType(dialog.TypeName);
                        break;
                    case "tableType":
                        controller = new TableTypeController(mainController).NewDerivedType(dialog.TypeName);
                        break;
                    case "fieldGroupType":
                        controller = new FieldGroupTypeController(mainController).NewDerivedType(dialog.TypeName);
                        break;
                    case "lookupListType":
                        controller = new LookupListTypeController(mainController).NewDerivedType(dialog.TypeName);
                        break;
                }

                if (controller != null)
                {
                    IController childController = CreateNewElement(dialog.ElementName, controller.Name);
                    // Start renaming of added controller
                    mainController.OnRenaming(childController);
                }
            }
        }

        protected void menuItemAdd_Click(object sender, EventArgs e)
        {
            string fieldName = ((MenuItem)sender).Text;
            // The clicked text is either a simple field XmlName or the name of an existing type,
            // and is passed unchanged to CreateNewElement.
            IController childController = CreateNewElement(fieldName);
            // Start renaming of added controller
            mainController.OnRenaming(childController);
        }

        protected void menuItemChangeType_Click(object sender, EventArgs e)
        {
            // The menu text becomes the new base type, and the whole tree is refreshed afterwards.
            this.schemaItem.BaseType = ((MenuItem)sender).Text;
            ((SchemaController)this.mainController).UpdateAll();
        }

        protected void menuItemAddClass_Click(object sender, EventArgs e)
        {
            // HideClasses must be cleared first, because CreateClassTree returns at once while it
            // is true; the setter also refreshes the tree.
            HideClasses = false;
            CreateClassTree();
        }

        /// <summary>
        /// Creates a ClassController child named className, records its class path on the schema
        /// item, refreshes the tree and returns the new node.
        /// </summary>
        public IController CreateNewClass(string className)
        {
            SchemaItem item = GetTypeItem();

            ClassController controller = new ClassController(this.mainController, this, this, className, true);
            this.Children.Add(controller);
            this.SchemaItem.OnClassAdded(controller.GetClassPath());

            ((SchemaController)this.MainController).UpdateAll();

            return controller;
        }

        public void RenameClass(string oldName, string newName, string path)
        {
            SchemaItem item = GetTypeItem();
            // Renaming is delegated to the type item and, unlike RemoveClass, is not followed by a
            // refresh here.
            item.RenameClass(oldName, newName, path);
        }

        public void RemoveClass(string path)
        {
            SchemaItem item = GetTypeItem();
            // The type item drops the path, then the whole tree is refreshed.
            item.RemoveClass(path);
            ((SchemaController)this.MainController).UpdateAll();
        }

        public void AddClass(string path)
        {
            SchemaItem item = GetTypeItem();
            // No refresh follows, so a caller that needs the tree redrawn must trigger it.
            item.AddClass(path);
        }
    }
}
