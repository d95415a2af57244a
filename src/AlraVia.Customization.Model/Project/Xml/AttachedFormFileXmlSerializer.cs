/*
 * Reads and writes attached form file entities as XML nodes, using parsing and writing helpers
 * inherited from EntityProjectPartSerializer. Load fills the given AttachedFormFileEx, or a new
 * one with a fresh GUID identifier. Save appends a new element for the part to the parent node.
 */
using System;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Util.xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.WSService;


namespace AlraVia.Customization.Model.Project.Xml
{
	/// <summary>
	/// Attached Form File Xml Serializer
	/// </summary>
	/// <version>$Id$</version>
	public class AttachedFormFileXmlSerializer : EntityProjectPartSerializer
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public AttachedFormFileXmlSerializer()
			: base()
		{
		}


		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{

			// Any item that is not an AttachedFormFileEx becomes null here, so a non-XmlNode
			// persistence object can make Load return null.
			var archivedFormFile = item as AttachedFormFileEx;

			if (persistenceObject is XmlNode) {

				XmlNode element = persistenceObject as XmlNode;

				if (archivedFormFile == null) {
					// A new entity gets a random GUID string as its identifier, so loading the
					// same XML twice yields two distinct identifiers.
					archivedFormFile = new AttachedFormFileEx(Guid.NewGuid().ToString());
				}

				ParseEntityPropertiesXml(archivedFormFile, element);

				ParseContentXml(archivedFormFile, element);
			}

			return archivedFormFile;
		}


		public override object Save(object modelItem, object parentPersistentObject)
		{

			var node = parentPersistentObject as XmlNode;

			if (node != null)
			{
				var document = CafeXmlUtil.GetDocument(node);

				var entityProjectPart = modelItem as EntityProjectPart;

				// The element is named after the part's entity type identifier and placed in the
				// shared serializer namespace.
				var pce = document.CreateElement(
					entityProjectPart.EntityTypeIdentifier,
					EntityProjectPartSerializer.NameSpaceUri);

				// WriteXml receives both the parent and the new element, and the element joins the
				// parent only after it has been filled.
				WriteXml(modelItem as IEntity, node, pce);

				node.AppendChild(pce);
			}
			// Returns null whether or not anything was written.
			return null;
		}

	}
}
