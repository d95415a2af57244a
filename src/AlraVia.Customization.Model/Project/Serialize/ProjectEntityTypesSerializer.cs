/*
 * Loads a project's entity type references from XML. Load reads the identifiers from the list
 * node's EntityTypeRef children and asks the registered ProjectEntityType serializer to build a
 * reference for each. It then adds each reference to the collection and marks it connected.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public class ProjectEntityTypesSerializer : ModelItemCollectionSerializer
	{
		public ProjectEntityTypesSerializer() : base("ProjectEntityTypes", new ProjectEntityTypeSerializer())
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			ICustomizationModel model = AlraVia.Customization.Model.WS.CustomizationModel.GetModel();
			IModelObjectSerializer projectEntityTypeSerializer = base.GetSerializer("ProjectEntityType");
			IModelItemCollectionInternal loadedItem = item as IModelItemCollectionInternal;
			IList<string> entityTypesList = GetEntityTypeIdentifiers(persistenceObject as XmlNode);
			IDataDictionaryEx dataDictEx = model.DataDictionary;

			foreach (string entityTypeIdentifier in entityTypesList)
			{
				// A null item makes the child serializer create a new reference for every
				// identifier, so duplicates in the XML produce duplicate entries.
				ProjectEntityTypeEx projectRef = projectEntityTypeSerializer.Load(null, loadedItem, entityTypeIdentifier) as ProjectEntityTypeEx;
				loadedItem.Add(projectRef);

				projectRef.Connected = true;
			}

			return item;
		}

		public IList<string> GetEntityTypeIdentifiers(XmlNode xmlListNode)
		{
			// Returns null for a null node, and an empty list when no child matches.
			IList<string> result = null;

			if (xmlListNode != null)
			{
				result = new List<string>();
				foreach (XmlNode childNode in xmlListNode)
				{
					// Names compare case-insensitively, so both EntityTypeRef and entitytyperef
					// count. Other children are skipped, and document order is preserved.
					if ("EntityTypeRef".ToLower(CultureInfo.InvariantCulture).Equals(childNode.Name.ToLower(CultureInfo.InvariantCulture)))
					{
						XmlAttributeCollection attributes = childNode.Attributes;
						XmlNode identifierAttribute = attributes.GetNamedItem(ImplConstants.XmlAttIdentifier);
						// A single matching element without the identifier attribute aborts the
						// whole read with an exception.
						if (identifierAttribute == null)
						{
							throw new Exception("EntityTypeRef node invalid, no identifier found!");
						}

						result.Add(identifierAttribute.Value);
					}
				}
			}

			return result;
		}

	}
}
