/*
 * Turns either a web-service entity or an XML node into an entity project part. Which concrete
 * part type gets built is left to subclasses through two factory hooks.
 */
using System.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.WSService;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Xml
{
	public abstract class AbstractPermissionProfileSerializer : EntityProjectPartSerializer
	{
		public AbstractPermissionProfileSerializer ( string identifier ) : base ( identifier )
		{
		}

		public override object Load ( IModelItem item, object parentItem, object persistenceObject, params object[] context )
		{
			EntityProjectPart entityPart = item as EntityProjectPart;
			// A web-service entity always gets a fresh part from the factory, so any part passed
			// in is ignored, and no XML parsing happens on this path.
			if ( persistenceObject is WSEntity )
			{
				WSEntity wsEntity = persistenceObject as WSEntity;
				entityPart = CreateEntityProjectPart(wsEntity);
			}
			else if ( persistenceObject is XmlNode )
			{
				XmlNode xmlNode = persistenceObject as XmlNode;
				if ( entityPart == null )
				{
					entityPart = CreateEntityProjectPart ( );
				}
				// Properties are parsed before content, on the part that was passed in or on a
				// newly created one.
				ParseEntityPropertiesXml ( entityPart, xmlNode );
				ParseContentXml ( entityPart, xmlNode );
			}
			// For any other persistence object, this is the incoming item when it is an
			// EntityProjectPart, and null otherwise.
			return entityPart;
		}

		/// <summary>
		/// Both factory hooks return null here, and subclasses override them to build their own
		/// part type.
		/// </summary>
		protected virtual EntityProjectPart CreateEntityProjectPart()
		{
			return null;
		}

		protected virtual EntityProjectPart CreateEntityProjectPart(WSEntity wsEntity)
		{
			return null;
		}
	}
}
