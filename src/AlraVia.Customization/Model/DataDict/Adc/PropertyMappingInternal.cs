/*
 * Wraps one PropertyMapping XML element that pairs a property type of a relation's source entity
 * type with a property type on the target side. A mapping is built either from two given property
 * types, where createDOM writes a fresh element, or from an existing node. Both paths go through
 * SetXmlNode, which stores the node and then runs parseDOM to turn the PropertyTypeRef children
 * back into property type objects. The identifier setters and the case-sensitivity flag write
 * straight into the held node and mark the mapping modified. The casesensitive attribute always
 * holds the inverse of IsCaseInsensitiveSearchable.
 */
namespace AlraVia.Customization.Model.DataDict.Adc
{

	using AlraVia.adc.ido.util;
	using AlraVia.Customization.Lib.Impl;
	using AlraVia.Customization.Lib.Util;
	using AlraVia.Customization.Model.Project.Adc;
	using System;
	using System.Xml;
	using AlraVia.Cafe.Model;

	/// <summary>
	/// Class definition <code>PropertyMappingInternal</code>.
	/// </summary>
	public class PropertyMappingInternal : XmlNodeProjectPart, IPropertyMappingInternal, XMLSerializable
	{
		#region private object variables

		/// <summary>
		/// Resolved by parseDOM from the first PropertyTypeRef child, or given to the first
		/// constructor; falls back to an error type when no descriptor matches.
		/// </summary>
		private IPropertyType _sourcePropertyType;
		/// <summary>
		/// Resolved from the second PropertyTypeRef child, searched in the target entity type's
		/// descriptors first and then in the core primitive types.
		/// </summary>
		private IPropertyType _targetPropertyType;
		/// <summary>
		/// In-memory inverse of the casesensitive attribute: true only when the attribute reads
		/// "false" or 0.
		/// </summary>
		private bool _caseInsensitiveSearchable;
		/// <summary>
		/// Owning relation; it supplies the project, the base project object and the source and
		/// target entity types used for lookups.
		/// </summary>
		private RelationTypeInternal _relationType;

		#endregion


		#region constructors

		/// <summary>
		/// The mapping reuses the base object type name of the relation that owns it, paired with
		/// the property-mapping object type and this class.
		/// </summary>
		private static ProjectObjectInfo NewProjectObjectInfo(string projectXmlTypeName)
		{
			ProjectObjectInfo info = ProjectObjectInfo.NewPrivateProjectObjectInfo(ImplConstants.PrjOtPropertyMapping,
				typeof(PropertyMappingInternal), projectXmlTypeName);
			return info;
		}

		/// <summary>
		/// Creates a new mapping from two resolved property types; either one being null raises
		/// ArgumentException before any state is set.
		/// </summary>
		protected internal PropertyMappingInternal(RelationTypeInternal relationType, IPropertyType sourcePropertyType,
				IPropertyType targetPropertyType, XmlDocument xmlDocument)
				: base(relationType.Project, NewProjectObjectInfo(relationType.ProjectObjectInfo.BaseObjectTypeName), relationType.BaseProjectObject)
		{

			if (sourcePropertyType == null || targetPropertyType == null)
			{
				throw new System.ArgumentException("propertyTypes have to be not null");
			}

			this._relationType = relationType;
			this._sourcePropertyType = sourcePropertyType;
			this._targetPropertyType = targetPropertyType;
			_caseInsensitiveSearchable = false;

			// The fields must already be set here because createDOM reads both identifiers;
			// parseDOM then runs on the new element and replaces a type with a matching descriptor
			// from the relation's entity types where one is found.
			SetXmlNode(createDOM(xmlDocument));

			// Reset after SetXmlNode so that building the element does not count as an edit;
			// unlike the node-based constructor, this path flags the object as newly created.
			IsModified = false;
			IsNewlyCreated = true;
		}

		/// <summary>
		/// Adopts an existing PropertyMapping node; both types start null so parseDOM resolves
		/// them, and it throws ArgumentException if either is still null after lookup and
		/// error-type fallback.
		/// </summary>
		protected internal PropertyMappingInternal(RelationTypeInternal relationType, XmlNode node) : 
			base(relationType.Project, NewProjectObjectInfo(relationType.ProjectObjectInfo.BaseObjectTypeName), relationType.BaseProjectObject)
		{
			this._relationType = relationType;
			this._sourcePropertyType = null;
			this._targetPropertyType = null;
			_caseInsensitiveSearchable = false;

			SetXmlNode(node);

			IsModified = false;
		}
		#endregion

		#region IPropertyMappingInternal Members

		public IPrimitiveType SourcePropertyType
		{
			get
			{
				// The explicit cast throws InvalidCastException if the stored type is not an
				// IPrimitiveType.
				return (IPrimitiveType)_sourcePropertyType;
			}
			set
			{
			}
		}

		public IPrimitiveType TargetPropertyType
		{
			get
			{
				return (IPrimitiveType)_targetPropertyType;
			}
			set
			{
			}
		}
		/// <summary>
		/// Writes the identifier into the PropertyTypeRef child at index 0, the source slot; the
		/// held type object is left unchanged until parseDOM runs again. IsModified is set even
		/// when no node is present.
		/// </summary>
		public void SetSourcePropertyTypeIdentifier(string identifier) 
		{
			if (this._sourcePropertyType != null) 
			{
                XmlNode node = GetXmlNode();
				if (node != null) 
				{
					XmlDocument document = node.OwnerDocument;
					XmlElement srcPropertyType = XmlUtil.GetCreateChildElement(node, "PropertyTypeRef", 0);
					srcPropertyType.SetAttribute(ImplConstants.XmlAttIdentifier, identifier);
				}
			}
			IsModified = true;
		}
		/// <summary>
		/// Same as the source setter but for the PropertyTypeRef child at index 1, the target slot
		/// read by parseDOM.
		/// </summary>
		public void SetTargetPropertyTypeIdentifier(string identifier) 
		{
			if (this._sourcePropertyType != null) 
			{
                XmlNode node = GetXmlNode();
				if (node != null) 
				{
					XmlDocument document = node.OwnerDocument;
					XmlElement srcPropertyType = XmlUtil.GetCreateChildElement(node, "PropertyTypeRef", 1);
					srcPropertyType.SetAttribute(ImplConstants.XmlAttIdentifier, identifier);
				}
			}
			IsModified = true;
		}

		public bool IsCaseInsensitiveSearchable
		{
			get
			{
				return _caseInsensitiveSearchable;
			}
			set
			{
				// Only a real change touches the node and the modified flag; setting the same
				// value again is a no-op. The attribute is written inverted, so true becomes
				// casesensitive="false".
				if (this._caseInsensitiveSearchable != value) 
				{
					this._caseInsensitiveSearchable = value;
					if (GetXmlNode() != null) 
					{
						XmlUtil.SetAttributeValue(GetXmlNode(), "casesensitive", this._caseInsensitiveSearchable ? "false" : "true");
					}
					IsModified = true;
				}
			}
		}

		#endregion

		public override string ToString()
		{
			string returnvalue = GetType().ToString() + ":";
			returnvalue = returnvalue + " RelationType=" + (_relationType == null ? "null" : _relationType.getIdentifier());
			returnvalue = returnvalue + " SourcePropertyType=" + (_sourcePropertyType == null ? "null" : _sourcePropertyType.Identifier);
			returnvalue = returnvalue + " TargetPropertyType=" + (_targetPropertyType == null ? "null" : _targetPropertyType.Identifier);
			return returnvalue;
		}
		/// <summary>
		/// Compares source types first; the target types are compared only when the other mapping
		/// has a target and the sources matched. Example: equal sources with a null target on the
		/// other side give true from the source comparison alone.
		/// </summary>
		public override bool Equals(object toWhat)
		{
			bool equal = false;
			if (toWhat is PropertyMappingInternal)
			{
				PropertyMappingInternal test = (PropertyMappingInternal)toWhat;
				equal = test._sourcePropertyType.Equals(_sourcePropertyType);
				if (test._targetPropertyType != null)
				{
					equal &= equal ? test._targetPropertyType.Equals(_targetPropertyType) : equal;
				}
			}
			return equal;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Every node change re-parses, so the held types and the flag follow whatever node is set.
		/// </summary>
		public override void SetXmlNode(XmlNode xmlNode)
		{
			base.SetXmlNode(xmlNode);
			parseDOM(xmlNode);
		}

		#region XMLSerializable Members

		/// <summary>
		/// Registers the PropertyMapping tag with XMLFactory when the type is initialized; the
		/// field keeps the returned map.
		/// </summary>
		private static System.Collections.Generic.IDictionary<string, System.Type> _xmlTags = XMLFactory.addXMLTag("PropertyMapping", typeof(PropertyMappingInternal));

		/// <summary>
		/// Child order matters: parseDOM treats the first PropertyTypeRef as the source and the
		/// second as the target. A target reference is written only when a target type is present.
		/// </summary>
		private XmlElement createDOM(XmlDocument document)
		{
			XmlElement propertyMapping = document.CreateElement("PropertyMapping");

			propertyMapping.SetAttribute("casesensitive", _caseInsensitiveSearchable ? "false" : "true");

			XmlElement srcPropertyType = document.CreateElement("PropertyTypeRef");
			srcPropertyType.SetAttribute("Identifier", SourcePropertyType.Identifier);
			propertyMapping.AppendChild(srcPropertyType);
			if (TargetPropertyType != null)
			{

				XmlElement destPropertyType = document.CreateElement("PropertyTypeRef");
				destPropertyType.SetAttribute("Identifier", TargetPropertyType.Identifier);
				propertyMapping.AppendChild(destPropertyType);
			}

			return propertyMapping;
		}

		public virtual XmlElement toDOM(XmlDocument document)
		{
			// Returns a deep copy imported into the given document, so the held node stays in its
			// own document.
			return (XmlElement) document.ImportNode(GetXmlNode(), true);
		}

		public virtual void parseDOM(XmlNode node)
		{
			Object obj = XMLFactory.extractPropertyFromNode("casesensitive", node, null);
			// Example: casesensitive="false" or the integer 0 makes the mapping case-insensitive;
			// "true", any other value or a missing attribute leaves it false.
			if ("false".Equals(obj) || 0.Equals(obj))
			{
				_caseInsensitiveSearchable = true;
			}
			else
			{
				_caseInsensitiveSearchable = false;
			}

			// Collects direct children with the PropertyTypeRef tag in document order; the loop
			// reads exactly the first two.
			System.Collections.IList propertyTypes = GetNamedNodes(node, ImplConstants.XmlTagPropertyTypeRef);
			string IDsrcPT = "";
			string IDdestPT = "";
			for (int i = 0; i < 2; i++)
			{
				XmlNode pt = (XmlNode)propertyTypes[i];
				if (i == 0 && pt != null)
				{
					IDsrcPT = pt.Attributes[ImplConstants.XmlAttIdentifier].Value;
					// Only the source entity type's primitive descriptors are searched, and the
					// first identifier match wins.
					IEntityType srcET = RelationType.SourceEntityType;
					if (srcET != null)
					{
						foreach (IPrimitiveDescriptor pd in srcET.PrimitiveDescriptors)
						{
							IPropertyType srcPT = pd.PropertyType;
							if (srcPT.Identifier == IDsrcPT)
							{
								_sourcePropertyType = srcPT;
								break;
							}
						}
					}
					// An unresolved identifier becomes an error type with Error severity created
					// by the customization context, so the mapping still loads.
					if (_sourcePropertyType == null)
					{
						_sourcePropertyType = RelationType.Project.CustomizationContext.CreateErrorType(IDsrcPT, typeof(IPrimitiveType), ErrorItemErrorType.Error) as IPropertyType;
					}
				}
				if (i == 1 && pt != null)
				{
					IDdestPT = pt.Attributes[ImplConstants.XmlAttIdentifier].Value;
					IEntityType destET = RelationType.TargetEntityType;
					if (destET != null)
					{
						foreach (IPrimitiveDescriptor pd in destET.PrimitiveDescriptors)
						{
							IPropertyType destPT = pd.PropertyType;
							if (destPT.Identifier == IDdestPT)
							{

								_targetPropertyType = destPT;
								break;
							}
						}
						// The core primitive types are searched only when a target entity type
						// exists and none of its descriptors matched.
						if (_targetPropertyType == null)
						{
							System.Collections.Generic.IEnumerable<IPrimitiveType> primitiveTypes = RelationType.Project.CustomizationContext.CorePrimitiveTypeDescriptors;
							foreach (IPropertyType coreType in primitiveTypes)
							{
								if (coreType.Identifier == IDdestPT)
								{
									_targetPropertyType = coreType;
									break;
								}
							}
						}
					}
					if (_targetPropertyType == null)
					{
						_targetPropertyType = RelationType.Project.CustomizationContext.CreateErrorType(IDdestPT, typeof(IPrimitiveType), ErrorItemErrorType.Error) as IPropertyType;
					}
				}
			}
			//throw exception if property don't exist
			if (_sourcePropertyType == null || _targetPropertyType == null)
			{
				// The message gets one extra line for each side that is still missing, naming the
				// identifier that was read.
				string errorMsg = "Tried to parse a PropertyMapping without source or target PropertyType.";
				if (_sourcePropertyType == null)
				{
					errorMsg += "\r\nThe source property type with identifier '" + IDsrcPT + "' does not exist!";
				}
				if (_targetPropertyType == null)
				{
					errorMsg += "\r\nThe target property type with identifier '" + IDdestPT + "' does not exist!";
				}
				throw new System.ArgumentException(errorMsg);
			}
		}
		#endregion

		/// <returns> all nodes with given name. </returns>
		private System.Collections.IList GetNamedNodes(XmlNode node, string name)
		{
			System.Collections.ArrayList nodeList = new System.Collections.ArrayList();
			foreach (XmlNode childNode in node.ChildNodes)
			{
				// Compares the node's qualified name exactly, so a prefixed or differently cased
				// tag is not collected.
				if (childNode.Name.Equals(name))
				{
					nodeList.Add(childNode);
				}
			}
			return nodeList;
		}
		private RelationTypeInternal RelationType
		{
			get
			{
				return this._relationType;
			}
		}
	}
}
