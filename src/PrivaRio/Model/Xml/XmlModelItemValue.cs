using System;
using System.Xml;
using AlraVia.Cafe.Exceptions;


namespace AlraVia.Cafe.Model.Xml
{
    /// <summary>
    /// Summary description for XmlModelItemValue.
    /// </summary>
    public class XmlModelItemValue : ModelItemValue
    {
        /// <summary>
        /// Holds the reference name while the parent is not connected; empty means no reference.
        /// </summary>
        private string refName = string.Empty;
        /// <summary>
        ///Constructor.
        ///</summary>
        public XmlModelItemValue(string name, string xmlName, Type type, bool isByReference) : base (name, type, isByReference)
        {
            SourceName = xmlName;
        }
        internal string RefName
        {
            get { return refName; }
        }

        public string GetReferenceName()
        {
            string attributeValue = string.Empty;

            XmlAttributeDescriptor xmlAttributeDescriptor = Tag as XmlAttributeDescriptor;
            // A connected parent reads the name from the xml; otherwise the locally held name is
            // used.
            if (xmlAttributeDescriptor != null && ParentItem.Connected)
            {
                attributeValue = xmlAttributeDescriptor.GetXmlRefAttributeName(SourceName, (ParentItem as XmlModelItem));
            }
            else
            {
                attributeValue = refName;
            }

            return attributeValue;
        }

        private bool SetReferenceName(string refName)
        {
            XmlAttributeDescriptor xmlAttributeDescriptor = Tag as XmlAttributeDescriptor;
            // Returns false and writes nothing while the parent is not connected.
            if (xmlAttributeDescriptor != null && ParentItem.Connected)
            {
                xmlAttributeDescriptor.SetXmlRefAttributeName(SourceName, (ParentItem as XmlModelItem), refName);
                return true;
            }
            return false;
        }


        public void SetSourceValue()
        {
            // Written only while no value is loaded, so a loaded referenced value is not
            // overridden by the name.
            if (IsByReference && refName != null && refName != string.Empty && val==null)
            {
                SetReferenceName(refName);
            }
        }

        public override object Value
        {
            get
            {
                SetSourceValue();
                val = base.Value;
                // Reading the value connects an owned, unconnected item that has data, so empty
                // placeholders never add xml nodes.
                if (val!=null && ParentItem.Connected)
                {
                    XmlModelItem item = val as XmlModelItem;
                    if (!IsByReference && !item.Connected && item.HasValidAttributes)
                    {
                        XmlModelItem xmlparent = ParentItem as XmlModelItem;
                        xmlparent.ConnectSubItem(item);
                    }
                }
                return val;
            }

            set
            {
                base.Value = value;
                if (value == null)
                {
                    // Clearing the value also drops the reference, so a later SetSourceValue
                    // writes nothing.
                    refName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Update this attribute by copying the values of the passed other attribute into myself.
        /// </summary>
        public override bool UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
        {
            // Update me
            bool updated = base.UpdateFrom(attribute, copyMode);

            // If I am/my parent is connected, I also need to find my actual xml item within my parent's xml and set it in my source:
            if (updated && val != null)
            {
                XmlModelItem xmlval = val as XmlModelItem;

                // The update from copies even empty item values over, our getter doesn't return null for non-existent
                // sources, but an empty item, this is a fix to prevent being out of sync with the what we have locally
                // versus actually stored in the database, in the mean time, we also need to ensure that we don't
                // disconnect something that does not exist.
                if (xmlval != null && !xmlval.HasValidAttributes)
                {
                    XmlModelItem xmlparent = xmlval.ParentItem as XmlModelItem;
                    xmlparent.DisconnectSubItem(xmlval,true);
                }
            }

            if (IsByReference)
            {
                XmlModelItemValue xmlAttribute = attribute as XmlModelItemValue;
                refName = xmlAttribute.GetReferenceName();
                // A copy with a reference name reloads the referenced item from its name on the
                // next access.
                if (copyMode == CopyMode.Copy && refName != null && refName != string.Empty)
                {
                    val = null;
                    Loaded = false;
                }
            }

            return updated;
        }

        /// <summary>
        /// Reload this attribute.
        /// </summary>
        public override void Reload()
        {
            try 
            {
                if (IsPersistent) {
                    // By-reference values that are not model item attributes are reloaded even
                    // when not connected.
                    if ( Connected || (IsByReference && !IsModelItemAttribute)) {
                        val = parentItem.ReadAttributeValueFromSource(this, null, ReadAttributeValueMode.Reload);
                        Loaded = true;
                    }
                }
            }
            catch (ModelException) {
                throw;
            }
            catch (Exception e) {
                // Other errors are wrapped as a logged ModelException; ModelExceptions pass
                // through unchanged.
                throw new ModelException (e.Message, e, CafeExceptionOptions.LogIt);
            }
        } // end Reload

    }
}
