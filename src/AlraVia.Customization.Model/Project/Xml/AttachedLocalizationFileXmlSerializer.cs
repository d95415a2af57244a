/*
 * Reads and writes attached localization file entities as XML nodes through the helpers of
 * EntityProjectPartSerializer. Load reuses the given AttachedLocalizationFileEx or creates one
 * with a GUID identifier, then parses entity properties before content. Save creates an element
 * named by the part's entity type identifier in the serializer namespace, lets WriteXml fill it,
 * and appends it to the parent.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.WSService;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util.xml;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.Project.Serialize;

namespace AlraVia.Customization.Model.Project.Xml
{
	/// <summary>
	/// Attached Localization File Xml Serializer
	/// </summary>
	/// <version>$Id$</version>
	public class AttachedLocalizationFileXmlSerializer : EntityProjectPartSerializer
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public AttachedLocalizationFileXmlSerializer()
			: base()
		{
		}


		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{

			// A null or differently typed item leaves this null; it is replaced only when the
			// persistence object is an XmlNode.
			var attachedLocalizationFile = item as AttachedLocalizationFileEx;

			if (persistenceObject is XmlNode) {

				XmlNode node = persistenceObject as XmlNode;

				if (attachedLocalizationFile == null) {
					// Each newly created entity gets a random GUID identifier, not one read from
					// the XML.
					attachedLocalizationFile = new AttachedLocalizationFileEx(Guid.NewGuid().ToString());
				}

				ParseEntityPropertiesXml(attachedLocalizationFile, node);

				ParseContentXml(attachedLocalizationFile, node);
			}

			return attachedLocalizationFile;
		}


		public override object Save(object modelItem, object parentPersistentObject)
		{

			// Without an XmlNode parent nothing is written.
			XmlNode node = parentPersistentObject as XmlNode;

			if (node != null)
			{
				// The element must be created by the parent's own document so that it can be
				// appended to that parent.
				var document = CafeXmlUtil.GetDocument(node);

				var entityProjectPart = modelItem as EntityProjectPart;

				var pce = document.CreateElement(
					entityProjectPart.EntityTypeIdentifier,
					EntityProjectPartSerializer.NameSpaceUri);

				// The element is filled before it is appended to the parent.
				WriteXml(modelItem as IEntity, node, pce);

				node.AppendChild(pce);
			}
			// The return value carries no result; callers get null in every case.
			return null;
		}

	}
}
