/*
 * Reads and writes attached configuration files as XML elements. Load maps the element name to a
 * file type. For a known type, it fills the given item, or a new one keyed by a fresh GUID, with
 * the element's properties and content. Save builds an element named after the part's entity type
 * identifier in the serializer's namespace, writes the entity into it and appends it under the
 * parent node.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Serialize;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class AttachedConfigurationFileXmlSerializer : EntityProjectPartSerializer
	{
		public AttachedConfigurationFileXmlSerializer ()
		{
		}

		public override object Load ( AlraVia.Cafe.Model.IModelItem item, object parentItem, object persistenceObject, params object[] context )
		{
			AttachedConfigurationFileEx managedItem = item as AttachedConfigurationFileEx;
			if ( persistenceObject is XmlNode )
			{
				XmlNode xmlNode = persistenceObject as XmlNode;
				AttachedConfigurationFileType managedItemType = AttachedConfigurationFileEx.GetAttachedConfigurationFileType ( xmlNode.Name );
				// For an unknown element name, the incoming item is returned untouched, or null
				// when none was given.
				if ( managedItemType != AttachedConfigurationFileType.Unknown )
				{
					if ( managedItem == null )
					{
						managedItem = new AttachedConfigurationFileEx ( Guid.NewGuid ( ).ToString ( ), managedItemType );
					}
					ParseEntityPropertiesXml ( managedItem, xmlNode );
					ParseContentXml( managedItem, xmlNode );
				}
			}
			return managedItem;
		}

		#region IProjectContentSerializer Members

		public override object Save ( object modelItem, object parentPersistentObject )
		{
			XmlNode xmlNode = parentPersistentObject as XmlNode;
			if ( xmlNode != null )
			{
				// The new element is created by the document that owns the parent node, so that it
				// can be appended there.
				XmlDocument xmlDoc = CafeXmlUtil.GetDocument ( xmlNode );
				EntityProjectPart part = modelItem as EntityProjectPart;
				XmlNode node = xmlDoc.CreateElement ( part.EntityTypeIdentifier, NameSpaceUri );
				WriteXml ( modelItem as IEntity, xmlNode, node );
				xmlNode.AppendChild ( node );
			}
			// Save returns null whether or not anything was written.
			return null;
		}

		#endregion

	}
}
