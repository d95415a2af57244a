namespace AlraVia.Customization.Model.DataDict.Adc
{
	using AlraVia.adc.ido.util;
	using AlraVia.Customization.Lib;
	using AlraVia.Customization.Lib.Impl;
	using AlraVia.Customization.Lib.Util;
	using AlraVia.Customization.Model.Project.Adc;
	using System;
	using System.Collections;
	using System.Text;
	using System.Xml;
	using AlraVia.Cafe.Model;

	using JInvalidPropertyTypeException = System.ArgumentException;

	/// <summary>
	/// Class definition <code>TypeInternal</code>.
	/// </summary>
	public class TypeInternal : XmlNodeProjectPart, XMLSerializable
	{

		/// <summary>
		/// A Hashtable, that is supposed to contain the keys (Strings) and the values (Objects expected, but typecasting will)
		/// of the property "members" of a class.
		/// e.g. for a class ATAgent, these pairs are of the form (Identifier,&lt;entityId of the agent instance&gt;)
		/// </summary>
		private Hashtable _propertySet;

		private IEntityType entityType;

		#region private protected, protected, and internal class constructors

		/// <summary>
		/// This constructor is only provided because it was required by the XMLFactory.
		/// It's not supposed to be used otherwise, okay?
		/// </summary>
		protected TypeInternal() : base()
		{
			this._propertySet = new Hashtable();
		}


		/// <summary>
		/// This constructor is only provided because it was required by the XMLFactory.
		/// It's not supposed to be used otherwise, okay?
		/// </summary>
		protected internal TypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, Object[] idValues) : this(project, projectObjectInfo, projectXml)
		{
			IdValues = idValues;
			IsNewlyCreated = true;
			SetXmlNode(toDOM(ProjectXml.XmlDocument));
			IsModified = false;
		}

		protected internal TypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlNode xmlNode) : this(project, projectObjectInfo, projectXml)
		{
			SetXmlNode(xmlNode);
			IsModified = false;
		}

		protected TypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(project, projectObjectInfo, projectXml)
		{
			this._propertySet = new Hashtable();
		}
		#endregion

		#region manage project attributes (key-value pairs) in propertySet

		private static System.Collections.Hashtable _propertyTemplates = new System.Collections.Hashtable();

		/// <summary>
		/// The IdValues key returns the IdValues array, not a table entry. The two identifier keys
		/// read the same Id entry.
		/// </summary>
		public override object getProperty(string key)
		{
			if (ImplConstants.PrjPtIdValues.Equals(key))
			{
				return IdValues;
			}
			if ("nordaza.dms:Identifier".Equals(key))
			{
				key = "nordaza.dms:Id";
			}
			else if (ImplConstants.XmlAttIdentifier.Equals(key))
			{
				key = "nordaza.dms:Id";
			}

			else if (key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName"))
			{
				// The localized keys are reached only when the key is neither identifier alias; a
				// missing entry is replaced by an empty LocalizedString, so these getters never
				// return null.
				AlraVia.Cafe.Model.LocalizedString locStr = _propertySet[key] as AlraVia.Cafe.Model.LocalizedString;
				if (locStr == null)
				{
					locStr = new AlraVia.Cafe.Model.LocalizedString();
					setProperty(key, locStr, false); // do not trigger ProjectModified event!
				}
				return locStr;
			}

			return _propertySet[key];
		}

		/// <summary>
		/// Uses the same key aliasing as getProperty, so setIdentifier and the Identifier attribute
		/// key both write the Id entry. The IdValues key bypasses the table and raises no events.
		/// </summary>
		public override void setProperty(string key, object val)
		{
			if (ImplConstants.PrjPtIdValues.Equals(key))
			{
				IdValues = (object[])val;
				return;
			}
			if ("nordaza.dms:Identifier".Equals(key))
			{
				key = "nordaza.dms:Id";
			}
			else if (ImplConstants.XmlAttIdentifier.Equals(key))
			{
				key = "nordaza.dms:Id";
			}
			setProperty(key, val, true);
		}

		/// <summary>
		/// Nothing happens when PropertyHandler reports the values equal. A change to the Id key
		/// fires a second event for IdValues, passing the old value wrapped in a one-element array.
		/// With modify false, no events are fired.
		/// </summary>
		private void setProperty(string key, object val, bool modify)
		{
			object oldValue = _propertySet[key];
			if (!PropertyHandler.EqualsSave(val, oldValue))
			{
				// the PropertyChangedListeners still work with the old setting for the Id
				// so we first change the key, then fire the event, then (in case of a failure) roll back
				// the changes before re-throwing the exception
				DoSetProperty(key, val, modify);
				try
				{
					if (modify)
					{
						FirePropertyChangedEvent(this, key, oldValue);
						if (key.Equals("nordaza.dms:Id"))
						{
							FirePropertyChangedEvent(this, ImplConstants.PrjPtIdValues, new object[] { oldValue });
						}
					}
				}
				catch (JInvalidPropertyTypeException ipte)
				{
					// If the old value was null, this rollback removes the key instead of
					// restoring an entry.
					DoSetProperty(key, oldValue, modify);
					throw ipte;
				}
			}
		}

		/// <summary>
		/// A non-null value is stored and mirrored: the Id goes into the identifier attribute and
		/// localized texts into child elements. A null value removes the entry and, for localized
		/// keys, the matching child node; a null value for a missing key changes nothing. Removing
		/// the Id does not touch the attribute.
		/// </summary>
		private void DoSetProperty(string key, object val, bool modify)
		{
			//IC SDL10769
			// setProperty is allowed to set Info-properties 
			object oldValue = _propertySet[key];
			if (val != null)
			{
				// since all information is optional--all modification is set through setProperty
				this._propertySet[key] = val;
				// These fields are always changed in a modification
				if (modify)
				{
					IsModified = true;
				}
				if (GetXmlNode() != null && "nordaza.dms:Id".Equals(key))
				{
					XmlUtil.SetAttributeValue(GetXmlNode(), ImplConstants.XmlAttIdentifier, val);
				}
				else if (GetXmlNode() != null && (key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName")))
				{
					XMLFactory.addPropertyToElement(key, val, false, GetXmlNode() as XmlElement);
				}
			}
			else if (this._propertySet.ContainsKey(key))
			{
				// property removed, reset to default
				this._propertySet.Remove(key);
				// These fields are always changed in a modification
				if (modify)
				{
					IsModified = true;
				}
				if (key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName"))
				{
					if (GetXmlNode() != null)
					{
						XmlNode child = XMLFactory.getNodeNamed(GetXmlNode(), key);
						GetXmlNode().RemoveChild(child);
					}
				}
			}
		}
		#endregion

		#region entity id methods

		public virtual string getEntityId()
		{
			return (string) getProperty("nordaza.dms:Id");
		}

		public virtual string getId()
		{
			return getEntityId();
		}

		public virtual void setEntityId(string str)
		{
			setProperty("nordaza.dms:Id", str);
		}

		public virtual long getOwnerId()
		{
			// The entry must hold a boxed long; a missing entry makes the unboxing cast throw.
			return (long)getProperty("nordaza.dms:OwnerId");
		}
		#endregion

		#region project lifetime methods

		/// <summary>
		/// Without a project these flags read false and writes are dropped, so property changes on
		/// a detached object never mark it modified.
		/// </summary>
		public override bool IsNewlyCreated
		{
			get
			{
				return this.Project != null && base.IsNewlyCreated;
			}
			set
			{
				if (this.Project != null)
				{
					base.IsNewlyCreated = value;
				}
			}
		}

		public override bool IsModified
		{
			get
			{
				return this.Project != null && base.IsModified;
			}
			set
			{
				if (this.Project != null)
				{
					base.IsModified = value;
				}
			}
		}

		public override bool isMarkedForDisposal()
		{
			return this.Project != null && base.isMarkedForDisposal();
		}

		public override bool isDisposed()
		{
			return this.Project != null && base.isDisposed();
		}
		#endregion

		#region entity type methods

		/// <summary>
		/// A null entity type clears the field but leaves the earlier entity-type properties in
		/// place. Each setProperty call here fires events and sets IsModified, which is why the
		/// entry constructors reset IsModified afterwards.
		/// </summary>
		protected internal virtual void setEntityType(IEntityType et)
		{
			entityType = et;
			if (et != null)
			{
				setProperty("EntityType", et);
				setProperty("EntityTypeIdentifier", et.Identifier);
				// let's write the whole inheritance hierarchy in this key
				string typeString = "";
				bool first = true;
				while (et != null)
				{
					// Builds the chain root first. Example: C with super B, and B with super A,
					// gives "C", then "B.C", then "A.B.C".
					typeString = et.Identifier + (first ? "" : "." + typeString);
					et = et.SuperEntityType;
					first = false;
				}
				setProperty("EntityTypeString", typeString);
			}
		}

		public virtual IEntityType getEntityType()
		{
			return entityType;
		}
		#endregion

		#region identifier methods

		public virtual string getIdentifier()
		{
			// The identifier key is mapped to the Id entry, so this returns the same value as
			// getEntityId.
			return (string) getProperty("nordaza.dms:Identifier");
		}

		public virtual void setIdentifier(string str)
		{
			setProperty("nordaza.dms:Identifier", str);
		}
		#endregion

		#region displayname and description methods

		/// <summary>
		/// The Ex properties are settable, while the plain ones further down are read-only; both
		/// read through getProperty and so get an empty LocalizedString when none is stored.
		/// </summary>
		public virtual AlraVia.Cafe.Model.LocalizedString ShortDisplayNameEx
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString)getProperty("ShortDisplayName");
			}
			set
			{
				setProperty("ShortDisplayName", value);
			}
		}

		public virtual AlraVia.Cafe.Model.LocalizedString LongDisplayNameEx
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString)getProperty("LongDisplayName");
			}
			set
			{
				setProperty("LongDisplayName", value);
			}
		}

		public virtual AlraVia.Cafe.Model.LocalizedString DescriptionEx
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString)getProperty("Description");
			}
			set
			{
				setProperty("Description", value);
			}
		}

		public virtual AlraVia.Cafe.Model.LocalizedString ShortDisplayName
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString) getProperty("ShortDisplayName");
			}
		}

		public virtual AlraVia.Cafe.Model.LocalizedString LongDisplayName
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString) getProperty("LongDisplayName");
			}
		}

		public virtual AlraVia.Cafe.Model.LocalizedString Description
		{
			get
			{
				return (AlraVia.Cafe.Model.LocalizedString) getProperty("Description");
			}
		}
		#endregion

		#region ixo security methods

		public virtual void addRight(long principalId, AccessRights accessRights)
		{
		}

		public virtual void clearRights()
		{
		}

		public virtual void disposeRight(long principalId)
		{
		}

		public virtual IDictionary getRights()
		{
			return null;
		}

		public virtual AccessRights getRight(long principalId)
		{
			return AccessRights.READ;
		}
		public virtual void setRight(long principalId, AccessRights accessRights)
		{
		}
		#endregion

		#region validity methods

		public virtual bool isValid()
		{
			return true;
		}
		#endregion


		public virtual bool userHasRight(AccessRights accessRights)
		{
			return true;
		}

		#region equals

		public override string ToString()
		{
			// Example output: Full.TypeName:abc{k1=v1;k2=v2} EntityType=X. The pairs follow
			// Hashtable order, which is unspecified.
			StringBuilder retVal = new StringBuilder(GetType().FullName + ":");
			retVal.Append(getIdentifier());
			retVal.Append("{");

			System.Collections.IEnumerator iterator = this._propertySet.Keys.GetEnumerator();
			bool first = true;
			while (iterator.MoveNext())
			{
				string s = (string) iterator.Current;
				retVal.Append((first ? "" : ";") + s);
				retVal.Append("=" + this._propertySet[s]);
				first = false;
			}
			retVal.Append("}");
			retVal.Append(" EntityType=" + (entityType == null ? null : entityType.Identifier));
			return (new string(retVal.ToString().ToCharArray()));
		}

		/// <summary>
		/// Equality depends only on the identifier, so any two TypeInternal instances with the same
		/// identifier are equal; GetHashCode uses the same value.
		/// </summary>
		public override bool Equals(object toWhat)
		{
			bool equal = false;
			if (toWhat is TypeInternal)
			{
				TypeInternal test = (TypeInternal)toWhat;
				equal = test.getIdentifier().Equals(getIdentifier());
			}
			return equal;
		}

		public override int GetHashCode()
		{
			return getIdentifier().GetHashCode();
		}
		#endregion

		/// <summary>
		/// Returning null without a project makes DoSetProperty skip all XML mirroring.
		/// </summary>
		public override XmlNode GetXmlNode()
		{
			if (this.Project != null)
			{
				return base.GetXmlNode();
			}
			return null;
		}

		public override void SetXmlNode(XmlNode xmlNode)
		{
			// The base class stores the node first, so the setProperty calls inside parseDOM
			// mirror into the new node.
			base.SetXmlNode(xmlNode);
			parseDOM(xmlNode);
		}

		public virtual XmlElement toDOM(XmlDocument document)
		{
			// The element is named after the entity type identifier, or "UNKNOWN" when no entity
			// type is set; the property values come from the table through getProperty.
			XmlElement bb = document.CreateElement(getEntityType() == null ? "UNKNOWN" : getEntityType().Identifier);

			XMLFactory.addPropertyToElement("Identifier", getIdentifier(), true, bb);
			XMLFactory.addPropertyToElement("Creator", getProperty("nordaza.dms:Creator"), true, bb);
			XMLFactory.addPropertyToElement("CreationTime", getProperty("nordaza.dms:CreatedAt"), true, bb);
			XMLFactory.addPropertyToElement("Modifier", getProperty("nordaza.dms:Modifier"), true, bb);
			XMLFactory.addPropertyToElement("ModificationTime", getProperty("nordaza.dms:LastModifiedAt"), true, bb);
			XMLFactory.addPropertyToElement("DisplayName", getProperty("nordaza.dms:DisplayName"), false, bb);
			XMLFactory.addPropertyToElement("ShortDisplayName", getProperty("ShortDisplayName"), false, bb);
			XMLFactory.addPropertyToElement("LongDisplayName", getProperty("LongDisplayName"), false, bb);
			XMLFactory.addPropertyToElement("Description", getProperty("Description"), false, bb);
			return bb;

		}

		/// <summary>
		/// Properties absent from the XML are not cleared, so earlier values remain. The values
		/// pass through setProperty, which fires events and sets IsModified, and the constructors
		/// reset that flag afterwards.
		/// </summary>
		public virtual void parseDOM(XmlNode node)
		{
			object property = null;
			// Accepts both layouts: a wrapper child named after the entity type is read if
			// present; otherwise the node itself is read.
			XmlElement newRoot = XmlUtil.GetChildElement(node, getEntityType() == null ? "UNKNOWN" : getEntityType().Identifier);
			if (newRoot != null)
			{
				node = newRoot;
			}

			// The identifier is read only while attached to a project; the localized texts below
			// are read in either case.
			if (Project != null)
			{
				property = XMLFactory.extractPropertyFromNode(ImplConstants.XmlAttIdentifier, node, "java.lang.String");
				if (property != null)
				{
					setIdentifier((string) property);
				}
			}
			property = XMLFactory.extractPropertyFromNode("ShortDisplayName", node, "AlraVia.Cafe.Model.LocalizedString");
			if (property != null)
			{
				setProperty("ShortDisplayName", property);
			}
			property = XMLFactory.extractPropertyFromNode("LongDisplayName", node, "AlraVia.Cafe.Model.LocalizedString");
			if (property != null)
			{
				setProperty("LongDisplayName", property);
			}
			property = XMLFactory.extractPropertyFromNode("Description", node, "AlraVia.Cafe.Model.LocalizedString");
			if (property != null)
			{
				setProperty("Description", property);
			}
		}
	}
}
