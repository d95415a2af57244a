/*
 * InputValidationEx is an entity project part that holds a collection of input validators, which
 * are loaded through the type's serializer. Each constructor sets the serializer on ItemType when
 * none is set, before any attribute is read.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Cafe.Util;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
	public class InputValidationEx : EntityProjectPart, IInputValidation
	{
		public InputValidationEx()
		{
			Init();
		}

		/// <summary>
		/// A new entity is built from the identifier alone; the base class receives a fixed type
		/// name, file name and content type.
		/// </summary>
		public InputValidationEx(string identifier) :
			base(identifier, "nordaza.Customization:InputValidation", "data.xml", "text/xml")
		{
			Init();
		}

		public InputValidationEx(WSEntity wsEntity) :
			base(wsEntity)
		{
			Init();
		}

		private void Init()
		{
			if(ItemType.Serializer == null)
				ItemType.Serializer = new InputValidationSerializer();
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// Validators are keyed by their model item identifier and persisted as sub-entities.
			AddGenericModelItemCollectionAttribute(attributeCollection, "InputValidators", typeof(IInputValidator), PersistenceMode.PersistentSubEntity, ModelItemCollectionKeyMode.ModelItemIdentifier, false, false, true, false, Accessibility.ReadOnly, true, true, true);
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object valueFromSource = null;
			switch (modelItemAttribute.SourceName)
			{
				case "InputValidators":
					IModelObjectSerializer subItemSerializer = ItemType.Serializer;
					SerialReader readerForSerialization = subItemSerializer.GetSerializer(modelItemAttribute.SourceName) as SerialReader;
					// The reader gets a persistence sub-object taken from the serializer for this
					// entity and fills modelItemCollection in place. This case returns null and
					// raises no change notification.
					object persistenceObject = subItemSerializer.GetPersistenceSubObject(this, modelItemAttribute.SourceName);
					readerForSerialization.Load(modelItemCollection, this, persistenceObject);
					break;
				default:
					valueFromSource = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return valueFromSource;
		}

		public IModelItemCollection<IInputValidator> InputValidators
		{
			get
			{
				return GetAttributeValue("InputValidators") as IModelItemCollection<IInputValidator>;
			}
		}
	}
}
