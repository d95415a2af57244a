/*
 * Model objects carry a settable persistence object, and model item types also carry a settable
 * IModelObjectSerializer.
 */
namespace AlraVia.Cafe.Model
{
	#region IModelObject
	public interface IModelObject
	{
		object PersistenceObject { get; set; }
	} // interface IModelObject
	#endregion IModelObject

	#region IModelItemType
	public interface IModelItemType : IModelObject
	{
		AlraVia.Cafe.Model.Serialize.IModelObjectSerializer Serializer {get; set;}
	} // interface IModelItemType
#endregion IModelItemType

} // namespace AlraVia.Cafe.Model
