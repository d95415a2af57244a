/*
 * Loads and persists one DocuLink view. Load builds the view from a web service entity or fills it
 * from XML properties. GetCreatePersistenceObject lazily builds an XmlDocument from the entity's
 * model content and caches it on the entity. GetXmlNode returns that document's "nodetypes"
 * element, which GetPersistenceSubObject hands to the registered folders serializer for
 * "DocuLinkFolders".
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using XML = System.Xml;
using WS = AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Enumerations;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	/// <summary>
	/// Serializer class for the DocuLink view instance.
	/// <br/>Adds serializers for the views DocuLink node types.
	/// </summary>
	public class DocuLinkViewSerializer : EntityProjectPartSerializer
	{
		public DocuLinkViewSerializer(): base("DocuLinkView")
		{
			base.AddSerializer(new DocuLinkFoldersSerializer());
		}

		#region IModelObjectSerializer Members

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			WS.DocuLinkViewEx result = item as WS.DocuLinkViewEx;

			// A web service entity always yields a new view wrapping it, replacing any item passed
			// in. XML input reuses the item and only creates an empty view when none was given.
			// Any other input returns the item cast, possibly null.
			if (persistenceObject is WSService.WSEntity)
			{
				WSService.WSEntity wsEntity = persistenceObject as WSService.WSEntity;
				result = new WS.DocuLinkViewEx(wsEntity);
				result.ParentItem = parentItem as IModelItem;
			}
			else if (persistenceObject is XML.XmlNode)
			{
				XML.XmlNode xmlNode  = persistenceObject as XML.XmlNode;
				if (result == null)
				{
					result = new WS.DocuLinkViewEx((string)null);
				}

				ParseEntityPropertiesXml(result, xmlNode);
			}

			return result;
		}

		public override XML.XmlDocument GetCreatePersistenceObject(DataDict.IEntity entity)
		{
			// The document is cached on entity.PersistenceObject, so only the first call reads the
			// content stream. Later calls return the same document, including any edits made to
			// it.
			XML.XmlDocument xmlDoc = (entity.PersistenceObject as XML.XmlDocument);

			if (xmlDoc == null)
			{
				xmlDoc = new XML.XmlDocument();

				XML.XmlResolver xmlResolver = WS.DocuLinkModel.GetXmlUrlResolver();
				xmlDoc.XmlResolver = xmlResolver;

				// Assigned before loading, so the entity keeps the document even when there is no
				// content and it stays empty.
				entity.PersistenceObject = xmlDoc;

				DataDict.IEntityComponent entityComponent = GetModelContent(entity) as DataDict.IEntityComponent;
				System.IO.Stream modelContent = entityComponent == null ? null : entityComponent.Content;

				if (modelContent != null)
				{
					xmlDoc.Load(modelContent);
				}
			}
			return xmlDoc;
		}

		public override Object GetPersistenceSubObject(Object modelObject, String attributeName)
		{
			Object result = null;
			DataDict.IEntity entity = modelObject as DataDict.IEntity;

			switch (attributeName)
			{
				case "DocuLinkFolders":
					{
						result = GetXmlNode(entity);
						break;
					}
				default:
					{
						result = base.GetPersistenceSubObject(modelObject, attributeName);
						break;
					}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Always null; GetXmlNode passes it as the template for a missing "nodetypes" element.
		/// </summary>
		public XML.XmlNode XmlTemplate
		{
			get
			{
				XML.XmlNode xmlresult = null;

				return xmlresult;
			}
		}

		public new XML.XmlNode GetXmlNode(DataDict.IEntity entity)
		{
			XML.XmlDocument xmlDoc = GetCreatePersistenceObject(entity);
			XML.XmlNode xmlDocuLinkFolders = XmlUtil.GetCreateChildElement(xmlDoc, "nodetypes", XmlTemplate);
			return xmlDocuLinkFolders;
		}
	}
}
