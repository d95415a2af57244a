/*
 * Creates a UI profile's navigation item and fills the list of entity-container tabs it shows. The
 * navigation serializer creates the UIProfileNavigation and owns the container-types collection
 * serializer. That collection serializer reads the profile's containerTypes setting and resolves
 * each identifier to a tab already in the profile's Tabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Core;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Constants;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Event;
using AlraVia.Cafe.Project;
using AlraVia.Cafe.Config;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{

    public class UIProfileNavigationEntityContainerTypesSerializer : ModelItemCollectionSerializer
    {
         public UIProfileNavigationEntityContainerTypesSerializer()
            : base("EntityContainerTypeTabs", null)
        {
        }

        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            UIProfileNavigation navigation = parentItem as UIProfileNavigation;
            IModelItemCollectionInternal col = item as IModelItemCollectionInternal;
            UIProfileEx uiProfile = navigation.ParentItem as UIProfileEx;
            IDictionary<String, Object> profileSettings = uiProfile.ProfileSettings;

            // Read with an empty setting type name; the result is iterated as a list of string
            // identifiers.
            IList lstContainerTypes = UIProfileXmlSerializer.GetProfileSetting(profileSettings, "", APPSetting.containerTypes) as IList;

            foreach (String identifier in lstContainerTypes)
            {
                // Only tabs implementing IEntityContainerTypeTab match, so the profile's tabs must
                // be loaded before this runs. Identifiers with no such tab are skipped, and the
                // collection receives the same tab objects held in uiProfile.Tabs.
                ITab tab = uiProfile.Tabs.GetItemByIdentifier(identifier, typeof(IEntityContainerTypeTab)) as ITab;
                if (tab != null)
                {
                    col.Add(tab as IModelItem);
                }
            }

            return item;
        }
    }

    public class UIProfileNavigationSerializer : AbstractModelObjectSerializer
    {
        public UIProfileNavigationSerializer()
            : base("Navigation")
        {
            AddSerializer(new UIProfileNavigationEntityContainerTypesSerializer());
        }

        #region IAttributeSerializer Members
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            UIProfileNavigation navigation = item    as UIProfileNavigation;
            // parentItem is the owning profile, and the new navigation is attached to it.
            UIProfileEx uiProfile = parentItem as UIProfileEx;

            if (navigation == null)
            {
                // A new navigation is created in state New, parented to the profile and marked
                // Connected; an existing item is returned as is.
                navigation = new UIProfileNavigation(uiProfile, ModelItemState.New);
                navigation.ParentItem = parentItem as IModelItem;
                navigation.Connected = true;
            }

            return navigation;
        }
        #endregion
    }
} // namespace AlraVia.Customization.Model.Project.Serialize
