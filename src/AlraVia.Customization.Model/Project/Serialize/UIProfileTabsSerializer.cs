/*
 * Loads and saves a UI profile's tab collection through two registered child serializers, one for
 * entity type tabs and one for entity container type tabs. Load reads tab identifiers from the
 * parent UIProfileEx for each setting type and builds one tab per identifier into the collection.
 * Save walks the profile's Tabs and hands each tab to the child serializer matching its interface,
 * passing the profile as the persistence parent.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
    public class UIProfileTabsSerializer : ModelItemCollectionSerializer
    {
        public UIProfileTabsSerializer()
            : base("Tabs", null)
        {
            // Both serializers are registered here and looked up by name in Load and Save, so
            // those lookups depend on these registrations.
            AddSerializer(new UIProfileEntityTypeTabSerializer());
            AddSerializer(new UIProfileEntityContainerTypeTabSerializer());
        }

        /// <summary>
        /// parentItem must be a UIProfileEx and item a collection supporting internal Add. Entity
        /// type tabs are added before container type tabs, which gives the collection its order.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            IModelObjectSerializer serializer = null;
            IModelItemCollectionInternal collection = item as IModelItemCollectionInternal;
            UIProfileEx uiProfileEx = parentItem as UIProfileEx;

            // EntityTypeTab
            serializer = GetSerializer("EntityTypeTab");
            foreach (string id in uiProfileEx.GetProfileIdentifiers(SettingType.EntityTypeTabSetting))
            {
                // The identifier is passed as context with the collection as parent, and the child
                // serializer builds the tab from it.
                EntityTypeTabEx ette = serializer.Load(null, collection, id) as EntityTypeTabEx;
                collection.Add(ette);
            }

            // EntityContainerTypeTab
            serializer = GetSerializer("EntityContainerTypeTab");
            foreach (string id in uiProfileEx.GetProfileIdentifiers(SettingType.EntityContainerTypeTabSetting))
            {
                EntityContainerTypeTabEx ectte = serializer.Load(null, collection, id) as EntityContainerTypeTabEx;
                collection.Add(ectte);
            }
            
            return item;
        }

        public override object Save(object item, object parentPersistentObject)
        {
            IModelItemCollectionInternal collection = item as IModelItemCollectionInternal;
            UIProfileEx uiProfileEx = collection.ParentItem as UIProfileEx;
            IModelObjectSerializer entityTypeTabSerializer = GetSerializer("EntityTypeTab");
            IModelObjectSerializer entityContainerTypeTabSerializer = GetSerializer("EntityContainerTypeTab");

            // Iterates the profile's Tabs rather than the passed collection, and a tab that is
            // neither interface is not saved.
            foreach (ITab tab in uiProfileEx.Tabs)
            {
                if (tab is IEntityTypeTab)
                {
                    entityTypeTabSerializer.Save(tab, uiProfileEx);
                }
                else if (tab is IEntityContainerTypeTab)
                {
                    entityContainerTypeTabSerializer.Save(tab, uiProfileEx);
                }
            }

            return item;
        }
    }
}
