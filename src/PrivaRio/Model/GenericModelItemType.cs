using AlraVia.Cafe.Model;
using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Summary description for GenericModelItemType.
	/// </summary>
	public class GenericModelItemType : IModelItemType, IModelObject
	{
		public GenericModelItemType()
		{
		}


        /// <summary>
        /// IModelItemSerializer used to serialize Model Items of this type
        /// </summary>
        private AlraVia.Cafe.Model.Serialize.IModelObjectSerializer serializer;



        public object PersistenceObject
        {
			get;
        	set;
		}

        /// <summary>
        /// The serializer is stored as given, and nothing here builds a default.
        /// </summary>
        public AlraVia.Cafe.Model.Serialize.IModelObjectSerializer Serializer
        {
            get { return serializer; }
            set { serializer = value; }
        }

	}
}
