using System;
using System.Xml;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Model;
using System.Collections;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class QualifierItemLogicalXmlSerializer : AbstractModelObjectSerializer
	{

		private System.Collections.ArrayList _qualifiers;

	    public override
		object Load(IModelItem item,
		            object parentItem,
		            object persistenceObject,
		            params object[] context)
	    {
	        // A QualifierItem passed in is filled in place; only a newly created item gets
	        // ParentItem set from parentItem.
	        QualifierItem qualifierItem = item as QualifierItem;
	        if (null == qualifierItem)
	        {
	            qualifierItem = new QualifierItem();
				qualifierItem.ParentItem = parentItem as IModelItem;
			}

			XmlNode node = persistenceObject as XmlNode;
			String name = node.Name;
			// Matching ignores case, so "AND" and "And" both give And. Any of the six comparison
			// names gives Compare, and an unlisted name leaves the type as it was.
			switch ( name.ToLower() )
			{
				case "and":
					qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.And;
					break;
				case "or":
					qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.Or;
					break;
				case "not":
					qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.Not;
					break;
				case "equal":
				case "notequal":
				case "less":
				case "lessequal":
				case "greater":
				case "greaterequal":
					qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.Compare;
					break;
			}
			parseDOM( node, qualifierItem );
			return qualifierItem;
		}

	    public override
		object Save(object modelItem,
					object parentPersistentObject)
		{
			XmlNode xmlNode = parentPersistentObject as XmlNode;
			XmlElement element = toDOM( xmlNode, modelItem as IQualifierItem );
			return element;
		}

		public virtual
    void parseDOM( XmlNode node, IQualifierItem qualifierItem )
		{
			if ( _qualifiers != null )
			{
				_qualifiers.Clear();
			}

			XmlNodeList childNodes = node.ChildNodes;
			if ( childNodes != null )
			{
				for ( int idx = 0; idx < childNodes.Count; ++idx )
				{
					XmlNode childNode = childNodes.Item( idx );
					IModelObjectSerializer serializer = QualifierTypeXmlSerializer.CreateSerializerByNode( childNode );
					// With a null item, each child serializer creates its own object;
					// qualifierItem is passed as that child's parent.
					IQualifierItem subQualifierItem = serializer.Load( null, qualifierItem, childNode ) as IQualifierItem;
					qualifierItem.QualifierItems.Add( subQualifierItem );
				}
			}
		}


	    public virtual
		XmlElement toDOM( XmlNode node, IQualifierItem qualifierItem)
		{
			String nodeName = null;
			switch ( qualifierItem.QualifierItemType )
			{
				case AlraVia.Customization.Model.Project.WS.QualifierItemType.And:
					nodeName = QualifierItemOperator.And.ToXmlString();
					break;
				case AlraVia.Customization.Model.Project.WS.QualifierItemType.Or:
					nodeName = QualifierItemOperator.Or.ToXmlString();
					break;
				case AlraVia.Customization.Model.Project.WS.QualifierItemType.Not:
					nodeName = QualifierItemOperator.Not.ToXmlString();
					break;
			}
			// The element is created in the owner document of node but not attached to it; the
			// caller appends it. This loop does the same for each child's result and skips a null
			// one.
			XmlElement newXmlNode = node.OwnerDocument.CreateElement( nodeName );
			foreach ( IQualifierItem subQualifierItem in qualifierItem.QualifierItems )
			{
				IModelObjectSerializer subSerializer = QualifierTypeXmlSerializer.CreateSerializerByItem( subQualifierItem );
				XmlElement newSubXmlNode = subSerializer.Save( subQualifierItem, newXmlNode ) as XmlElement;
				if ( newSubXmlNode != null )
				{
					newXmlNode.AppendChild( newSubXmlNode );
				}
			}

			return newXmlNode;
		}
	}
}
