/*
 * Loads and saves one field of an entity container type in a UI profile. Load creates a field from
 * its identifier string when none is given, with undefined field type, no tab and the given
 * collection as parent. Save passes the field's descriptors to the registered FieldDescriptors
 * serializer together with the sub-object the base class returns for that name.
 */
using AlraVia.Cafe.Model;

using SER = AlraVia.Cafe.Model.Serialize;

using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Enumerations;

using WS = AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public class UIProfileEntityContainerTypeFieldSerializer : SER.AbstractModelObjectSerializer
	{
		public UIProfileEntityContainerTypeFieldSerializer()
			: base("Field")
		{

			this.AddSerializer(new UIProfileEntityContainerTypeFieldDescriptorsSerializer());
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			WS.EntityContainerTypeFieldEx result = item as WS.EntityContainerTypeFieldEx;
			IModelItemCollectionInternal modelItemCollection = parentItem as IModelItemCollectionInternal;
			string fieldIdentifier = persistenceObject as string;
			if (result == null)
			{
				result = new WS.EntityContainerTypeFieldEx(fieldIdentifier, FieldType.undefined, ModelItemState.NEW, (IEntityContainerTypeTab)null);
				result.ParentItem = (IModelItem)modelItemCollection;
			}

			return result;
		}

		public override object Save(object item, object parentPersistentObject)
		{
			WS.EntityContainerTypeFieldEx modelObject = item as WS.EntityContainerTypeFieldEx;
			SER.IModelObjectSerializer uiProfileFieldDescriptorsSerializer = GetSerializer("FieldDescriptors");
			object uiProfileFieldDescriptorsPersistenceObject = GetPersistenceSubObject(modelObject, "FieldDescriptors");

			// Nothing is written here directly; all profile settings come from the descriptors,
			// and null is returned.
			uiProfileFieldDescriptorsSerializer.Save(modelObject.FieldDescriptors, uiProfileFieldDescriptorsPersistenceObject);

			return null;
		}

	}
}
