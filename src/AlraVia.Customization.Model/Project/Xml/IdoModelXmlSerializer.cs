/*
 * Serializes an IDO model entity to and from XML and keeps a lazily loaded cache of typed project
 * parts parsed from that XML. The three collection serializers are registered under attribute
 * names. GetPersistenceSubObject maps those names to list elements under IDOService/IDOModel and
 * creates any missing elements on the way. The static projectObjectInfo table drives loading: Load
 * walks each entry, LoadProjectObjectImpls guards each type with load levels, and
 * InitProjectObjectImpls parses matching child elements into parts keyed by their id string in
 * projectObjectMaps. The public getters force a COMPLETE load before they read those maps.
 */
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.Project.Xml.QualifierTypes;
using AlraVia.Customization.Model.WorkSpace;
using AlraVia.WSService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime;
using System.Windows.Forms;
using System.Xml;
using ImplConstants = AlraVia.Customization.Model.Project.Xml.QualifierTypes.ImplConstants;
using ProjectObjectInfo = AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class IdoModelXmlSerializer : EntityProjectPartSerializer
	{
		/// <summary>
		/// Default document shape: an IDOService with factory configuration and an IDOModel holding
		/// empty RelationTypes, QualifierTypes and EntityContainerTypes lists, followed by a second
		/// factory element.
		/// </summary>
		private const string TemplateXmlString = "<IDOTemplate>\r\n\t\t        <IDOService>\r\n\t\t\t      <Factories>\r\n\t\t\t\t    <Factory class=\"ixos.adc.ido.services.impl.DMSTypeSystemFactory\">\r\n\t\t\t\t\t  <DMSServiceRef Identifier=\"DMS\"/>\r\n\t\t\t\t    </Factory>\r\n\t\t\t      </Factories>\r\n\t\t\t      <IDOModel>\r\n\t\t\t\t    <RelationTypes></RelationTypes>\r\n\t\t\t\t    <QualifierTypes></QualifierTypes>\r\n\t\t\t\t    <EntityContainerTypes></EntityContainerTypes>\r\n\t\t\t      </IDOModel>\r\n\t\t        </IDOService>\r\n\t\t        <Factory class=\"ixos.adc.ido.services.impl.EOFTypeSystemFactory\">\r\n\t\t\t      <EOModelRef Identifier=\"\"/>\r\n\t\t        </Factory>\r\n\t          </IDOTemplate>";

		/// <summary>
		/// Parsed root of TemplateXmlString. It is built on the first GetCreateXmlTemplate call
		/// and, being static, is then shared by every instance.
		/// </summary>
		private static XmlNode TemplateXmlNode;

		private ICustomizationModel customizationModel;

		/// <summary>
		/// Record lists by entity type identifier, read by GetProjectRecords. It stays null until
		/// it is filled.
		/// </summary>
		private IDictionary<string, ICollection<IEntity>> entitiesMap;

		private bool xmlChanged;

		/// <summary>
		/// One entry per part type, built in the static constructor. Its order is the order in
		/// which Load visits the types.
		/// </summary>
		internal static readonly ProjectObjectInfo[] projectObjectInfo;

		/// <summary>
		/// Level that Load is currently bringing the whole model to; it is reset to INFO
		/// afterwards. A value above INFO therefore means a Load is running and blocks reentrant
		/// loads at the same or a lower level.
		/// </summary>
		private LoadLevel projectLoadingLevel = LoadLevel.INFO;

		/// <summary>
		/// Highest level that Load has finished; later calls at or below it return at once.
		/// </summary>
		private LoadLevel projectLoadedLevel = LoadLevel.INFO;

		/// <summary>
		/// One ProjectLoadInfo per object type, created on demand by MakeProjectLoadInfo, holding
		/// that type's own loading and loaded levels.
		/// </summary>
		private Hashtable projectLoadInfo = new Hashtable();

		/// <summary>
		/// ProjectObjectInfo by object type, copied from projectObjectInfo in the constructor.
		/// </summary>
		private readonly Hashtable projectObjectConfig = new Hashtable();

		/// <summary>
		/// Parsed parts per object type, each keyed by IdString of the part's id values. The
		/// presence of a key means the type is loaded or being loaded, which LoadProjectObjectImpls
		/// relies on.
		/// </summary>
		private readonly IDictionary<string, IDictionary<string, IProjectPart>> projectObjectMaps = new Dictionary<string, IDictionary<string, IProjectPart>>();

		public IdoModelXmlSerializer()
			: base("IdoModel")
		{
			// These names are the attribute names GetPersistenceSubObject switches on to find each
			// collection's XML list node.
			base.AddSerializer(new XmlModelItemCollectionSerializer("CrossDataDictionaryRelationTypeDescriptors", new CrossDataDictionaryRelationTypeDescriptorSerializer()));
			base.AddSerializer(new XmlModelItemCollectionSerializer("QualifierTypes", new QualifierTypeXmlSerializer()));
			base.AddSerializer(new XmlModelItemCollectionSerializer("EntityContainerTypes", new EntityContainerTypeXmlSerializer()));
			ProjectObjectInfo[] array = projectObjectInfo;
			foreach (ProjectObjectInfo projectObjectInfo in array)
			{
				this.projectObjectConfig[projectObjectInfo.ObjectType] = projectObjectInfo;
			}
			// Seeding an empty map for the IDO model type marks it as already loaded. When
			// InitProjectObjectImpls loads a part's base type and that base is the IDO model, the
			// recursion stops here instead of trying to parse the model itself.
			string dmsEtIDOModel = ImplConstants.DmsEtIDOModel;
			SetProjectObjectMap(dmsEtIDOModel, new Dictionary<string, IProjectPart>());
		}

		/// <summary>
		/// Only XmlNode input is parsed; for anything else the item is returned as an IdoModelEx,
		/// or null if it is not one. A missing item is created with a fresh GUID identifier and
		/// attached to parentItem, then its entity properties and its content are read from the
		/// node.
		/// </summary>
		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			IdoModelEx idoModelEx = item as IdoModelEx;
			if (persistenceObject is XmlNode)
			{
				XmlNode xmlNode = persistenceObject as XmlNode;
				if (idoModelEx == null)
				{
					idoModelEx = new IdoModelEx(Guid.NewGuid().ToString());
					idoModelEx.ParentItem = (parentItem as IModelItem);
				}
				base.ParseEntityPropertiesXml(idoModelEx, xmlNode);
				base.ParseContentXml(idoModelEx, xmlNode);
			}
			return idoModelEx;
		}

		/// <summary>
		/// Writes the qualifier types and then the entity container types into the model's
		/// persistence object through their registered serializers. It then stores the resulting
		/// XmlDocument as model content. Before-save processing runs only for a connected model,
		/// and the method always returns null.
		/// </summary>
		public override object Save(object modelItem, object parentPersistentObject)
		{
			IdoModelEx idoModelEx = modelItem as IdoModelEx;
			IModelObjectSerializer serializer = GetSerializer("QualifierTypes");
			IModelItemCollection<IQualifierType> qualifierTypes = idoModelEx.QualifierTypes;
			object persistenceObject = idoModelEx.PersistenceObject;
			serializer.Save(qualifierTypes, persistenceObject);
			IModelObjectSerializer serializer2 = GetSerializer("EntityContainerTypes");
			IModelItemCollection<IEntityContainerType> entityContainerTypes = idoModelEx.EntityContainerTypes;
			persistenceObject = idoModelEx.PersistenceObject;
			serializer2.Save(entityContainerTypes, persistenceObject);
			XmlDocument xmlDocument = idoModelEx.PersistenceObject as XmlDocument;
			SetModelXmlContent(idoModelEx, xmlDocument);
			if (idoModelEx.Connected)
			{
				idoModelEx.ProcessBeforeSave(false);
			}
			return null;
		}

		/// <summary>
		/// Null or unknown attribute names give null; for example, "QualifierTypes" returns
		/// IDOModel/QualifierTypes, creating it if absent. The relation-type descriptors collection
		/// lives under the RelationTypes list element, not under a tag of its own name.
		/// </summary>
		public override object GetPersistenceSubObject(object modelObject, string attributeName)
		{
			object result = null;
			IEntity entity = modelObject as IEntity;
			string text = attributeName;
			if (text == null)
			{
				return result;
			}
			if (!(text == "CrossDataDictionaryRelationTypeDescriptors"))
			{
				if (!(text == "QualifierTypes"))
				{
					if (text == "EntityContainerTypes")
					{
						result = GetXmlListNode(entity, ImplConstants.XmlTagEntityContainerTypes);
					}
				}
				else
				{
					result = GetXmlListNode(entity, ImplConstants.XmlTagQualifierTypes);
				}
			}
			else
			{
				result = GetXmlListNode(entity, ImplConstants.XmlTagRelationTypes);
			}
			return result;
		}

		/// <summary>
		/// Load brings every type to COMPLETE first, so when it succeeds the two explicit loads
		/// that follow return immediately. The result lists plain entity container types before
		/// dynamic ones, each group in its map's enumeration order.
		/// </summary>
		public virtual ICollection getEntityContainerTypes(IEntity entity)
		{
			Load(entity, LoadLevel.COMPLETE);
			LoadProjectObjectImpls(entity, ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.COMPLETE);
			LoadProjectObjectImpls(entity, ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.COMPLETE);
			List<IProjectPart> list = new List<IProjectPart>();
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[ImplConstants.PrjOtIdoEntityContainerType];
			IDictionary<string, IProjectPart> dictionary2 = projectObjectMaps[ImplConstants.PrjOtIdoDynamicEntityContainerType];
			list.AddRange(dictionary.Values);
			list.AddRange(dictionary2.Values);
			return list;
		}

		public virtual ICollection getQualifierTypes(IEntity entity)
		{
			Load(entity, LoadLevel.COMPLETE);
			LoadProjectObjectImpls(entity, ImplConstants.PrjOtIdoQualifierType, LoadLevel.COMPLETE);
			List<IProjectPart> list = new List<IProjectPart>();
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[ImplConstants.PrjOtIdoQualifierType];
			list.AddRange(dictionary.Values);
			return list;
		}

		/// <summary>
		/// Returns the existing per-type record or creates and stores one, so repeated calls for a
		/// type share a single ProjectLoadInfo.
		/// </summary>
		private ProjectLoadInfo MakeProjectLoadInfo(string objectType)
		{
			ProjectLoadInfo projectLoadInfo = this.projectLoadInfo[objectType] as ProjectLoadInfo;
			if (projectLoadInfo == null)
			{
				projectLoadInfo = new ProjectLoadInfo(objectType);
				this.projectLoadInfo[objectType] = projectLoadInfo;
			}
			return projectLoadInfo;
		}

		/// <summary>
		/// With null or empty idValues, every part of the type is returned; otherwise only the
		/// parts whose IdValues match according to ProjectPart.Matches. Throws if the type has no
		/// map yet.
		/// </summary>
		private ICollection<IProjectPart> GetProjectObjectImpls(string objectType, object[] idValues)
		{
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[objectType];
			List<IProjectPart> list;
			if (idValues == null || idValues.Length <= 0)
			{
				list = new List<IProjectPart>(dictionary.Values);
			}
			else
			{
				list = new List<IProjectPart>();
				foreach (KeyValuePair<string, IProjectPart> item in dictionary)
				{
					if (AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectPart.Matches(item.Value.IdValues, idValues))
					{
						list.Add(item.Value);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Builds the map key by passing the id values to XmlUtil.MakePath with "|" as separator
		/// and double quotes as delimiters. Null or empty input gives null.
		/// </summary>
		public static string IdString(object[] idValues)
		{
			if (idValues != null)
			{
				if (idValues.Length >= 1)
				{
					return XmlUtil.MakePath(idValues, "|", "\"", "\"");
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// A null key (no id values) selects the first entry the map enumerates, which suits types
		/// that hold a single part. An empty map or an unknown key gives null.
		/// </summary>
		private IProjectPart GetProjectObjectImpl(string objectType, object[] idValues)
		{
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[objectType];
			IProjectPart result = null;
			if (dictionary.Count >= 1)
			{
				string key = IdString(idValues);
				if (key == null)
				{
					using (IEnumerator<KeyValuePair<string, IProjectPart>> enumerator = dictionary.GetEnumerator())
					{
						enumerator.MoveNext();
						result = enumerator.Current.Value;
					}
				}
				else
				{
					dictionary.TryGetValue(key, out result);
				}
			}
			return result;
		}

		private void SetProjectObjectMap(string key, IDictionary<string, IProjectPart> value)
		{
			projectObjectMaps[key] = value;
		}

		/// <summary>
		/// Builds a part by invoking the type's parse constructor with this serializer, the info,
		/// the base object (null for parts read straight from the IDO model XML) and the property
		/// set. The part is stored under IdString of its IdValues, so a later part with the same
		/// ids replaces an earlier one. A part without id values yields a null key, which the
		/// Dictionary does not accept.
		/// </summary>
		private IProjectPart InitProjectObjectImpl(string objectType, IBaseProjectObject baseProjectObject, IPropertySetInternal propertySet)
		{
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[objectType];
			ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
			ConstructorInfo parseConstructor = projectObjectInfo.ParseConstructor;
			IProjectPart projectPart = (IProjectPart)parseConstructor.Invoke(new object[4]
			{
				this,
				projectObjectInfo,
				baseProjectObject,
				propertySet
			});
			string text = IdString(projectPart.IdValues);
			if (dictionary.ContainsKey(text))
			{
				try
				{
					ProjectModelInternal projectModelInternal = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
					if (projectModelInternal != null)
					{
						string projectName = projectModelInternal.ProjectName;
					}
				}
				catch (Exception)
				{
				}
			}
			dictionary[text] = projectPart;
			return projectPart;
		}

		/// <summary>
		/// Replaces the entity's XML and flags the content as changed.
		/// </summary>
		public virtual void SetXmlDocument(IEntity entity, XmlDocument xmlDocument)
		{
			((IModelObject)entity).PersistenceObject = xmlDocument;
			xmlChanged = true;
		}

		public XmlNode GetCreateXmlTemplate()
		{
			XmlNode xmlNode = TemplateXmlNode;
			if (xmlNode == null)
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(TemplateXmlString);
				TemplateXmlNode = xmlDocument.ChildNodes[0];
				xmlNode = TemplateXmlNode;
			}
			return xmlNode;
		}

		/// <summary>
		/// Returns the IDOService element of the entity's persistence document, getting or creating
		/// both the document and the element. The template node is handed to XmlUtil along with the
		/// tag.
		/// </summary>
		public XmlNode GetXmlNode(IEntity entity)
		{
			XmlDocument createPersistenceObject = GetCreatePersistenceObject(entity);
			XmlNode result = XmlUtil.GetCreateChildElement(createPersistenceObject, ImplConstants.XmlTagIDOService, GetCreateXmlTemplate());
			return result;
		}

		/// <summary>
		/// Walks IDOService, then IDOModel, then the named list, creating any missing level, so
		/// this also works on an empty document.
		/// </summary>
		public XmlNode GetXmlListNode(IEntity entity, string XmlListNodeName)
		{
			XmlNode xmlNode = GetXmlNode(entity);
			XmlNode xmlNode2 = XmlUtil.GetCreateChildElement(xmlNode, ImplConstants.XmlTagIDOModel);
			return XmlUtil.GetCreateChildElement(xmlNode2, XmlListNodeName);
		}

		/// <summary>
		/// Wraps only those list children whose element name equals the info's object tag. Dynamic
		/// and plain entity container types share the EntityContainerTypes list, and this filter
		/// keeps each type to its own elements.
		/// </summary>
		public virtual ICollection GetSourcePropertySets(IEntity entity, ProjectObjectInfo projectObjectInfo)
		{
			XmlNode xmlListNode = GetXmlListNode(entity, projectObjectInfo.XmlListTagName);
			ArrayList arrayList = new ArrayList();
			if (xmlListNode.ChildNodes != null)
			{
				foreach (XmlNode childNode in xmlListNode.ChildNodes)
				{
					if (childNode.Name.Equals(projectObjectInfo.XmlObjectTagName))
					{
						arrayList.Add(new AlraVia.Customization.Model.Project.Xml.QualifierTypes.XmlPropertySet(childNode));
					}
				}
			}
			return arrayList;
		}

		/// <summary>
		/// The type's map is replaced by an empty one before parsing, so its key already exists
		/// while base types load. A reentrant LoadProjectObjectImpls for the same type then returns
		/// instead of recursing. Types with no parse constructor stay empty.
		/// </summary>
		private ICollection InitProjectObjectImpls(IEntity entity, string objectType)
		{
			ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
			SetProjectObjectMap(objectType, new Dictionary<string, IProjectPart>());
			if (projectObjectInfo.ParseConstructor == null)
			{
				return new List<IProjectPart>(projectObjectMaps[objectType].Values);
			}
			if (projectObjectInfo.BaseObjectTypeName != null)
			{
				// Base parts must exist before derived parts can be read from them. For types
				// based on the IDO model, this call finds the map seeded in the constructor and
				// returns.
				LoadProjectObjectImpls(entity, projectObjectInfo.BaseObjectTypeName);
				if (projectObjectInfo.BaseObjectTypeName == ImplConstants.DmsEtIDOModel)
				{
					ICollection sourcePropertySets = GetSourcePropertySets(entity, projectObjectInfo);
					foreach (object item in sourcePropertySets)
					{
						AlraVia.Customization.Model.Project.Xml.QualifierTypes.XmlPropertySet xmlPropertySet = (AlraVia.Customization.Model.Project.Xml.QualifierTypes.XmlPropertySet)item;
						InitProjectObjectImpl(objectType, null, xmlPropertySet);
					}
				}
				else
				{
					// Each base part supplies its own property sets for this type, and each set
					// becomes a derived part linked to that base.
					ICollection<IProjectPart> projectObjectImpls = GetProjectObjectImpls(projectObjectInfo.BaseObjectTypeName, null);
					foreach (IBaseProjectObject baseProjectObject in projectObjectImpls)
					{
						ICollection sourcePropertySets = baseProjectObject.GetSourcePropertySets(projectObjectInfo);
						foreach (IPropertySetInternal propertySet in sourcePropertySets)
						{
							InitProjectObjectImpl(objectType, baseProjectObject, propertySet);
						}
					}
				}
			}
			else if (projectObjectInfo.EntityTypeName != null)
			{
				// A missing record list is treated as empty.
				ICollection<IEntity> projectRecords = GetProjectRecords(projectObjectInfo.EntityTypeName);
				foreach (IEntity projectRecord in projectRecords ?? new List<IEntity>())
				{
					InitProjectObjectImpl(objectType, null, projectRecord);
				}
			}
			return new List<IProjectPart>(projectObjectMaps[objectType].Values);
		}

		private void CacheProjectRecords(bool getProjectParts)
		{
		}

		/// <summary>
		/// Returns null for an entity type with no cached records.
		/// </summary>
		private ICollection<IEntity> GetProjectRecords(string entityTypeIdentifier)
		{
			ICollection<IEntity> value = null;
			if (entitiesMap == null)
			{
				CacheProjectRecords(true);
			}
			entitiesMap.TryGetValue(entityTypeIdentifier, out value);
			return value;
		}

		/// <summary>
		/// Runs InitProjectObjectImpls once per type. If it throws, the half-built map is removed,
		/// so a later call retries instead of treating the type as loaded.
		/// </summary>
		private void LoadProjectObjectImpls(IEntity entity, string objectType)
		{
			if (projectObjectMaps.ContainsKey(objectType))
			{
				return;
			}
			bool initialized = false;
			try
			{
				InitProjectObjectImpls(entity, objectType);
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					projectObjectMaps.Remove(objectType);
				}
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a type with no map; a null map entry gives an empty
		/// list.
		/// </summary>
		private ICollection<IProjectPart> GetProjectObjectImpls(string objectType)
		{
			IDictionary<string, IProjectPart> dictionary = projectObjectMaps[objectType];
			if (dictionary != null)
			{
				return new List<IProjectPart>(dictionary.Values);
			}
			return new List<IProjectPart>();
		}

		/// <summary>
		/// Proceeds only when the requested level exceeds both the type's finished level and any
		/// level in progress, which also stops recursion into the same type. Types implementing
		/// ILoadableProjectObject are parsed, and then each part is loaded to the requested level
		/// with progress reports. Other types are only parsed, and only for a COMPLETE request.
		/// Example: a COMPLETE request for qualifier types whose LoadedLevel is INFO parses them
		/// and raises LoadedLevel to COMPLETE; a second request then returns at once.
		/// </summary>
		private void LoadProjectObjectImpls(IEntity entity, string objectType, LoadLevel loadLevel)
		{
			ProjectLoadInfo projectLoadInfo = MakeProjectLoadInfo(objectType);
			if (loadLevel > projectLoadInfo.LoadedLevel && loadLevel > projectLoadInfo.LoadingLevel)
			{
				ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
				projectLoadInfo.LoadingLevel = loadLevel;
				try
				{
					if (typeof(ILoadableProjectObject).IsAssignableFrom(projectObjectInfo.ImplementationType))
					{
						LoadProjectObjectImpls(entity, projectObjectInfo.ObjectType);
						ICollection<IProjectPart> projectObjectImpls = GetProjectObjectImpls(projectObjectInfo.ObjectType);
						int loadedCount = 0;
						IModelItem modelItem = (IModelItem)this.customizationModel;
						// The calls made with 1 and -1 bracket the per-part calls made with 0.
						modelItem.OnProgressFeedback(modelItem, "Loading content", 1);
						foreach (ILoadableProjectObject item in projectObjectImpls)
						{
							modelItem.OnProgressFeedback(modelItem, "Loading content of project entity " + ++loadedCount + " ... ", 0);
							item.Load(projectLoadInfo.LoadingLevel);
						}
						modelItem.OnProgressFeedback(modelItem, "Loading content", -1);
					}
					else if (projectLoadInfo.LoadingLevel >= LoadLevel.COMPLETE)
					{
						LoadProjectObjectImpls(entity, projectObjectInfo.ObjectType);
					}
					if (projectLoadInfo.LoadingLevel > projectLoadInfo.LoadedLevel)
					{
						projectLoadInfo.LoadedLevel = projectLoadInfo.LoadingLevel;
					}
				}
				finally
				{
					// The in-progress level is reset even after an exception, so a failed load can
					// be retried.
					projectLoadInfo.LoadingLevel = LoadLevel.INFO;
				}
			}
		}

		/// <summary>
		/// Loads every configured type to the requested level, in table order, and records that
		/// level as reached. A request at or below the finished or in-progress level returns at
		/// once.
		/// </summary>
		private void Load(IEntity entity, LoadLevel loadLevel)
		{
			if (!(loadLevel <= projectLoadedLevel) && !(loadLevel <= projectLoadingLevel))
			{
				projectLoadingLevel = loadLevel;
				try
				{
					ProjectObjectInfo[] array = projectObjectInfo;
					foreach (ProjectObjectInfo projectObjectInfo in array)
					{
						LoadProjectObjectImpls(entity, projectObjectInfo.ObjectType, projectLoadingLevel);
					}
					if (projectLoadingLevel > projectLoadedLevel)
					{
						projectLoadedLevel = projectLoadingLevel;
					}
				}
				finally
				{
					projectLoadingLevel = LoadLevel.INFO;
				}
			}
		}

		/// <summary>
		/// All three part types are read from the IDO model XML and identified by their Identifier
		/// attribute. The two entity container types share one list element and differ only by
		/// object tag.
		/// </summary>
		static IdoModelXmlSerializer()
		{
			TemplateXmlNode = null;
			projectObjectInfo = new ProjectObjectInfo[3]
			{
				ProjectObjectInfo.NewXmlProjectObjectInfo(ImplConstants.PrjOtIdoQualifierType, typeof(QualifierTypeInternal), ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagQualifierTypes, ImplConstants.XmlTagQualifierType, new string[1]
				{
					ImplConstants.XmlAttIdentifier
				}, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.CreateTypes2, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.ParseXmlTypes2),
				ProjectObjectInfo.NewXmlProjectObjectInfo(ImplConstants.PrjOtIdoDynamicEntityContainerType, typeof(DynamicEntityContainerTypeInternal), ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagEntityContainerTypes, ImplConstants.XmlTagDynamicEntityContainerType, new string[1]
				{
					ImplConstants.XmlAttIdentifier
				}, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.CreateTypes2, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.ParseXmlTypes2),
				ProjectObjectInfo.NewXmlProjectObjectInfo(ImplConstants.PrjOtIdoEntityContainerType, typeof(EntityContainerTypeInternal), ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagEntityContainerTypes, ImplConstants.XmlTagEntityContainerType, new string[1]
				{
					ImplConstants.XmlAttIdentifier
				}, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.CreateTypes2, AlraVia.Customization.Model.Project.Xml.QualifierTypes.ProjectObjectInfo.ParseXmlTypes2)
			};
		}
	}
}
