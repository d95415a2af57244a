/*
 * Copies customization model items between an edit context and an XML transport node, in both
 * directions. The constructor builds one writer and one parser for each item kind: entity types,
 * primitive types, relation types, and all other entities. All eight are handed the same
 * property-mapping table. WriteXml looks entities up by identifier and sends each one to the
 * writer for its runtime kind, which fills a fixed section element under the transport node.
 * ParseXml and CheckXml walk those sections in a fixed order and pick a parser from each child's
 * EntityTypeId value. CheckXml collects problems in a preview list, and TracePreviewList turns
 * that list into readable text that locates each node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using AlraVia.adc.ido.util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Services.Adc
{
	/// <summary>
	/// Summary description for CustomizationTransporter.
	/// </summary>
	public class CustomizationTransporterInternal
	{
		/// <summary>
		/// Model that supplies the edit context, the data dictionary and the factory calls used to
		/// create missing items while parsing.
		/// </summary>
		private ICustomizationModel customizationModel;
		private IEditContext editContext;

		private IEditContext EditContext
		{
			get
			{
				return editContext;
			}
		}
		/// <summary>
		/// Stays null unless the current user-management directory is a UserManagementDirectory.
		/// The parsers receive whatever value it holds when the constructor runs.
		/// </summary>
		IUserInfo UserInfo = null;

		/// <summary>
		/// Maps a property name as the model knows it to the name used in the XML. The constructor
		/// passes this same table to every writer and parser.
		/// </summary>
		private IDictionary propertyMapping = new Hashtable();

		private EntityXmlWriter EntityWriter;
		private EntityTypeXmlWriter EntityTypeWriter;
		private PrimitiveTypeXmlWriter PrimitiveTypeWriter;
		private RelationTypeXmlWriter RelationTypeWriter;

		private EntityXmlParser EntityParser;
		private EntityTypeXmlParser EntityTypeParser;
		private PrimitiveTypeXmlParser PrimitiveTypeParser;
		private RelationTypeXmlParser RelationTypeParser;

		/// <summary>
		/// Prefixes that SetNameSpaces declares on the transport node. Every prefix is bound to the
		/// single URI DmsXml.NameSpaceUri.
		/// </summary>
		string[] NameSpaces = new string[] {
			"nordaza.dms",
			"nordaza.Customization"};

		public CustomizationTransporterInternal(ICustomizationModel customizationModel)
		{
			this.customizationModel = customizationModel;
			this.editContext = customizationModel.EditContext;

			// The as-cast gives null for any other directory type, and UserInfo then keeps its
			// null default.
			UserManagementDirectory dir = UserManagementService.CurrentDirectory as UserManagementDirectory;
			if (dir != null)
				this.UserInfo = dir.UserInfo;

			// Writers and parsers are created only here, so their model and user info stay fixed
			// for the life of this object.
			EntityWriter = new EntityXmlWriter(this.customizationModel);
			EntityTypeWriter = new EntityTypeXmlWriter(this.customizationModel);
			PrimitiveTypeWriter = new PrimitiveTypeXmlWriter(this.customizationModel);
			RelationTypeWriter = new RelationTypeXmlWriter(this.customizationModel);

			EntityParser = new EntityXmlParser(this.UserInfo, this.customizationModel);
			EntityTypeParser = new EntityTypeXmlParser(this.UserInfo, this.customizationModel);
			PrimitiveTypeParser = new PrimitiveTypeXmlParser(this.UserInfo, this.customizationModel);
			RelationTypeParser = new RelationTypeXmlParser(this.UserInfo, this.customizationModel);

			// The same table instance goes to all eight handlers, and SetPropertyMapping and
			// RemovePropertyMapping below edit that instance.
			EntityWriter.SetPropertyMapping(this.propertyMapping);
			EntityTypeWriter.SetPropertyMapping(this.propertyMapping);
			PrimitiveTypeWriter.SetPropertyMapping(this.propertyMapping);
			RelationTypeWriter.SetPropertyMapping(this.propertyMapping);
			EntityParser.SetPropertyMapping(this.propertyMapping);
			EntityTypeParser.SetPropertyMapping(this.propertyMapping);
			PrimitiveTypeParser.SetPropertyMapping(this.propertyMapping);
			RelationTypeParser.SetPropertyMapping(this.propertyMapping);
		}

		public void SetPropertyMapping(string dmsName, string xmlName)
		{
			// The indexer adds or replaces an entry, so setting the same dmsName twice keeps only
			// the last xmlName.
			this.propertyMapping[dmsName] = xmlName;
		}

		public void RemovePropertyMapping(string dmsName)
		{
			// Hashtable.Remove does nothing when the key is absent, so removing an unmapped name
			// is harmless.
			this.propertyMapping.Remove(dmsName);
		}

		public void WriteXml(string[] identifiers, XmlNode xmlTransportNode)
		{
			// A null or empty identifier array writes nothing at all, not even the namespace
			// declarations.
			if (identifiers != null && 0 < identifiers.Length)
			{
				// Namespaces are declared once for the whole batch, before any entity is written.
				SetNameSpaces(xmlTransportNode);
				int index = 0;
				foreach (IEntity entity in editContext.GetEntities(identifiers, false, false, false))
				{
					// The index is used only for this trace text, pairing the n-th returned entity
					// with the n-th requested identifier.
					Trace.WriteLine(string.Format("writing xml for entity {0}", identifiers[index]));
					WriteXml(entity, xmlTransportNode);
					index++;
				}
			}
		}

		public void SetNameSpaces(XmlNode xmlTransportNode)
		{
			// Attributes must be created by the node's own document before they can be appended to
			// it.
			XmlDocument document = xmlTransportNode.OwnerDocument;
			foreach (string nameSpace in NameSpaces)
			{
				XmlAttribute attribute = document.CreateAttribute("xmlns:" + nameSpace);
				xmlTransportNode.Attributes.Append(attribute);
				// The value is set after Append on the same attribute object, so it still ends up
				// on the node.
				attribute.Value = DmsXml.NameSpaceUri;
			}
		}

		public void WriteXml(IEntity entity, XmlNode xmlTransportNode)
		{
			// All six section elements are made to exist, including ACLs and Folders, which this
			// method does not write into itself. This gives the transport node the same layout
			// however many entities it holds.
			DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagACLs);
			XmlElement primitiveTypesXml = DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagPrimitiveTypes);
			XmlElement entityTypesXml = DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagEntityTypes);
			XmlElement relationTypesXml = DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagRelationTypes);
			XmlElement entitiesXml = DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagEntities);
			DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagFolders);

			XmlElement xmlEntity = null;
			EntityXmlWriter writer = null;
			// The type tests run in order: entity type, primitive type, relation type, project,
			// then everything else. An item matching an earlier test never reaches a later one.
			if (entity is IEntityType)
			{
				writer = EntityTypeWriter;
				xmlEntity = DmsXml.GetCreateEntityElement(entityTypesXml, "nordaza.dms:EntityType", "nordaza.dms:Id", entity.Identifier);
			}
			else if (entity is IPrimitiveType)
			{
				writer = PrimitiveTypeWriter;
				xmlEntity = DmsXml.GetCreateEntityElement(primitiveTypesXml, "nordaza.dms:PrimitiveType", "nordaza.dms:Id", entity.Identifier);
			}
			else if (entity is IRelationType)
			{
				writer = RelationTypeWriter;
				xmlEntity = DmsXml.GetCreateEntityElement(relationTypesXml, "nordaza.dms:RelationType", "nordaza.dms:Id", entity.Identifier);
			}
			else if (entity is IProject)
			{
				writer = EntityWriter;
				// Projects are keyed by DisplayIdentifier instead of Identifier. Like plain
				// entities, they use their entity type's identifier as the element name.
				xmlEntity = DmsXml.GetCreateEntityElement(entitiesXml, entity.EntityType.Identifier, "nordaza.dms:Id", ((IProject)entity).DisplayIdentifier);
			}
			else
			{
				writer = EntityWriter;
				xmlEntity = DmsXml.GetCreateEntityElement(entitiesXml, entity.EntityType.Identifier, "nordaza.dms:Id", entity.Identifier);
			}
			// The writer also gets the transport node so that it can put shared ACLs into the ACLs
			// section rather than into the entity element.
			writer.WriteXml(entity, xmlTransportNode, xmlEntity);
		}

		public IList ParseXml(XmlNode xmlTransportNode, ref bool allComplete)
		{
			XmlElement primitiveTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagPrimitiveTypes);
			XmlElement entityTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagEntityTypes);
			XmlElement relationTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagRelationTypes);
			XmlElement entitiesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagEntities);
			XmlElement foldersXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagFolders);

			ArrayList entities = new ArrayList();
			// The flag is reset here, so the value the caller passes in is ignored. It turns false
			// as soon as any child reports an incomplete parse.
			allComplete = true;
			// Sections are visited in the order primitive types, entity types, relation types,
			// entities, folders. A missing section or an empty one is skipped.
			XmlElement[] sections = new XmlElement[] { primitiveTypesXml, entityTypesXml, relationTypesXml, entitiesXml, foldersXml };
			foreach (XmlElement sectionXml in sections)
			{
				if (sectionXml != null)
				{
					ICollection children = DmsXml.GetChildElements(sectionXml);
					if (children != null && children.Count > 0)
					{
						foreach (XmlNode childXml in children)
						{
							bool complete = false;
							IEntity entity = ParseXml(xmlTransportNode, childXml, ref complete);
							// Every parsed item is added whether or not its parse was complete, so
							// the list has one entry per child element.
							entities.Add(entity);
							if (!complete)
								allComplete = false;
						}
					}
				}
			}
			return entities;
		}

		public bool CheckXml(XmlNode xmlTransportNode, IList previewList)
		{
			XmlElement primitiveTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagPrimitiveTypes);
			XmlElement entityTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagEntityTypes);
			XmlElement relationTypesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagRelationTypes);
			XmlElement entitiesXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagEntities);
			XmlElement foldersXml = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagFolders);

			// Stays true when no section has children. Each child is checked even after a failure,
			// so the preview list gathers every problem in one pass.
			bool allChecked = true;
			XmlElement[] sections = new XmlElement[] { primitiveTypesXml, entityTypesXml, relationTypesXml, entitiesXml, foldersXml };
			foreach (XmlElement sectionXml in sections)
			{
				if (sectionXml != null)
				{
					ICollection children = DmsXml.GetChildElements(sectionXml);
					if (children != null && children.Count > 0)
					{
						foreach (XmlNode childXml in children)
						{
							if (!CheckXml(xmlTransportNode, childXml, previewList))
								allChecked = false;
						}
					}
				}
			}
			return allChecked;
		}

		public IEntity ParseXml(XmlNode xmlTransportNode, XmlNode xmlEntity, ref bool complete)
		{
			// parser is reassigned in each branch below; this initial value only matches the last
			// branch.
			IEntity entity = null;
			EntityXmlParser parser = EntityParser;
			string id = (string)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Id", DataType.String, false, typeof(string), xmlEntity);
			string entityTypeId = (string)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:EntityTypeId", DataType.String, false, typeof(string), xmlEntity);
			// A node without an Id gets a fresh identifier from CustomizationContextInternal.NewId
			// instead of failing.
			if (id == null)
				id = CustomizationContextInternal.NewId();

			// The EntityTypeId value selects the branch. Three reserved values mean type kinds;
			// any other value is taken as the identifier of the entity type of a plain entity.
			if ("nordaza.dms:EntityType".Equals(entityTypeId))
			{
				parser = EntityTypeParser;
				// An existing entity type with this id is reused and updated in place. Only a
				// missing one is created with the defaults below.
				IEntityType entityType = editContext.GetTypeByIdentifier(id) as IEntityType;
				if (entityType == null)
				{
					string superEntityTypeId = (string)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:SuperEntityType", DataType.String, false, typeof(string), xmlEntity);
					// If the SuperEntityType value is absent or unknown, the lookup yields null
					// and the new type gets no super type.
					IEntityType superEntityType = editContext.GetTypeByIdentifier(superEntityTypeId) as IEntityType;
					entityType = customizationModel.DataDictionary.CreateEntityType(id);
					entityType.SuperEntityType = superEntityType;
					// These defaults are set before parsing, so values given in the XML can
					// override them while absent ones keep them.
					entityType.IsFinal = true;
					entityType.IsVersionable = false;
					entityType.CanHaveContent = false;
					entityType.DefaultDelivery = DefaultDelivery.Default;
					entityType.AnnotationRendition = AnnotationRendition.Default;
					entityType.IsBurningDisabled = false;
				}
				entity = entityType;
				complete = parser.ParseXml(entity, xmlTransportNode, xmlEntity);
				// Only items still in the New state are added to the data dictionary collection.
				// The add comes after parsing, so the item joins it with its parsed values.
				if (entityType.State == ModelItemState.New)
					((IModelItemCollection)customizationModel.DataDictionary.EntityTypes).Add(entityType);
			}
			else if ("nordaza.dms:PrimitiveType".Equals(entityTypeId))
			{
				parser = PrimitiveTypeParser;
				IPrimitiveType primitiveType = editContext.GetTypeByIdentifier(id) as IPrimitiveType;
				if (primitiveType == null)
				{
					// The data type is read with DataType.Integer as its stored form and converted
					// to the DataType enum.
					DataType dataType = (DataType)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DataType", DataType.Integer, false, typeof(DataType), xmlEntity);
					primitiveType = customizationModel.DataDictionary.CreatePrimitiveType(id);
					primitiveType.DataType = dataType;
					primitiveType.Precision = 0;
					primitiveType.IsCaseInsensitiveSearchable = false;
					primitiveType.Scale = 0;
					primitiveType.IsMultivalue = false;
				}
				entity = primitiveType;
				complete = parser.ParseXml(entity, xmlTransportNode, xmlEntity);
				if (primitiveType.State == ModelItemState.New)
					((IModelItemCollection)customizationModel.DataDictionary.PrimitiveTypes).Add(primitiveType);
			}
			else if ("nordaza.dms:RelationType".Equals(entityTypeId))
			{
				parser = RelationTypeParser;
				IRelationType relationType = (IRelationType)editContext.GetTypeByIdentifier(id);
				// Unlike the two branches above, a newly created relation type gets no defaults
				// before parsing.
				if (relationType == null)
					relationType = customizationModel.DataDictionary.CreateRelationType(id);
				entity = relationType;
				complete = parser.ParseXml(entity, xmlTransportNode, xmlEntity);
				if (relationType.State == ModelItemState.New)
					((IModelItemCollection)customizationModel.DataDictionary.RelationTypes).Add(relationType);
			}
			else
			{
				parser = EntityParser;
				// Plain entities are looked up by id. A missing one is created from the type named
				// by EntityTypeId and then given the id from the XML.
				entity = editContext.GetEntity(id, false, false, false);
				if (entity == null)
				{
					IEntityType entityType = editContext.GetTypeByIdentifier(entityTypeId) as IEntityType;
					entity = customizationModel.CreateEntity(entityType, false, null, null, null);
					entity.Identifier = id;
				}
				// Unlike the type branches, the entity is not added to any data dictionary
				// collection here.
				complete = parser.ParseXml(entity, xmlTransportNode, xmlEntity);
			}
			return entity;
		}

		public bool CheckXml(XmlNode xmlTransportNode, XmlNode xmlEntity, IList previewList)
		{
			// Checking never creates anything. A missing Id or a missing existing item is recorded
			// and reported as false, and only an existing item is compared by its parser.
			IEntity entity = null;
			EntityXmlParser parser = EntityParser;
			string id = (string)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Id", DataType.String, false, typeof(string), xmlEntity);
			string entityTypeId = (string)ModelXmlParser.ParsePropertyValueXml("nordaza.dms:EntityTypeId", DataType.String, false, typeof(string), xmlEntity);
			// A node without an Id is recorded as the pair of the Id property name and the node,
			// if a preview list was given. It then fails without any lookup.
			if (id == null)
			{
				if (previewList != null)
				{
					// The name-then-node pair lets TracePreviewList print the property name first
					// and then the location of the node.
					previewList.Add("nordaza.dms:Id");
					previewList.Add(xmlEntity);
				}
				return false;
			}

			if ("nordaza.dms:EntityType".Equals(entityTypeId))
			{
				parser = EntityTypeParser;
				entity = editContext.GetTypeByIdentifier(id) as IEntityType;
			}
			else if ("nordaza.dms:PrimitiveType".Equals(entityTypeId))
			{
				parser = PrimitiveTypeParser;
				entity = editContext.GetTypeByIdentifier(id) as IPropertyType;
			}
			else if ("nordaza.dms:RelationType".Equals(entityTypeId))
			{
				parser = RelationTypeParser;
				entity = editContext.GetTypeByIdentifier(id) as IPropertyType;
			}
			else
			{
				parser = EntityParser;
				entity = editContext.GetEntity(id, false, false, false);
			}

			// A lookup that finds nothing, including one whose item has another kind than
			// expected, is recorded the same way as a missing Id.
			if (entity == null)
			{
				if (previewList != null)
				{
					previewList.Add("nordaza.dms:Id");
					previewList.Add(xmlEntity);
				}
				return false;
			}
			// From here on, the parser decides the result and appends its own entries to
			// previewList.
			return parser.CheckXml(entity, xmlTransportNode, xmlEntity, previewList);
		}

		/// <summary>
		/// Names of pure container elements. TraceXmlNode skips them when it climbs to the nearest
		/// ancestor worth reporting.
		/// </summary>
		private static string[] intermediateNodeNames = new string[] {
			ImplConstants.XmlTagComponents,
			ImplConstants.XmlTagIndexPropertyDescriptors,
			ImplConstants.XmlTagPrimitiveDescriptors,
			ImplConstants.XmlTagPropertyMappings,
			ImplConstants.XmlTagRenditions,
			ImplConstants.XmlTagRelationDescriptors,
			ImplConstants.XmlTagACLs,
			ImplConstants.XmlTagPrimitiveTypes,
			ImplConstants.XmlTagEntityTypes,
			ImplConstants.XmlTagRelationTypes,
			ImplConstants.XmlTagEntities,
			ImplConstants.XmlTagFolders,
			ImplConstants.XmlTagCustomizationConfiguration,
			ImplConstants.XmlTagCustomizationProject,
			ImplConstants.XmlTagCustomizationProjects
		};
		/// <summary>
		/// Static initializers run in textual order, so intermediateNodeNames must stay declared
		/// above this field. Otherwise the array would still be null when the table is built.
		/// </summary>
		private static Hashtable intermediateNodes = IntermediateNodeNamesTable();

		/// <summary>
		/// Hashtable.Add throws on a repeated key, so the names in intermediateNodeNames must stay
		/// distinct. Only key lookup is used later.
		/// </summary>
		private static Hashtable IntermediateNodeNamesTable()
		{
			Hashtable names = new Hashtable();
			foreach (string name in intermediateNodeNames)
				names.Add(name, name);
			return names;
		}

		/// <summary>
		/// Base for all writers here. Its one static method turns a property value into XML under a
		/// given node.
		/// </summary>
		internal class DmsXmlWriter : ModelXmlHandler
		{
			public DmsXmlWriter()
			{
			}

			/// <summary>
			/// There are four cases, chosen by the multi-value flag and by whether the value is a
			/// LocalizedString. Null values write nothing, except that a localized list has its old
			/// element replaced. isSpecialDefaultValue is true only for the ACLInheritance data
			/// type.
			/// </summary>
			public static void WritePropertyValueXml(string pName, DataType dt, bool isMultiValue, Object pValue, XmlNode xmlNode)
			{
				if (isMultiValue)
				{
					bool containsLocalizedStrings = false;
					if (pValue != null)
					{
						foreach (Object i in((IEnumerable)pValue))
						{
							if (i != null)
							{
								// Only the first non-null element decides the case. For a list
								// [null, ls1, ls2] the loop skips the null, sees ls1, sets true
								// and stops.
								containsLocalizedStrings = i is LocalizedString;
								break;
							}
						}
					}
					if (containsLocalizedStrings)
					{
						// if is multivalue, but not string list, remove previous mapping
						XmlElement mapping = DmsXml.GetPropertyElement(xmlNode, pName);
						// The old element is dropped, so the fresh one built below holds only the
						// current values.
						if (mapping != null)
							xmlNode.RemoveChild(mapping);
						// create mapping xml element
						mapping = DmsXml.CreatePropertyElement(xmlNode, pName);
						// add one value element per localized string to mapping xml element
						foreach (LocalizedString lstring in(System.Collections.IEnumerable)pValue)
						{
							XmlElement localElement = DmsXml.CreatePropertyElement(mapping, DmsXml.XmlTagValue);
							XmlElement result = LocalizedStringUtil.toDOM(CafeXmlUtil.GetDocument(mapping), lstring, localElement.Name,localElement);
							if (result == null)
								mapping.RemoveChild(localElement);
						}
					}
					else
					{
						if (pValue != null)
						{
							bool isSpecialDefaultValue = DataType.ACLInheritance.Equals(dt);
							if (pValue is Array)
								DmsXml.SetListValues(xmlNode, pName, (Array)pValue, isSpecialDefaultValue);
							else
								DmsXml.SetListValues(xmlNode, pName, (IList)pValue, isSpecialDefaultValue);
						}
					}
				}
				else
				{
					if (pValue is LocalizedString)
					{
						// if is localized string, serialize as xml
						XmlElement nameElement= DmsXml.GetCreatePropertyElement(xmlNode, pName);
						XmlElement result = LocalizedStringUtil.toDOM(CafeXmlUtil.GetDocument(xmlNode), ((LocalizedString)pValue), nameElement.Name,nameElement);
						if (result == null)
							xmlNode.RemoveChild(nameElement);
					}
					else
					{
						if (pValue != null)
						{
							bool isSpecialDefaultValue = DataType.ACLInheritance.Equals(dt);
							DmsXml.SetProperty(xmlNode, pName, pValue, isSpecialDefaultValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes one entity's properties, its ACL and its content. Subclasses put names into
		/// specialProperty to keep the generic property loop away from values they write
		/// themselves.
		/// </summary>
		internal class EntityXmlWriter : DmsXmlWriter
		{
			/// <summary>
			/// Property names skipped by WritePropertiesXml. The type writer constructors fill it.
			/// </summary>
			protected Hashtable specialProperty = new Hashtable();

			protected ICustomizationModel customizationModel;

			public EntityXmlWriter(ICustomizationModel customizationModel)
			{
				this.customizationModel = customizationModel;
			}

			/// <summary>
			/// Writes one ACE child per ACE, keyed by UserOrGroupId. The access right is written as
			/// its ToString text, with DataType.Integer as the declared data type.
			/// </summary>
			public virtual void WriteAclXml(IACL acl, XmlNode xmlNode)
			{
				foreach(IACE ace in acl.Aces)
				{
					long userOrGroup = ace.UserOrGroupId;
					AccessRights accessRight = ace.AccessRight;

					XmlElement aceXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagACE,
						"nordaza.dms:UserOrGroupId",
						userOrGroup.ToString());
					WritePropertyValueXml(DmsXml.DmsPtAccessRights,
						DataType.Integer, false,
						accessRight.ToString(), aceXml);
				}
			}

			public virtual void WriteContentXml(IEntity entity, XmlNode xmlNode)
			{
				// Entities without renditions get no Renditions element at all.
				IModelItemCollection renditions = entity.Renditions;
				if (renditions != null && 0 < renditions.Count)
				{
					// create content xml element
					XmlElement renditionsXml = DmsXml.GetCreateChildElement(xmlNode,ImplConstants.XmlTagRenditions);
					// XmlElement.RemoveAll clears the old children and attributes, so writing
					// again replaces the renditions instead of adding to them.
					renditionsXml.RemoveAll();
					foreach (IEntityRendition rendition in renditions)
					{
						XmlElement renditionXml = DmsXml.GetCreateChildElement(renditionsXml, ImplConstants.XmlTagRendition,
							"nordaza.dms:RendNo", rendition.RenditionNumber.ToString());
						WritePropertyValueXml("isOriginalRendition", DataType.Boolean, false, rendition.IsOriginalRendition,renditionXml);

						IModelItemCollection components = rendition.Components;
						if (components != null && 0 < components.Count)
						{
							XmlElement componentsXml = DmsXml.GetCreateChildElement(renditionXml, ImplConstants.XmlTagComponents);
							foreach (IEntityComponent component in components)
							{
								XmlElement componentXml = DmsXml.GetCreateChildElement(componentsXml, ImplConstants.XmlTagComponent,
									DmsXml.DmsPtContNo, component.ComponentNumber.ToString());
								WritePropertyValueXml("nordaza.dms:ContentType", DataType.String, false, component.MimeType,componentXml);
								WritePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, component.DisplayName,componentXml);
								WritePropertyValueXml("nordaza.dms:Encoding", DataType.String, false, component.Encoding,componentXml);
								WritePropertyValueXml("isMainComponent", DataType.Boolean, false, component.IsMainComponent,componentXml);

								// Content is escaped only when the entity type's identifier is
								// listed in ImplConstants.DmsEntityContentToBeEscaped. The same
								// answer holds for every component of one entity.
								bool escapeContent = ImplConstants.DmsEntityContentToBeEscaped.Contains(entity.EntityType.Identifier);
								WriteContentTagXml(component, componentXml, escapeContent);
							}
						}
					}
				}
			}

			/// <summary>
			/// Allow-list of encodings that content may be written as plain text in: UTF-8, UTF-7,
			/// ASCII, UnicodeEncoding and two code pages matched by number. Any other encoding
			/// sends the content to base64.
			/// </summary>
			static bool IsStandardEncoding(Encoding encoding)
			{
				if (encoding is UTF8Encoding)
					return true;
				if (encoding.CodePage == 1252)
					return true;
				if (encoding.CodePage == 28591)
					return true;
				if (encoding is UTF7Encoding)
					return true;
				if (encoding is ASCIIEncoding)
					return true;
				if (encoding is UnicodeEncoding)
					return true;
				return false;
			}

			/// <summary>
			/// Chooses between a plain CDATA copy and base64. It first settles on an allowed text
			/// encoding, then decodes the bytes and re-encodes them. Plain text is used only if the
			/// re-encoded bytes match the original, and every failure along the way ends in base64.
			/// </summary>
			private static void WriteContentTagXml(IEntityComponent content, XmlNode xmlComp, bool escapeContent)
			{
				string mimeType = content.MimeType;
				// Content unicode -> one xml escaped text node
				// Content binary/base64 -> one base64 node
				XmlElement contXml = DmsXml.GetCreateChildElement(xmlComp, ImplConstants.XmlTagContent);

				MemoryStream stream = content.Content as MemoryStream;
				if (stream == null)
					// <beginTrouble desc="Converting a non memory stream binary content to xml may be impossible (possible loss of data)">
					return;
					// <endTrouble desc="Converting a non memory stream binary content to xml may be impossible (possible loss of data)">

				Encoding decodingEncoding = null;
				// encodingEncoding keeps the encoding named by the component, for the comparison
				// when writing. decodingEncoding may be replaced by detection or by defaults.
				Encoding encodingEncoding = null;
				string contentEncoding = content.Encoding;
				if (contentEncoding != null && 0 < contentEncoding.Length)
				{
					try
					{
						// An unknown encoding name makes GetEncoding throw, and both stay null.
						encodingEncoding = decodingEncoding = Encoding.GetEncoding(contentEncoding);
					}
					catch (Exception)
					{
						// just keep going without encoding
					}
				}
				// For text/xml, the encoding that XmlTextReader reports after reading the first
				// node wins over the declared one. If neither is known, UTF-8 is used.
				if ("text/xml".Equals(mimeType))
				{
					// guess the content encoding
					XmlTextReader reader = new XmlTextReader(stream);
					// A null resolver keeps the reader from fetching external resources while it
					// sniffs the encoding.
					reader.XmlResolver = null;
					try
					{
						reader.Read();
						// This statement might lead to a NullReferenceException
						// (nested nothing to see under Encoding) XmlTextReader;
						// prescious information from http://support.microsoft.com/?scid=kb%3Ben-us%3B918212&x=11&y=24
						Encoding readerEncoding = reader.Encoding;
						if (readerEncoding != null)
							decodingEncoding = readerEncoding;
					}
					catch (Exception)
					{
						// just keep going without more info
					}
					// fall back to UTF-8 as per xml standard
					if (decodingEncoding == null)
						decodingEncoding = Encoding.UTF8;
				}
				else if ("text/plain".Equals(mimeType))
				{
					// APPLICATION SPECIFIC
					if (decodingEncoding == null)
						decodingEncoding = System.Text.Encoding.GetEncoding("windows-1252");
				}

				// A known encoding outside the allow-list is dropped here, which forces the base64
				// path.
				if (decodingEncoding != null && !IsStandardEncoding(decodingEncoding))
					decodingEncoding = null;

				byte[] oldPreambleBytes = null;
				string value = null;

				if (decodingEncoding != null)
				{
					// Get a string from the content due to a known character encoding
					try
					{
						// The stream is rewound because the XML sniffing above may have moved it.
						stream.Position = 0;
						// Passing true lets a byte-order mark override decodingEncoding; for
						// example, a UTF-16 mark on content declared as UTF-8 switches the reader
						// to UTF-16.
						StreamReader reader = new StreamReader(stream, decodingEncoding, true);
						value = reader.ReadToEnd();
						// now get the really used encoding from the read() call
						// not sure why this should differ from decodingEncoding -> better be safe
						if (reader.CurrentEncoding != decodingEncoding)
						{
							decodingEncoding = reader.CurrentEncoding;
							if (!IsStandardEncoding(decodingEncoding))
								decodingEncoding = null;
						}
					}
					catch (Exception)
					{
						// Any decoding failure falls through to base64.
						decodingEncoding = null;
					}
					if (decodingEncoding != null)
					{
						// oldPreambleBytes0 stays empty unless the stream begins with the
						// encoding's preamble. oldPreambleBytes is set only when the encoding has
						// a preamble, and it may be set to an empty array.
						byte[] oldPreambleBytes0 = new byte[0];
						byte[] preambleBytes = decodingEncoding.GetPreamble();
						if (0 < preambleBytes.Length)
						{
							// A stream shorter than the preamble cannot start with it, so the read
							// is skipped.
							if (preambleBytes.Length <= stream.Length)
							{
								stream.Position = 0;
								byte[] cp = new byte[preambleBytes.Length];
								stream.Read(cp, 0, cp.Length);
								if (CompareArrays(cp, 0, preambleBytes, 0))
									oldPreambleBytes0 = cp;
							}
							oldPreambleBytes = oldPreambleBytes0;
						}

						// do a double check that the bytes match with the writer instance
						// (off chance that there may be combined encodings or anything else with that implications);
						// wire this all thru unit tests and bug finder ...
						MemoryStream ms = new MemoryStream(
							Convert.ToInt32(stream.Length) + preambleBytes.Length - oldPreambleBytes0.Length);
						// StreamWriter writes the encoding's preamble first into the empty stream,
						// so ms begins with preambleBytes. The capacity above is the original
						// length plus that preamble, minus any preamble the original already had.
						StreamWriter writer = new StreamWriter(ms, decodingEncoding);
						writer.Write(value);
						writer.Flush();
						stream.Position = 0;
						// Skipping the preamble the original lacks lines the two streams up. For
						// 100 content bytes with no preamble and a 3-byte UTF-8 preamble, ms holds
						// 103 bytes and the comparison starts at 3. When the original also starts
						// with those 3 bytes, the offset is 0.
						ms.Position = preambleBytes.Length - oldPreambleBytes0.Length;

						if (!CompareStreams(stream, ms))
							// <beginTrouble desc="Can't decode the content due to a known character encoding">
							decodingEncoding = null;
						// <endTrouble desc="Can't decode the content due to a known character encoding">
					}
				}

				// Get a string from the content via base64
				if (decodingEncoding == null)
				{
					// This should result in some encoding
					stream.Position = 0;
					// The stream is rewound again because the decode and compare steps above moved
					// it.
					value = AlraVia.Base.Types.Convert.ToBase64String(stream);
				}

				// Write the content.
				if (decodingEncoding != null)
				{
					XmlNode plain = DmsXml.CreateChildElement(contXml, ImplConstants.XmlTagPlain);
					// For future readability still mark the xml content with xv-encoding (binary is base64 and can't be marked)
					// but keep attribute for xml if data was really this encoding
					if ("text/xml".Equals(mimeType))
					{
						// && binds tighter than ||. The attribute is written when a declared
						// encoding differs from the one used, or when none was declared and the
						// one used is not UTF-8. For example, an undeclared UTF-16 document gets
						// its WebName.
						if (encodingEncoding != null && !decodingEncoding.Equals(encodingEncoding) ||
							encodingEncoding == null && !decodingEncoding.Equals(Encoding.UTF8))
						{
							DmsXml.SetAttributeValue(plain, ImplConstants.XmlTagEncoding, decodingEncoding.WebName);
						}
					}

					// The Preamble attribute holds the hex of the leading bytes that were found.
					// It is empty when the encoding has a preamble the content lacked, and absent
					// when the encoding has none.
					if (oldPreambleBytes != null)
						DmsXml.SetAttributeValue(plain, ImplConstants.XmlTagPreamble, AlraVia.Base.Types.Convert.ToHexString(oldPreambleBytes));

					// The text goes into a CDATA section, escaped first by
					// XmlUtil.EscapeXmlContent when the entity type requires it.
					XmlNode cdata = CafeXmlUtil.GetDocument(plain).CreateCDataSection(escapeContent ? XmlUtil.EscapeXmlContent(value) : value);
					plain.AppendChild(cdata);
				}
				else
				{
					// Base64 text goes into its own Base64 element as an ordinary text node.
					XmlNode base64 = DmsXml.CreateChildElement(contXml, ImplConstants.XmlTagBase64);
					XmlNode node = CafeXmlUtil.GetDocument(base64).CreateTextNode(value);
					base64.AppendChild(node);
				}
			}

			/// <summary>
			/// Writes EntityTypeId first, then the remaining source attributes in sorted name
			/// order. Skipped names include special properties, names mapped to null, names that
			/// are not primitive descriptors of the entity type, and descriptors that are neither
			/// read-write nor create. A DisplayName equal to the display id is also skipped.
			/// </summary>
			public virtual void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
			{
				string displayID = "";
				if (entity is IProject)
					displayID = ((IProject)entity).DisplayIdentifier;
				else
					displayID = entity.Identifier;

				IEntityType entityType = entity.EntityType;
				WritePropertyValueXml("nordaza.dms:EntityTypeId",
					DataType.String, false, entityType.Identifier, xmlNode);

				ICollection<string> names = entity.AttributeSourceNames;
				IDictionary orgNames = new Hashtable(names.Count);
				foreach (string name in names)
					orgNames.Add(name, name);

				// The SortedList makes the output order depend only on the names, not on the order
				// of AttributeSourceNames.
				SortedList sl = new SortedList(orgNames);
				foreach (string dmsName in sl.Keys)
				{
					// have descriptor for all purposes?
					if (!specialProperty.Contains(dmsName))
					{
						// map the dmsName to mapped name (default)
						string xmlName = mappedProperty.Contains(dmsName) ? (string)mappedProperty[dmsName] : dmsName;
						// continue mapping the xmlName
						if (xmlName != null) // this means no mapping since an identity property like CatalogName or OwnerType; just omit these properties
						{
							// make sure the specified dmsName actually is a property descriptor -> try this on the new type model
							IPropertyDescriptor dmsObject = entityType.PrimitiveDescriptors.GetItemByIdentifier(dmsName) as IPropertyDescriptor;
							if (dmsObject is IPrimitiveDescriptor)
							{
								// plain property or index property
								// stop on any standard readonly, plain, folder-only, or the special delivery defaults (special cases)
								// rather omit the value from transported xml (may lead to real nulled on creation only)
								IPrimitiveDescriptor pd = (IPrimitiveDescriptor)dmsObject;
								Accessibility accessibility = pd.Accessibility;
								// Other accessibility levels are left out, so on import such
								// properties take whatever value creation gives them.
								if (Accessibility.Readwrite == accessibility || Accessibility.Create == accessibility)
								{
									object value = entity.GetAttributeValueBySourceName(dmsName);
									// ignore the title if it's the guid (this is automatically copied as well)
									if (!"nordaza.dms:DisplayName".Equals(dmsName) || !displayID.Equals(value))
									{
										// special treatment of primitive type
										IPrimitiveType primitiveType = (IPrimitiveType)pd.PropertyType;
										// The data type and the multi-value flag come from the
										// property type, not from the value, and they select the
										// case in WritePropertyValueXml.
										DataType dt = primitiveType.DataType;
										bool isMultiValue = primitiveType.IsMultivalue;
										WritePropertyValueXml(xmlName, dt, isMultiValue, value, xmlNode);
									}
								}
							}
							else if (dmsObject != null)
								Trace.WriteLine(string.Format("can not write value with descriptor type {2} for property {1} of entity {0} as xml! -> ignored!",
									entity.Identifier, dmsName, dmsObject.GetType().Name));
						}
					}
				}
			}

			/// <summary>
			/// Order is properties, then ACL, then content. An ACL with an ACLId is written once
			/// into the shared ACLs section, and later entities with the same id only refer to it.
			/// An ACL without an id is embedded in the entity's own element.
			/// </summary>
			public void WriteXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity)
			{
				WritePropertiesXml(entity, xmlEntity);

				// special handling for alc (use where possible)
				object id = entity.GetAttributeValueBySourceName("nordaza.dms:ACLId");
				if (id != null)
				{
					string sid = id.ToString();

					XmlElement xmlAcls = DmsXml.GetCreateChildElement(xmlTransportNode, ImplConstants.XmlTagACLs);
					// If an ACL element with this id already exists, nothing is written. The first
					// entity that uses the ACL decides its ACE list.
					XmlElement xmlAcl = DmsXml.GetChildElement(xmlAcls, ImplConstants.XmlTagACL, "nordaza.dms:ACLId", sid);
					if (xmlAcl == null)
					{
						xmlAcl = DmsXml.CreateChildElement(xmlAcls, ImplConstants.XmlTagACL, "nordaza.dms:ACLId", sid);
						// omit if for transported object to accomplish ACL sharing
						WriteAclXml(entity.ACL, xmlAcl);
					}
				}
				else
				{
					XmlElement xmlAcl = DmsXml.GetCreateChildElement(xmlEntity, ImplConstants.XmlTagACL);
					WriteAclXml(entity.ACL, xmlAcl);
				}

				WriteContentXml(entity, xmlEntity);
			}
		}

		/// <summary>
		/// Writer shared by all type kinds. Types have no content. Their description and display
		/// names are written explicitly after the generic loop, which skips them as special
		/// properties, so each appears only once.
		/// </summary>
		internal class TypeXmlWriter : EntityXmlWriter
		{
			public TypeXmlWriter(ICustomizationModel customizationModel) : base(customizationModel)
			{
				specialProperty["nordaza.dms:Description"] = "nordaza.dms:Description";
				specialProperty["nordaza.dms:LongDisplayName"] = "nordaza.dms:LongDisplayName";
				specialProperty["nordaza.dms:ShortDisplayName"] = "nordaza.dms:ShortDisplayName";
			}

			public override void WriteContentXml(IEntity entity, XmlNode xmlNode)
			{
				// there is no content ....
			}

			public override void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
			{
				// The as-cast gives null for a non-type, and the reads below would then fail; the
				// dispatch in WriteXml sends only types here.
				IType type = entity as IType;
				base.WritePropertiesXml(entity, xmlNode);

				WritePropertyValueXml("nordaza.dms:Description", DataType.String, false, type.Description, xmlNode);
				WritePropertyValueXml("nordaza.dms:LongDisplayName", DataType.String, false, type.LongDisplayName, xmlNode);
				WritePropertyValueXml("nordaza.dms:ShortDisplayName", DataType.String, false, type.ShortDisplayName, xmlNode);
			}
		}

		/// <summary>
		/// Adds the entity type's own settings: annotation rendition and default delivery (kept out
		/// of the generic loop), super type, primitive and relation descriptors, non-inherited
		/// index definitions and the default ACL.
		/// </summary>
		internal class EntityTypeXmlWriter : TypeXmlWriter
		{
			public EntityTypeXmlWriter(ICustomizationModel customizationModel) : base(customizationModel)
			{
				specialProperty["nordaza.dms:AnnotationRendition"] = "nordaza.dms:AnnotationRendition";
				specialProperty["nordaza.dms:DefaultDelivery"] = "nordaza.dms:DefaultDelivery";
			}

			public override void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
			{
				IEntityType entityType = entity as IEntityType;
				// The item written is the entity itself, taken as an entity type.
				base.WritePropertiesXml(entityType, xmlNode);

				WritePropertyValueXml("nordaza.dms:AnnotationRendition", DataType.Integer, false, entityType.AnnotationRendition, xmlNode);
				WritePropertyValueXml("nordaza.dms:DefaultDelivery", DataType.Integer, false, entityType.DefaultDelivery, xmlNode);
				// With no super type the value is null, and WritePropertyValueXml then writes no
				// SuperEntityType element.
				WritePropertyValueXml("nordaza.dms:SuperEntityType", DataType.String, false, entityType.SuperEntityType != null ? entityType.SuperEntityType.Identifier : null, xmlNode);

				IModelItemCollection primitiveDescriptors = entityType.PrimitiveDescriptors;
				if (primitiveDescriptors != null && 0 < primitiveDescriptors.Count)
				{
					XmlElement primitiveDescriptosXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagPrimitiveDescriptors);
					foreach (IPrimitiveDescriptor primitiveDescriptor in primitiveDescriptors)
					{
						XmlNode xmlPrimitiveDescriptor = DmsXml.GetCreateChildElement(primitiveDescriptosXml, ImplConstants.XmlTagPrimitiveDescriptor,
							"nordaza.dms:PropertyTypeId", primitiveDescriptor.PropertyType.Identifier);
						WritePropertyValueXml("nordaza.dms:Accessibility", DataType.Integer, false, primitiveDescriptor.Accessibility, xmlPrimitiveDescriptor);
						// The default value is written with the descriptor's primitive type, so
						// multi-value and localized defaults follow the same cases as ordinary
						// values.
						IPrimitiveType primitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;
						// write differently for multivalue, localizable and "normal" values ...
						WritePropertyValueXml("nordaza.dms:DefaultValue", primitiveType.DataType, primitiveType.IsMultivalue, primitiveDescriptor.DefaultValue, xmlPrimitiveDescriptor);
						WritePropertyValueXml("nordaza.dms:Mandatory", DataType.Boolean, false, primitiveDescriptor.IsMandatory, xmlPrimitiveDescriptor);
						WritePropertyValueXml("nordaza.dms:VersioningBehaviour", DataType.Integer, false, primitiveDescriptor.VersioningBehaviour, xmlPrimitiveDescriptor);
					}
				}

				IModelItemCollection relationDescriptors = entityType.RelationDescriptors;
				if (relationDescriptors != null && 0 < relationDescriptors.Count)
				{
					XmlElement relationDescriptosXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagRelationDescriptors);
					foreach (IRelationDescriptor relationDescriptor in relationDescriptors)
						DmsXml.GetCreateChildElement(relationDescriptosXml, ImplConstants.XmlTagRelationDescriptor,
							"nordaza.dms:PropertyTypeId", relationDescriptor.PropertyType.Identifier);
				}

				IModelItemCollection indexDefinitions = entityType.IndexDefinitions;
				if (indexDefinitions != null && 0 < indexDefinitions.Count)
				{
					XmlElement indexDefinitionsXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagIndexDefinitions);
					foreach (IIndexDefinition indexDefinition in indexDefinitions)
					{
						if (!indexDefinition.Inherited) // omit the predefined ones from id index ...
						{
							XmlNode indexDefinitionXml = DmsXml.GetCreateChildElement(indexDefinitionsXml, ImplConstants.XmlTagIndexDefinition,
								"nordaza.dms:IndexId", indexDefinition.Identifier);
							// Each index definition is keyed by its IndexId and carries its
							// property descriptors keyed by primitive type id.
							WritePropertyValueXml("nordaza.dms:IndexType", DataType.Integer, false, indexDefinition.IndexType, indexDefinitionXml);

							IModelItemCollection indexPropertyDescriptors = indexDefinition.IndexPropertyDescriptors;
							if (indexPropertyDescriptors != null && 0 < indexPropertyDescriptors.Count)
							{
								XmlElement indexPropertyDescriptorsXml = DmsXml.GetCreateChildElement(indexDefinitionXml, ImplConstants.XmlTagIndexPropertyDescriptors);
								foreach (IIndexPropertyDescriptor indexPropertyDescriptor in indexPropertyDescriptors)
								{
									XmlNode indexPropertyDescriptorXml = DmsXml.GetCreateChildElement(indexPropertyDescriptorsXml, ImplConstants.XmlTagIndexPropertyDescriptor,
										"nordaza.dms:PropertyTypeId", indexPropertyDescriptor.PrimitiveType.Identifier);
									WritePropertyValueXml("nordaza.dms:CaseInsensitiveSearchable", DataType.Boolean, false, indexPropertyDescriptor.IsCaseInsensitiveSearchable, indexPropertyDescriptorXml);
									WritePropertyValueXml("nordaza.dms:SortDirection", DataType.Boolean, false, indexPropertyDescriptor.SortOrder, indexPropertyDescriptorXml);
								}
							}
						}
					}
				}

				// The default ACL is always embedded in the type's element and never goes to the
				// shared ACLs section.
				IACL defaultAcl = entityType.DefaultACL;
				if (defaultAcl != null)
				{
					XmlNode defaultAclXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagDefaultACL);
					WriteAclXml(defaultAcl, defaultAclXml);
				}
			}
		}

		/// <summary>
		/// Adds the primitive type's DataType after the common type properties.
		/// </summary>
		internal class PrimitiveTypeXmlWriter : TypeXmlWriter
		{
			public PrimitiveTypeXmlWriter(ICustomizationModel customizationModel) : base(customizationModel)
			{
			}

			public override void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
			{
				IPrimitiveType primitiveType = entity as IPrimitiveType;
				base.WritePropertiesXml(primitiveType, xmlNode);

				WritePropertyValueXml("nordaza.dms:DataType", DataType.Integer, false, primitiveType.DataType, xmlNode);
			}
		}

		/// <summary>
		/// Adds the relation type's property mappings, each keyed by both its source and its target
		/// property type.
		/// </summary>
		internal class RelationTypeXmlWriter : TypeXmlWriter
		{
			public RelationTypeXmlWriter(ICustomizationModel customizationModel) : base(customizationModel)
			{
			}

			public override void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
			{
				IRelationType relationType = entity as IRelationType;
				base.WritePropertiesXml(relationType, xmlNode);

				IModelItemCollection propertyMappings = relationType.PropertyMappings;
				if (propertyMappings != null && 0 < propertyMappings.Count)
				{
					XmlElement propertyMappingsXml = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagPropertyMappings);
					foreach(IPropertyMapping propertyMapping in propertyMappings)
					{
						XmlNode propertyMappingXml = DmsXml.GetCreateChildElement(propertyMappingsXml, ImplConstants.XmlTagPropertyMapping,
							"nordaza.dms:SourcePropertyType", propertyMapping.SourcePropertyType.Identifier,
							"nordaza.dms:TargetPropertyType", propertyMapping.TargetPropertyType.Identifier);
						WritePropertyValueXml("nordaza.dms:CaseInsensitiveSearchable", DataType.Boolean, false, propertyMapping.IsCaseInsensitiveSearchable, propertyMappingXml);
					}
				}
			}
		}

		/// <summary>
		/// Properties TraceXmlNode tries, in order, to label a node's type. The first non-empty
		/// value wins.
		/// </summary>
		private static string[] typeprops = {"nordaza.dms:ContentType"};
		/// <summary>
		/// Properties TraceXmlNode tries, in order, to label a node's identity. The first non-empty
		/// value wins.
		/// </summary>
		private static string[] idprops = {ImplConstants.DmsPtProjectName, ImplConstants.DmsPtProfileName, "nordaza.Customization:FunctionalRightProfileName", ImplConstants.DmsPtProjectName, "nordaza.dms:UserOrGroupId", "nordaza.dms:Id", "nordaza.dms:PropertyTypeId", "nordaza.dms:IndexId", "nordaza.dms:ACLId", "nordaza.dms:DisplayName", "nordaza.dms:DisplayName", "nordaza.dms:RendNo"};

		/// <summary>
		/// Builds a trace string. Strings are quoted, null becomes &lt;null&gt;, a DictionaryEntry
		/// becomes (k,v), and other enumerables become a comma list; for example, ["a", null] gives
		/// ('a',&lt;null&gt;). Strings are tested before IEnumerable so they are not split into
		/// characters.
		/// </summary>
		public static string StringForObject(Object pValue)
		{
			string o = null;
			if (pValue is string)
			{
				o = "'" + pValue.ToString() + "'";
			}
			else if (pValue == null)
			{
				o = "<null>";
			}
			else
			{
				if (pValue is DictionaryEntry)
				{
					// Key Object Pair
					string k = StringForObject(((DictionaryEntry)pValue).Key);
					string v = StringForObject(((DictionaryEntry)pValue).Value);
					o = "(" + k + "," + v + ")";
				}
				else if (pValue is IEnumerable)
				{
					// Collection like
					string collection ="";
					string seperator = "";
					foreach(object o1 in (IEnumerable)pValue)
					{
						collection = collection + seperator + StringForObject(o1);
						seperator = ",";
					}
					o = "(" + collection + ")";
				}
				else
				{
					// Object Value or alike
					if (pValue is LocalizedString)
					{
						// if is localized string, serialize as xml
						o = StringForObject(((LocalizedString)pValue).Strings);
					}
					else
					{
						o = DmsXml.GetStringForObject(pValue);
					}
				}
			}
			return o;
		}

		/// <summary>
		/// Turns the preview list into text, one or more lines per entry. The four entry kinds are
		/// property names, XML nodes, mismatch messages and string arrays. The text is logged and
		/// returned, and null is returned when nothing was added, for example for an empty list.
		/// </summary>
		public static string TracePreviewList(ICollection previewList)
		{
			StringBuilder strbld = new StringBuilder();
			foreach (Object o in previewList)
			{
				if (o is string)
				{
					// o is the property name the preview for is about to come (throw away only when complete list is empty)
					strbld.AppendFormat("Property: '{0}'.\r\n", o);
				}
				else if (o is XmlNode)
				{
					// o is the xml node of the current xml the preview is for -> trace more info about the node
					TraceXmlNode((XmlNode)o, strbld);
				}
				else if (o is DmsXmlMsg)
				{
					DmsXmlMsg msg = (DmsXmlMsg)o;
					string expected = StringForObject(msg.Expected);
					string was = StringForObject(msg.Was);
					// A mismatch message prints the expected and actual values through
					// StringForObject and then locates its node.
					strbld.AppendFormat("Property: '{0}', expected '{1}', was '{2}'.\r\n", msg.PropertyName, expected, was);
					TraceXmlNode(msg.XmlNode, strbld);
				}
				else if (o is string[])
				{
					foreach (string s in (string[])o)
					{
						strbld.AppendFormat("{0}\r\n", s);
					}
				} else {
					strbld.AppendFormat("Unknown Type: '{0}'.\r\n", o.GetType());
				}
			}
			if (0 < strbld.Length)
			{
				string result = strbld.ToString();
				CafeLog.WriteMessage(LogType.SystemDebug, "result of system types check:\r\n{0}", result);
				return result;
			}
			return null;
		}

		/// <summary>
		/// First traces the nearest ancestor that is not a container, recursively, so outer nodes
		/// print before inner ones; the climb stops at the document. It then prints one line for
		/// this node with the first type label and the first id label it found.
		/// </summary>
		private static void TraceXmlNode(XmlNode xmlNode, StringBuilder strbld)
		{
			XmlNode node;
			for (node = xmlNode.ParentNode; node != null && !(node is XmlDocument); node = node.ParentNode)
			{
				if (!intermediateNodes.Contains(node.Name))
				{
					// The recursion climbs further from that ancestor, and the break keeps it from
					// tracing more than one ancestor per level.
					TraceXmlNode(node, strbld);
					break;
				}
			}
			string ts = "type";
			string ti = null;
			foreach (string name in typeprops)
			{
				string vv = DmsXml.GetProperty(xmlNode, name);
				if (vv != null && 0 < vv.Length)
				{
					ts = name;
					ti = vv;
					break;
				}
			}
			string ns = "id";
			string ni = null;
			foreach (string name in idprops)
			{
				string vv = DmsXml.GetProperty(xmlNode, name);
				if (vv != null && 0 < vv.Length)
				{
					ns = name;
					ni = vv;
					break;
				}
			}
			string ss = null;
			string sn = null;
			// Only the base names of the chosen properties are printed. When nothing was found,
			// the defaults "type" and "id" are used but not printed, because ti and ni stay null.
			ts = DmsXml.BaseName(ts);
			ns = DmsXml.BaseName(ns);
			if (ti != null && 0 < ti.Length)
				ss = string.Format(", {0}: '{1}'", ts, ti);
			if (ni != null && 0 < ni.Length)
				sn = string.Format(", {0}: '{1}'", ns, ni);
			strbld.AppendFormat("Node: '{0}'{1}{2}.\r\n", xmlNode.Name, ss, sn);
		}
	}
}
