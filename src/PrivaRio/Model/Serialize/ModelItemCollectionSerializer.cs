/*
 * Serializes a collection whose elements are handled by one sub-item serializer, which is
 * registered under its identifier unless null.
 */
namespace AlraVia.Cafe.Model.Serialize
{
    public class ModelItemCollectionSerializer : AbstractModelObjectSerializer
    {
        public ModelItemCollectionSerializer(string identifier, IModelObjectSerializer subItemSerializer) : base(identifier)
        {
            if (subItemSerializer != null)
            {
                AddSerializer(subItemSerializer);
            }
        }
    }
}
