/*
 * Drives a tree node for a fieldGroupType schema item by supplying its icon, its bitmap and a
 * context menu. The menu's Add submenu lists the simple field types allowed in a field group.
 * Choosing one adds a child element through CreateNewElement and then asks the main controller to
 * start renaming it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design.Resources;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public class FieldGroupTypeController : SchemaItemController
    {
        public FieldGroupTypeController(IMainController mainController)
            : base(mainController)
        { 
        }


        public FieldGroupTypeController(IMainController mainController, SchemaItem schemaItem)
            : base(mainController, schemaItem)
        {
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                // Loaded on first access and cached in the inherited icon field.
                if (this.icon == null)
                {
                    this.icon = Locale.LookupListTypeControllerIcon;
                }
                return this.icon;
            }
        }
        public override object GetBitmap()
        {
            return Locale.lookupListBitmap;
        }

        public override string TypeName
        {
            get { return "fieldGroupType"; }
        }

        public override ContextMenu ContextMenu
        {
            get
            {
                SchemaController schemaController = (SchemaController)this.mainController;
                // A read-only schema gets no context menu.
                if (schemaController.ReadOnly)
                    return null;

                // Starts from an empty menu rather than the base menu, so Add is the only entry
                // offered.
                ContextMenu cm = new ContextMenu();

                MenuItem miAdd = new MenuItem("&Add");

                SchemaItemCollection overflow = schemaController.DataSchema.CollectTypesResultingInAnOverflow(null, this.schemaItem.BaseType);

                List<Type> fieldTypes = new List<Type>(DataPool.RegisteredDataTypes);
                // Field is moved to the front of the list. It must be registered, or IndexOf
                // yields -1 and RemoveAt throws.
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
                            // Only non-complex, non-hidden types with either no parent type or the
                            // fieldGroupType parent are offered.
                            if ((fieldParameter.ParentType == null) || (fieldParameter.ParentType == "fieldGroupType"))
                            {
                                if (!fieldParameter.Hidden)
                                {
                                    MenuItem miChildItem = new MenuItem(fieldParameter.XmlName, new EventHandler(menuItemAdd_Click));
                                    miAdd.MenuItems.Add(miChildItem);

                                    // A single separator follows the first entry, Field, keeping
                                    // it apart from the other types.
                                    if (miAdd.MenuItems.Count == 1)
                                        miAdd.MenuItems.Add("-");
                                }
                            }
                        }
                    }
                }

                cm.MenuItems.Add(miAdd);

                return cm;
            }
        }

        void menuItemAdd_Click(object sender, EventArgs e)
        {
            string fieldName = ((MenuItem)sender).Text;
            // The menu text is the XmlName of the field type to add; renaming of the new child
            // starts right away.
            IController childController = CreateNewElement(fieldName);
            // Start renaming of added controller
            mainController.OnRenaming(childController);
        }
    }
}
