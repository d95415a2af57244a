/*
 * Loads and saves a model item collection as an XML node whose child nodes each hold one element.
 * Both directions get the element serializer's identifier by dropping the last character of this
 * serializer's identifier, then hand each child node or item to that serializer. Load adds the
 * results to the collection and remembers the node. Save rewrites that remembered node's children,
 * so it needs a prior Load or an assigned PersistenceObject.
 */
using System;

namespace AlraVia.Cafe.Model.Serialize
{
    public class XmlModelItemCollectionSerializer : ModelItemCollectionSerializer
    {
        public XmlModelItemCollectionSerializer(string identifier, IModelObjectSerializer subItemSerializer)
			: base(identifier, subItemSerializer) 
		{
		}

        public override object Load(IModelItem item, Object parentItem, Object persistenceObject, params object[] context)
        {
            IModelItemCollectionInternal collection = item as IModelItemCollectionInternal;
            System.Xml.XmlNode collectionNode = persistenceObject as System.Xml.XmlNode;
            if (collectionNode != null)
            {
                // For an identifier such as "Items" this yields "Item"; an empty identifier would
                // make Substring throw.
                string subIdentifier = Identifier.Substring(0, this.Identifier.Length - 1);
                IModelObjectSerializer subSerializer = this.GetSerializer(subIdentifier);
                foreach (System.Xml.XmlNode subNode in collectionNode.ChildNodes)
                {
                    // Elements are loaded with the collection's own parent as their parent, and a
                    // null result skips that child node.
                    IModelItem subItem = subSerializer.Load(null, item.ParentItem, subNode) as IModelItem;
                    if (subItem != null)
                    {
                        collection.Add(subItem);
                        subItem.Connected = true;
                    }
                }
                
                // Kept so that Save can later reuse the same node.
                item.PersistenceObject = collectionNode;
            }

            return item; 
        }

        public override object Save(object modelItem, object parentPersistentObject)
        {
            String subIdentifier = this.Identifier.Substring(0, this.Identifier.Length - 1);
            IModelObjectSerializer subSerializer = this.GetSerializer(subIdentifier);

            IModelItemCollectionInternal collection = modelItem as IModelItemCollectionInternal;
            System.Xml.XmlNode collectionNode = collection.PersistenceObject as System.Xml.XmlNode;
            // The old children are removed, keeping the node's attributes, before the current
            // items are appended.
            while (collectionNode.HasChildNodes) collectionNode.RemoveChild(collectionNode.FirstChild);
            foreach (IModelItem subItem in collection)
            {
                System.Xml.XmlNode subNode = subSerializer.Save(subItem, collectionNode) as System.Xml.XmlNode;
                if (subNode != null)
                {
                    collectionNode.AppendChild(subNode);
                }
            }

            return collectionNode;
        }

        
    }
}
