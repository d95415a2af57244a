/*
 * Builds an entity container type from an XML node by resolving references against the enclosing
 * project. Load reuses the given EntityContainerTypeEx or creates a new one with state New under
 * the given parent. It finds the nearest IProject ancestor and sets StateLocked while parseDOM
 * runs. parseDOM first applies the inherited type parsing, then walks the child elements. Entity
 * type references are resolved through the project's entity types, and qualifier type references
 * through its qualifier types. Save writes nothing.
 */
using System;
using System.Globalization;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Lib.Util.xml;

using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Util.log4net;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Serialize;

namespace AlraVia.Customization.Model.Project.Xml
{
	/// <version>$Id$</version>
	public class EntityContainerTypeXmlSerializer : TypeXmlSerializer
	{

		public EntityContainerTypeXmlSerializer() : base("EntityContainerType")
		{
		}


		#region IModelObjectSerializer Members


		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			var entityContainerType = item as EntityContainerTypeEx;
			if (entityContainerType == null)
			{
				entityContainerType = new EntityContainerTypeEx(null, ModelItemState.New);
				// The parent is set before the project lookup.
				entityContainerType.ParentItem = parentItem as IModelItem;
			}

			// The previous lock value is kept so that it can be put back after parsing, leaving a
			// caller's own lock setting unchanged.
			bool old_state = entityContainerType.StateLocked;
			entityContainerType.StateLocked = true;
			// The project is needed only when the node has EntityTypeRef or QualifierTypeRef
			// children.
			IProject project = AbstractModelItem.GetParentItemOfType(parentItem as IModelItem, typeof(IProject)) as IProject;
			XmlNode etcNode = persistenceObject as XmlNode;

			parseDOM(etcNode, entityContainerType, project);

			entityContainerType.StateLocked = old_state;
			return entityContainerType;
		}

		public override object Save(object modelItem, object parentPersistentObject)
		{
			return null;
		}


		public void parseDOM(XmlNode node, IEntityContainerType entityContainerType, IProject project)
		{
			// The inherited overload handles the shared type data before the references below are
			// resolved.
			parseDOM(node, entityContainerType);

			// parse attributes
			XmlNamedNodeMap attMap = node.Attributes;
			XmlNode item = attMap.GetNamedItem(ImplConstants.XmlAttIdentifier);
			String identifier = item.Value;

			// parse child nodes
			XmlNodeList nl = node.ChildNodes;
			for (int i = 0; i < nl.Count; i++)
			{
				XmlNodeList entityTypeRefNl;
				// Element names are compared after invariant lower-casing, so "ENTITYTYPES" and
				// "EntityTypes" both match.
				if ("EntityTypes".ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(
					nl.Item(i).Name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
				{
					entityTypeRefNl = nl.Item(i).ChildNodes;

					// Only EntityTypeRef children are handled; other children of EntityTypes are
					// ignored.
					foreach (XmlNode entityTypeRef in entityTypeRefNl)
					{
						if ("EntityTypeRef".ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(
							entityTypeRef.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
						{
							attMap = entityTypeRef.Attributes;
							item = attMap.GetNamedItem(ImplConstants.XmlAttIdentifier);
							// An EntityTypeRef without an identifier attribute aborts the whole
							// load.
							if (item == null)
							{
								throw new Exception("EntityTypeRef node invalid, no identifier found!");
							}


							IEntityType refEntityType = null;

							// The identifier names a project entity type, and the entity type it
							// references is what gets added to the container.
							IProjectEntityType pet = project.ProjectEntityTypes.GetItemByIdentifier(item.Value) as IProjectEntityType;
							if (pet != null)
							{
								refEntityType = pet.ReferencedEntityType;
							}

							if (refEntityType != null)
							{
								entityContainerType.EntityTypes.Add(refEntityType);
							}
							else
							{
								// The load fails if the identifier is not a project entity type or
								// that entry references nothing.
								throw new Exception(
									string.Format("EntityTypeRef for [{0}] not valid for project {1}", item.Value, project.Identifier));
							}

						}
					}
				}
				else if (ImplConstants.XmlTagQualifierTypeRef.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(
					nl.Item(i).Name.ToLower(CultureInfo.InvariantCulture)))
				{
					attMap = nl.Item(i).Attributes;
					item = attMap.GetNamedItem(ImplConstants.XmlAttIdentifier);
					if (item == null)
					{
						throw new Exception("QualifierTypeRef node invalid, no identifier found!");
					}
					// Qualifier type references are looked up by identifier in the project's
					// qualifier types.
					IQualifierType qt = project.QualifierTypes.GetItemByIdentifier(item.Value) as IQualifierType;

					entityContainerType.QualifierTypes.Add(qt);
				}
				else if (ImplConstants.XmlTagHints.ToLower(CultureInfo.InvariantCulture).Equals(
					nl.Item(i).Name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
				{
					XmlElement hintsNode = XmlUtil.GetChildElement(nl.Item(i), ImplConstants.XmlTagFulltext);
				}
			}

		}

		#endregion
	}
}
