/*
 * Converts between model items and persistence objects: Load and Import take a persistence object,
 * and Save takes a model item and a parent persistence object. GetSerializer returns another
 * serializer by identifier string.
 */
namespace AlraVia.Cafe.Model.Serialize
{
	using AlraVia.Cafe.Model;

	#region IModelObjectSerializer
	public interface IModelObjectSerializer
	{
		string Identifier { get; set; }
		IModelObjectSerializer GetSerializer(string identifier);
		object GetPersistenceSubObject(object modelObject, string attributeName);
		object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context);
		IModelItem Import(IModelItem item, IModelItem parentItem, object persistenceObject);
		object Save(object modelItem, object parentPersistentObject);
	} // interface IModelObjectSerializer
	#endregion IModelObjectSerializer

} // namespace AlraVia.Cafe.Model.Serialize
