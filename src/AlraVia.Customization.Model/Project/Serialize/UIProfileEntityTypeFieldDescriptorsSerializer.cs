/*
 * Builds and saves the descriptor collection of an entity-type field. Load asks the
 * "FieldDescriptor" serializer for a fresh descriptor for each of the "New", "Edit" and "Inspect"
 * form types and adds every non-null result. Save hands each of the field's descriptors back to
 * that same serializer.
 */
using AlraVia.Cafe.Core;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Event;
using AlraVia.Cafe.Project;
using AlraVia.Cafe.Config;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
    public class UIProfileEntityTypeFieldDescriptorsSerializer : ModelItemCollectionSerializer
    {
        public UIProfileEntityTypeFieldDescriptorsSerializer()
            : base("FieldDescriptors", new UIProfileEntityTypeFieldDescriptorSerializer())
        {
        }

        #region IAttributeSerializer Members
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            IModelObjectSerializer serializer = GetSerializer("FieldDescriptor");
            IModelItemCollectionInternal col = item as IModelItemCollectionInternal;
            EntityTypeFieldEx field = parentItem as EntityTypeFieldEx;
            EntityTypeFieldDescriptorEx fieldDescriptor = null;

            // Passing null as the item makes the descriptor serializer create a new descriptor,
            // and the string becomes its form type. The three calls fix the collection order as
            // New, Edit, Inspect.
            fieldDescriptor = serializer.Load(null, field, "New") as EntityTypeFieldDescriptorEx;
            if (fieldDescriptor != null)
                col.Add(fieldDescriptor);

            fieldDescriptor = serializer.Load(null, field, "Edit") as EntityTypeFieldDescriptorEx;
            if (fieldDescriptor != null)
                col.Add(fieldDescriptor);

            fieldDescriptor = serializer.Load(null, field, "Inspect") as EntityTypeFieldDescriptorEx;
            if (fieldDescriptor != null)
                col.Add(fieldDescriptor);

            return item;
        }

        public override object Save(object item, object parentPersistentObject)
        {
            IModelItemCollectionInternal col = item as IModelItemCollectionInternal;
            // Walks up through ParentItem pairs from collection to field, tab and profile. The
            // profile is passed as parentPersistentObject, which the descriptor serializer's Save
            // does not read.
            EntityTypeFieldEx field = col.ParentItem as EntityTypeFieldEx;
            EntityTypeTabEx tab = field.ParentItem.ParentItem as EntityTypeTabEx;
            UIProfileEx uiprofile = tab.ParentItem.ParentItem as UIProfileEx;
            IModelObjectSerializer serializer = GetSerializer("FieldDescriptor");

            foreach (IFieldDescriptor child in field.FieldDescriptors)
                serializer.Save(child, uiprofile);

            return null;
        }
        #endregion
    }
}
