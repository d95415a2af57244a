#region Using declarations
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.adc.ido.util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Adc;

#endregion // Using declarations

namespace AlraVia.Customization.Model.DataDict.Adc
{
	/// <summary>
	/// Summary description for RelationTypeInternal.
	/// </summary>
	public class RelationTypeInternal : PropertyTypeInternal, IRelationTypeInternal
	{
		/// <summary>
		/// Shared by every instance: each constructor chain passes its current value to
		/// setEntityType, so it must be set before relation types are built.
		/// </summary>
		public static IEntityType myEntityType                                = null;
		private IEntityType _destination;
		private IEntityType _source;
		/// <summary>
		/// Holds PropertyMappingInternal objects; the IsModified getter casts each element to that
		/// type.
		/// </summary>
		private ArrayList _propertyMappings;
		private bool _isUnivalent;

        protected internal RelationTypeInternal(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject projectXml,
				object[] idValues
		) :
				this(
						project,
						projectObjectInfo,
						projectXml
				)
		{
			this.IdValues = idValues;
			this.IsNewlyCreated = true;
			this.SetXmlNode(toDOM(this.ProjectXml.XmlDocument));
			// Cleared last so that the steps above do not leave the new object flagged as
			// modified.
			this.IsModified = false;
		}

		/// <summary>
		/// Create Attribute using attribute information.
		/// </summary>
		protected RelationTypeInternal(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject projectXml
		) :
				base(
						project,
						projectObjectInfo,
						projectXml
				)
		{
			this.setEntityType(myEntityType);

			_propertyMappings = new ArrayList();
			_isUnivalent = false;
			_destination = null;
			_source = null;
			setProperty("Type", "PropertyType");
			setProperty("Subtype", "Relation");
		}		

        protected internal RelationTypeInternal(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject projectXml,
				XmlPropertySet xmlPropertySet
		) :
				this(
						project,
						projectObjectInfo,
						projectXml
				)
		{
			// Uses the element of the loaded property set rather than serializing a new one, as
			// the idValues constructor does.
			this.SetXmlNode(xmlPropertySet.XmlNode);
			this.IsModified = false;
		}

		#region IRelationTypeInternal implementation
		public virtual IPropertyMappingInternal CreatePropertyMappingInternal(
				IPrimitiveType sourcePropertyType,
				IPrimitiveType targetPropertyType
		)
		{
			// Both arguments are cast to IPropertyType, so a primitive type that does not
			// implement it throws InvalidCastException before the XML or the list changes.
			PropertyMappingInternal propertyMapping = new PropertyMappingInternal(
					this,
                    (IPropertyType)sourcePropertyType,
                    (IPropertyType)targetPropertyType,
					this.GetXmlNode().OwnerDocument
			);
			XmlNode xmlNode = this.GetXmlNode();
			// The mapping is written into the container element and also added to the list, so the
			// attached XML and the in-memory list grow together.
			XmlElement childCollection = XmlUtil.GetCreateChildElement(xmlNode, ImplConstants.XmlTagPropertyMappings);
			if (childCollection != null && propertyMapping != null)
			{
                XmlDocument ownerDocument = xmlNode.OwnerDocument;
				childCollection.AppendChild(((XMLSerializable)propertyMapping).toDOM(ownerDocument));
			}
            this._propertyMappings.Add(propertyMapping);
            this.IsModified = true;
			return propertyMapping;
		} // end of: createPropertyMapping

		/// <summary>
		/// removes the given PropertyMappingInternal from this RelationTypeInternal object
		/// </summary>
		/// <param name="propertyMappingInternal"></param>
		public virtual void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal)
		{
			// IndexOf matches by Equals; the loop below removes every matching entry and disposes
			// the mapping after each removal, working on the in-memory list only.
			int index = this._propertyMappings.IndexOf(propertyMappingInternal);

			// Compare indices and not objects themseleves, because the same property
			// mapping could have been linked to different attributes.
			// Remove that mapping only.
			if (-1 < index)
			{
				this.IsModified = true;

				// It is expected that the given propertyMappingInternal object is only
				// existing once withing its parent RelationTypeInternal object.
				// Therefore the following code is just of precaution.
				while (-1 < index)
				{
					// remove the object from the object model
					this._propertyMappings.RemoveAt(index);

					// check if the same object is assigned to another mapping
					index = this._propertyMappings.IndexOf(propertyMappingInternal);

					// release all internal references of propertyMappingInternal object
					(propertyMappingInternal as PropertyMappingInternal).dispose();
				} // end of: while
			} // end of: if
		} // end of: removePropertyMapping

		
		#region Getters

		public ICollection PropertyMappingsInternal
		{
			get 
			{
				// Returns the live list, so callers see later additions and removals.
				return this._propertyMappings;
			}
		}
		#endregion Getters

        public virtual IEntityType SourceEntityType
		{
			set 
			{
				// A null value clears the field but leaves any EntityTypeRef already in the XML,
				// and the object is marked modified either way.
				_source = value;

				// If the value is valid, then store it in the loaded object tree. Otherwise
				// just discard it.
				if (_source != null)
				{
					XmlNode xmlRelation = this.GetXmlNode();
					if (xmlRelation != null)
					{
						XmlDocument doc = xmlRelation.OwnerDocument;
						// This call has no index and is used for the source reference, while the
						// target setter passes index 1; parseDOM reads the first ref as the source
						// and the second as the target.
						XmlElement xmlSourceEntityTypeRef = XmlUtil.GetCreateChildElement(xmlRelation, ImplConstants.XmlTagEntityTypeRef);
						xmlSourceEntityTypeRef.SetAttribute(ImplConstants.XmlAttIdentifier, _source.Identifier);
					} // end of: if
				} // end of: if
                this.IsModified = true;
			}
			get 
			{
				return _source;
			}
		}
        public virtual IEntityType TargetEntityType
		{
			set 
            {
                _destination = value;

                // If the value is valid, then store it in the loaded object tree. Otherwise
                // just discard it.
                if (_destination != null)
                {
                    XmlNode xmlRelation = this.GetXmlNode();
                    if (xmlRelation != null)
                    {
                        XmlDocument doc = xmlRelation.OwnerDocument;
                        XmlElement xmlTargetEntityTypeRef = XmlUtil.GetCreateChildElement(xmlRelation, ImplConstants.XmlTagEntityTypeRef, 1);
                        xmlTargetEntityTypeRef.SetAttribute(ImplConstants.XmlAttIdentifier, _destination.Identifier);
                    } // end of: if
                } // end of: if
                this.IsModified = true;
            }
			get { return _destination; }
		}

		
		public bool IsUnivalent
		{
			get
			{
				return _isUnivalent;
			}
			set
			{
				// Only a real change touches the XML. The flag is written in lowercase with the
				// invariant culture (true gives "True", which becomes "true"), so parseDOM's exact
				// "true" comparison reads it back. With no attached node the field still changes,
				// but IsModified is left alone.
				if (_isUnivalent != value)
				{
					_isUnivalent = value;
					XmlNode xmlRelation = this.GetXmlNode();
					if (xmlRelation != null)
					{
						XmlUtil.SetAttributeValue(xmlRelation, ImplConstants.XmlAttToOne,_isUnivalent.ToString().ToLower(CultureInfo.InvariantCulture));
						this.IsModified = true;
					} // end of: if
				} // end of: if
			}
		} // end of: isUnivalent
		#endregion IRelationTypeInternal implementation

		public override void parseDOM(XmlNode xmlNode )
		{
			base.parseDOM (xmlNode);
			object attUnivalent = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttToOne);
			// A missing attribute, or any other text including "True", yields false.
			this._isUnivalent = "true".Equals(attUnivalent);
				
			foreach (XmlNode childNode in xmlNode.ChildNodes)
			{
				if (ImplConstants.XmlTagEntityTypeRef.Equals(childNode.Name))
				{
					string identifier = XmlUtil.GetAttributeValue(childNode, ImplConstants.XmlAttIdentifier);

					if (identifier == null)
					{
						throw new Exception("EntityTypeRef node invalid, no identifier found!");
					}

                    IEntityType entityType = Project.GetEntityType(identifier, false, true);
                    if (entityType == null)
                    {
                        // An unknown identifier is replaced by an error placeholder marked as a
                        // reference to a missing object, so loading continues; the exception below
                        // is thrown only if no placeholder can be made.
                        entityType = Project.CustomizationContext.CreateErrorType(identifier, typeof(IEntityType), ErrorItemErrorType.RefToNotExistingObject) as IEntityType;
                    }
                    if (entityType == null)
					{
						throw new Exception("EntityTypeRef node invalid, EntityType [" + identifier + "] not found in project [" + this.Project.Identifier + "]!");
					}

					// The first EntityTypeRef becomes the source and the second the target, and
					// any further ones are ignored; this relies on both fields being null when
					// parsing starts, as the constructors leave them.
					if (this._source == null)
						this._source = entityType;
					else if (this._destination == null)
						this._destination = entityType;
				}
				else if (ImplConstants.XmlTagPropertyMappings.Equals(childNode.Name))
				{
					this.parseXmlPropertyMappings(childNode);
				}
			}
		}

		private void parseXmlPropertyMappings( XmlNode xmlNode )
		{
			// Replaces the list rather than appending, so with several container elements only the
			// mappings of the last one remain.
			this._propertyMappings = new ArrayList();
			
			foreach (XmlNode childNode in xmlNode)
			{
				if (ImplConstants.XmlTagPropertyMapping.Equals(childNode.Name))
				{
					PropertyMappingInternal pm = new PropertyMappingInternal(this, childNode);
					this._propertyMappings.Add(pm);
				}
			}
		} // end of: parseXmlPropertyMappings

		protected virtual void parseXmlRelationMapping( XmlNode node )
		{
			// Unlike parseXmlPropertyMappings, this adds one mapping to the existing list.
			PropertyMappingInternal pm = new PropertyMappingInternal(this, node);
			this._propertyMappings.Add(pm);
		} // end of: parseXmlRelationMapping

		#region Overrides of TypeInternal
		public override string Identifier 
		{
			get 
			{
				return this.getIdentifier();
			}
			set 
			{
				this.setIdentifier(value);
			}
		}
		public override IEntityType EntityType 
		{
			get 
			{
				return this.getEntityType();
			}
		}

		public override bool IsModified 
		{
			get 
			{
                // The setter writes only the base flag, so setting false still lets this getter
                // report true while any mapping reports itself modified.
                if (base.IsModified)
				{
					return true;
				}
				else
				{
					if (_propertyMappings != null)
					{
						foreach (PropertyMappingInternal pm in _propertyMappings)
						{
							if (pm.IsModified)
							{
								return true;
							}
						} // end of: foreach
					} // end of:if 

					// if the control flow reaches this point, no modifications were found.
					// So return false.
					return false;	
				}
			}
			set 
			{
				base.IsModified = value;
			}
		}
		#endregion Overrides of TypeInternal


		#region Overrides of PropertySetInternal
		public override string ToString()
		{
			StringBuilder text = new StringBuilder(base.ToString());

			// Both ends must be set, because their Identifier is read directly. After the base
			// text the output looks like " Destination=A Source=B Relation Properties={source=x
			// <maps with> y ;source=p <maps with> q}".
			text.Append(" Destination=" + _destination.Identifier);
			text.Append(" Source=" + _source.Identifier);
			text.Append(" Relation Properties={");
			IEnumerator it = _propertyMappings.GetEnumerator();
			bool isFirst = true;
			while (it.MoveNext())
			{
				IPropertyMapping propMap = it.Current as IPropertyMapping;
				text.Append((isFirst?"source=":" ;source=") + propMap.SourcePropertyType.Identifier + " <maps with> " + propMap.TargetPropertyType.Identifier);
				isFirst = false;
			}
			text.Append("}");

			char[] retChars = text.ToString().ToCharArray();
			return new string(retChars);
		} // end of: ToString()
		
		public override bool Equals( object toWhat )
		{
			bool equal = false;
			if (toWhat is RelationTypeInternal)
			{
				equal = base.Equals (toWhat);
				RelationTypeInternal other = (RelationTypeInternal)toWhat;
                // Beyond the base check only the destination is compared; the source and the
                // mappings are not. GetHashCode stays on the base, so equal objects keep equal
                // hashes.
                equal &= (equal ? object.Equals(other._destination, this._destination) : equal);
			}
			return equal;		
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion Overrides of PropertySetInternal

		#region Overrides of JDOMNodeInternal
		public override System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
		{
			XmlElement xmlRelationType = base.toDOM(document);

			// Construct and append source entity type
			if (this.SourceEntityType != null)
			{
				XmlElement xmlSourceEntityTypeRef = document.CreateElement(ImplConstants.XmlTagEntityTypeRef);
				xmlSourceEntityTypeRef.SetAttribute(ImplConstants.XmlAttIdentifier, SourceEntityType.Identifier);
				xmlRelationType.AppendChild(xmlSourceEntityTypeRef);
			}

			//	Construct and append target entity type
			if (_destination != null)
			{
				XmlElement xmlTargetEntityTypeRef = document.CreateElement(ImplConstants.XmlTagEntityTypeRef);
				xmlTargetEntityTypeRef.SetAttribute(ImplConstants.XmlAttIdentifier, this._destination.Identifier);
				xmlRelationType.AppendChild(xmlTargetEntityTypeRef);
			}


			//	Construct and append relation mappings
			IEnumerator it = this._propertyMappings.GetEnumerator();
			// The container is created lazily, so no element is added when the list is empty or
			// holds only nulls; a non-null mapping that is not XMLSerializable still causes an
			// empty container to be emitted.
			XmlElement xmlPropertyMappings = null;
			while (it.MoveNext())
			{
				IPropertyMapping propMap = (IPropertyMapping) it.Current;
				if (propMap != null)
				{
					if (xmlPropertyMappings == null)
					{
						xmlPropertyMappings = document.CreateElement("PropertyMappings");
					}
					if (propMap is XMLSerializable)
					{
						xmlPropertyMappings.AppendChild(((XMLSerializable) propMap).toDOM(document));
					}
				}
			}
			if (xmlPropertyMappings != null)
			{
				xmlRelationType.AppendChild(xmlPropertyMappings);
			}
	

			return xmlRelationType;
		} // end of: toDOM
		#endregion Overrides of JDOMNodeInternal

		/// <summary>
		/// As a static field initializer this runs when the type is initialized, registering the
		/// RelationType tag for this class through XMLFactory.addXMLTag.
		/// </summary>
		static IDictionary<string, Type> _xmlTags = AlraVia.adc.ido.util.XMLFactory.addXMLTag("RelationType", typeof(AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal) );
	}
}
