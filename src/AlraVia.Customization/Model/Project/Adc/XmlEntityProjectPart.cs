/*
 * Keeps a project part's content as an XmlDocument that is loaded lazily from the part's model
 * content stream and written back as a serialized stream. Child project objects are stored as
 * elements under list nodes chosen by subclasses through GetXmlListNode. GetSourcePropertySets
 * exposes those elements as XmlPropertySet wrappers, and AddObject and ContainsObject append or
 * look them up. Changes are tracked in three places: an own flag, a list of modified child
 * XmlNodeProjectParts fed by NotifyObjectChange, and the base class flag; Write saves only when
 * one of them reports a change.
 */
namespace AlraVia.Customization.Model.Project.Adc
{
    using AlraVia.Cafe.Model;
    using AlraVia.Customization.Lib.Impl;
    using AlraVia.Customization.Lib.Util;
    using AlraVia.Customization.Model.DataDict;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public abstract class XmlEntityProjectPart : 
        EntityProjectPart, IXmlDocumentProjectObject, IBaseProjectObject, IWritableProjectObject, IXmlMaintainer
    {
        /// <summary>
        /// Cached document. Null means it has not been loaded yet or was dropped by ParseXml, and
        /// the XmlDocument getter then rebuilds it from the model content.
        /// </summary>
        private XmlDocument _XmlDocument;
        /// <summary>
        /// Set by SetXmlChanged, SetXmlNode and the XmlDocument setter; cleared only by Write.
        /// </summary>
        private bool xmlChanged;
        
        public abstract XmlNode XmlTemplate { get; }

        public abstract XmlNode GetXmlListNode(string XmlListNodeName);
        public abstract XmlNode GetXmlNode();
        
        /// <summary>
        /// Modified XmlNodeProjectParts of this document. After CleanObjModified the front entry is
        /// live and modified, so a non-empty list means some child still has unsaved changes.
        /// </summary>
        private ArrayList objModified = new ArrayList();
        
        public XmlEntityProjectPart(
            ProjectInternal project, 
            ProjectObjectInfo projectObjectInfo, 
            IBaseProjectObject baseProjectObject, 
            object[] idValues) : 
                base(project, projectObjectInfo, baseProjectObject, idValues)
        {
        }
        
        public XmlEntityProjectPart(
            ProjectInternal project, 
            ProjectObjectInfo projectObjectInfo, 
            IBaseProjectObject baseProjectObject, 
            IPropertySetInternal record) : 
                base(project, projectObjectInfo, baseProjectObject, record)
        {
        }
        
        public XmlEntityProjectPart(
            ProjectInternal project, 
            ProjectObjectInfo projectObjectInfo, 
            IBaseProjectObject baseProjectObject, 
            IEntity entity) : 
                base(project, projectObjectInfo, baseProjectObject, entity)
        {
        }
        
        protected virtual void SetXmlChanged()
        {
            this.xmlChanged = true;
        }
        
        public virtual XmlDocument XmlDocument
        {
            get
            {
                // With no model content or no stream, an empty document is created. _XmlDocument
                // is assigned before InitXmlDocument runs; that order matters because
                // InitXmlDocument reads this property again and would otherwise recurse without
                // end.
                if ((this._XmlDocument == null))
                {
                    IEntityComponent modelContent = GetModelContent();
                    Stream stream = ((modelContent == null) 
                                ? null
                                : modelContent.Content);
                    if ((stream == null))
                    {
                        this._XmlDocument = new XmlDocument();
                    }
                    else
                    {
                        this._XmlDocument = new XmlDocument();
                        this._XmlDocument.Load(stream);
                    }
                    this.InitXmlDocument();
                }
                return this._XmlDocument;
            }
            set
            {
                // Assigning a document marks the part as changed but does not call
                // InitXmlDocument.
                this._XmlDocument = value;
                this.xmlChanged = true;
            }
        }
        
        protected virtual void InitXmlDocument()
        {
            XmlNode xmlNode = GetXmlNode();
            XmlDocument xmlDocument = XmlDocument;
            // Moves the subclass's node under the document only when it is not already a direct
            // child, so repeated calls do not append it again.
            if (((xmlNode != null) 
                        && (object)xmlDocument != (object)(xmlNode.ParentNode)))
            {
                if ((xmlNode.ParentNode != null))
                {
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                }
                if ((xmlDocument != null))
                {
                    xmlDocument.AppendChild(xmlNode);
                }
            }
        }
        
        public virtual void Write()
        {
            // IsModified also checks tracked children and the base flag, so a part with no changes
            // skips serialization.
            if ((IsModified == true))
            {
                MemoryStream memStream = new MemoryStream();
                XmlDocument.Save(memStream);
                // Rewinds the stream so that whoever reads Content starts at the saved XML rather
                // than at its end.
                memStream.Position = 0L;
                IEntityComponent modelContent = GetModelContent();
                modelContent.Content = memStream;
                // Only the own flag is reset here; tracked children and the base flag keep their
                // state.
                this.xmlChanged = false;
            }
        }
        
        public virtual void SetXmlNode(XmlNode xmlNode)
        {
            // Replaces any cached or loadable content with a fresh document. Because _XmlDocument
            // is already non-null, the getter calls below neither load the model content nor run
            // InitXmlDocument.
            this._XmlDocument = new XmlDocument();
            this.xmlChanged = true;
            if ((xmlNode == null))
            {
                return;
            }
            // ImportNode with deep set to true copies the node and its subtree into this document
            // and leaves the caller's node in its own document. A null argument leaves the
            // document empty but still marked as changed.
            XmlNode importNode = XmlDocument.ImportNode(xmlNode, true);
            if ((importNode != null))
            {
                XmlDocument.AppendChild(importNode);
            }
        }

        public override bool IsModified
        {
            get
            {
                // Checks the own flag first, then prunes stale child entries before trusting the
                // list count, and finally falls back to the base flag.
                if ((this.xmlChanged == true))
                {
                    return true;
                }
                CleanObjModified();
                if ((this.objModified.Count > 0))
                {
                    return true;
                }
                return base.IsModified;
            }
            set
            {
                // The setter reaches only the base flag, so setting it to false does not hide a
                // pending own change or a modified child.
                base.IsModified = value;
            }
        }
        
        public override void Load(LoadLevel loadLevel)
        {
            base.Load(loadLevel);
            // Reading the property forces the lazy load at PART_CONTENT and deeper levels; the
            // value itself is discarded.
            if ((loadLevel >= LoadLevel.PART_CONTENT))
            {
                System.Xml.XmlDocument dummy = XmlDocument;
            }
        }
        
        public virtual ICollection GetSourcePropertySets(ProjectObjectInfo projectObjectInfo)
        {
            XmlNode xmlListNode = GetXmlListNode(projectObjectInfo.XmlListTagName);
            ArrayList arrayList = new ArrayList();
            if ((xmlListNode.ChildNodes != null))
            {
                // Children with other tag names are skipped. Each wrapper holds the node itself,
                // not a copy.
                foreach (XmlNode node in xmlListNode.ChildNodes)
                {
                    if (node.Name.Equals(projectObjectInfo.XmlObjectTagName))
                    {
                        arrayList.Add(new XmlPropertySet(node));
                    }
                }
            }
            return arrayList;
        }
        
        public virtual void AddObject(IProjectPart projectObject)
        {
            // The object must implement IXmlMaintainer, or the cast throws InvalidCastException.
            // Its node goes under the list node named by its ProjectObjectInfo.
            IXmlMaintainer xmlMaintainer = ((IXmlMaintainer)(projectObject));
            XmlNode xmlListNode = GetXmlListNode(projectObject.ProjectObjectInfo.XmlListTagName);
            xmlListNode.AppendChild(xmlMaintainer.GetXmlNode());
        }
        
        public virtual bool ContainsObject(IProjectPart projectObject)
        {
            object[] idValues = projectObject.IdValues;
            string pValue = "";
            // Only a single id value becomes the lookup key; with zero or several id values the
            // search uses an empty string. For id values {42} the key is "42".
            if ((1 == idValues.Length))
            {
                pValue = idValues[0].ToString();
            }
            XmlNode xmlListNode = GetXmlListNode(projectObject.ProjectObjectInfo.XmlListTagName);
            XmlElement xmlElement = XmlUtil.GetChildElement(xmlListNode, projectObject.ProjectObjectInfo.XmlObjectTagName, ImplConstants.XmlAttIdentifier, pValue);
            return !((xmlElement == null));
        }
        
        private void CleanObjModified()
        {
            // Removes entries from the front while they are disposed or no longer modified, and
            // stops at the first live modified one; entries behind it are not checked here.
            while ((objModified.Count > 0))
            {
                IProjectPart objCheck = ((IProjectPart)(objModified[0]));
                if (((objCheck.isDisposed() == false) 
                            && (objCheck.IsModified == true)))
                {
                    break;
                }
                objModified.RemoveAt(0);
            }
        }
        
        private void ObjectChangedHandler(IProjectPart projectObject, string propName, object oldValue)
        {
            // Only XmlNodeProjectParts that belong to this document are tracked; other
            // notifications are ignored.
            if (projectObject is XmlNodeProjectPart)
            {
                XmlNodeProjectPart xmlNodeProjectPart = ((XmlNodeProjectPart)(projectObject));
                if (xmlNodeProjectPart.ProjectXml == this)
                {
                    if (xmlNodeProjectPart.IsModified == true)
                    {
                        // Cleaning before inserting keeps the front entry live and modified. One
                        // object can be inserted more than once: Remove drops only its first
                        // occurrence, and later copies leave once they reach the front while
                        // unmodified.
                        CleanObjModified();
                        objModified.Insert(0, xmlNodeProjectPart);
                    }
                    else
                    {
                        objModified.Remove(xmlNodeProjectPart);
                        CleanObjModified();
                    }
                }
            }
        }
        
        public virtual void NotifyObjectChange(IProjectPart projectObject, string key, object oldVal)
        {
            ObjectChangedHandler(projectObject, key, oldVal);
        }
        
        public override void ParseXml(XmlNode xmlTransportNode, XmlNode xmlProject, XmlNode xmlEntity)
        {
            base.ParseXml(xmlTransportNode, xmlProject, xmlEntity);
            // Dropping the cache makes the next XmlDocument access reload from the model content
            // and run InitXmlDocument again; xmlChanged keeps its value.
            this._XmlDocument = null;
        }
    }
    
    /// <summary>
    /// Adapts one XML node to IPropertySetInternal by treating its attributes as properties; the
    /// node is held by reference and may be null.
    /// </summary>
    public class XmlPropertySet : IPropertySetInternal
    {
        private XmlNode _XmlNode;
        
        public XmlPropertySet(XmlNode xmlNode)
        {
            this._XmlNode = xmlNode;
        }
        
        public System.Xml.XmlNode XmlNode
        {
            get
            {
                return this._XmlNode;
            }
            set
            {
                this._XmlNode = value;
            }
        }
        
	  	/// <summary>
	  	/// Returns the attribute names of the underlying node.
	  	/// This routine returns an empty collection if no properties have
	  	/// been set.
	  	/// </summary>
        public virtual System.Collections.Generic.ICollection<string> PropertyKeys
        {
            get
            {
                // A new list is built on each call, so changing it does not affect the node. Nodes
                // with no attribute collection, such as non-element nodes, give an empty list.
                System.Collections.Generic.ICollection<string> list = new List<string>();
                if ((this._XmlNode == null))
                {
                    return list;
                }
                XmlAttributeCollection xmlAttributeCollection = this._XmlNode.Attributes;
                if ((xmlAttributeCollection == (XmlAttributeCollection)null))
                {
                    return list;
                }
                foreach (XmlAttribute xmlAttribute in xmlAttributeCollection)
                {
                    list.Add(xmlAttribute.Name);
                }
                return list;
            }
        }
        
        /// <summary>
        /// Associates the object val to the symbolic name "name" as an
        /// attribute of the underlying node.
        /// </summary>
        public virtual void setProperty(string name, object val)
        {
            XmlUtil.SetAttributeValue(this._XmlNode, name, val);
        }
        
        /// <summary>
        /// Returns the object associated with the symbolic "name" in this
        /// property set, or null if there is no underlying node.
        /// </summary>
        public virtual object getProperty(string name)
        {
            if ((this._XmlNode != null))
            {
                return XmlUtil.GetAttributeValue(this._XmlNode, name);
            }
            return null;
        }
        
        public string Identifier
        {
            get
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }
    }
}
