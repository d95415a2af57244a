/*
 * Builds and saves the set of per-form descriptors for one field of an entity container type tab.
 * Load ignores the persistence data and asks the FieldDescriptor serializer for one new descriptor
 * per form type. Save walks up to the UI profile and lets that serializer write each descriptor of
 * the field.
 */
using AlraVia.Cafe.Model;

using SER = AlraVia.Cafe.Model.Serialize;

using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Enumerations;

using AlraVia.Customization.Lib.Constants.Profile;

using WS = AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public class UIProfileEntityContainerTypeFieldDescriptorsSerializer : SER.ModelItemCollectionSerializer
	{
		public UIProfileEntityContainerTypeFieldDescriptorsSerializer()
			: base("FieldDescriptors", new UIProfileEntityContainerTypeFieldDescriptorSerializer())
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			SER.IModelObjectSerializer itemSerializer = this.GetSerializer("FieldDescriptor");
			IModelItemCollectionInternal loadedItem = item as IModelItemCollectionInternal;

			#region do not check persistence object structure:
			WS.EntityContainerTypeFieldEx fieldEx = parentItem as WS.EntityContainerTypeFieldEx;
			WS.EntityContainerTypeFieldDescriptorEx result;



			// Query, Hitlist and VersionHistory are loaded in that order. Each gets a null item,
			// so a new descriptor is created, and the form type name as persistence object; a null
			// result is skipped.
			result = itemSerializer.Load(null, fieldEx, WS.UIProfileEntityContainerTypeFormType.Query.ToString()) as WS.EntityContainerTypeFieldDescriptorEx;
			if (result != null)
			{
				loadedItem.Add(result);
			}

			result = itemSerializer.Load(null, fieldEx, WS.UIProfileEntityContainerTypeFormType.Hitlist.ToString()) as WS.EntityContainerTypeFieldDescriptorEx;
			if (result != null)
			{
				loadedItem.Add(result);
			}

			result = itemSerializer.Load(null, fieldEx, WS.UIProfileEntityContainerTypeFormType.VersionHistory.ToString()) as WS.EntityContainerTypeFieldDescriptorEx;
			if (result != null)
			{
				loadedItem.Add(result);
			}
			#endregion

			return item;
		}

		public override object Save(object item, object parentPersistentObject)
		{
			IModelItemCollectionInternal uiProfileFieldDescriptors = item as IModelItemCollectionInternal;

			WS.EntityContainerTypeFieldEx fieldEx = ((IModelItem)uiProfileFieldDescriptors).ParentItem as WS.EntityContainerTypeFieldEx;
			// The collection's parent is the field, the field's grandparent is the tab, and the
			// tab's grandparent is the UI profile.
			WS.EntityContainerTypeTabEx tabEx = fieldEx.ParentItem.ParentItem as WS.EntityContainerTypeTabEx;
			WS.UIProfileEx uiProfileEx = tabEx.ParentItem.ParentItem as WS.UIProfileEx;

			SER.IModelObjectSerializer fieldDescriptorSerializer = GetSerializer("FieldDescriptor");
			foreach (IFieldDescriptor fieldDescEx in fieldEx.FieldDescriptors)
			{
				// The profile is passed as parent persistence object, which the descriptor Save
				// does not use; null is returned.
				fieldDescriptorSerializer.Save(fieldDescEx, uiProfileEx);
			}

			return null;
		}
	}
}
