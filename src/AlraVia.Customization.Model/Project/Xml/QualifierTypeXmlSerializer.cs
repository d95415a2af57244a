using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml.QualifierTypes;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class QualifierTypeXmlSerializer : TypeXmlSerializer
	{
		public QualifierTypeXmlSerializer() : base("QualifierType")
		{
			// The tag map is static and shared by every instance, so only the first instance fills
			// it; a second fill would throw, because `Dictionary.Add` rejects duplicate keys.
			if (constructorInfoMap.Count == 0)
			{
				AddConstructorInfo("and", typeof(QualifierItemLogicalXmlSerializer));
				AddConstructorInfo("or", typeof(QualifierItemLogicalXmlSerializer));
				AddConstructorInfo("equal", typeof(QualifierItemCompareXmlSerializer));
				AddConstructorInfo("property", typeof(QualifierOperandPropertyXmlSerializer));
			}
			_ftQualifierItem = null;
		}

		public override object Load(AlraVia.Cafe.Model.IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			QualifierTypeEx qualifierTypeEx = item as QualifierTypeEx;
			if (qualifierTypeEx == null)
			{
				// With no usable item given, a fresh one is created in the `GetFromSource` state
				// and attached to the caller's parent.
				qualifierTypeEx = new QualifierTypeEx(null, ModelItemState.GetFromSource);
				qualifierTypeEx.ParentItem = (parentItem as AlraVia.Cafe.Model.IModelItem);
			}
			XmlNode node = persistenceObject as XmlNode;
			parseDOM(node, qualifierTypeEx);
			return qualifierTypeEx;
		}

		public override object Save(object modelItem, object parentPersistentObject)
		{
			XmlNode parentElement = parentPersistentObject as XmlNode;
			XmlDocument document = CafeXmlUtil.GetDocument(parentElement);
			return toDOM(document, modelItem as IQualifierType);
		}

		protected override XmlElement CreateElement(XmlDocument document, AlraVia.Customization.Model.DataDict.IType type)
		{
			return document.CreateElement("QualifierType");
		}

		public void parseDOM(XmlNode node, IQualifierType qualifierType)
		{
			// The base reads the common type data before the query-specific children are handled.
			base.parseDOM(node, qualifierType);
			IQualifierItem qualifierItem = null;
			AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal value = null;
			XmlNodeList childNodes = node.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				// `Hints` children are skipped; any other child except `query` and the external
				// record type reference is ignored.
				if (!"Hints".Equals(childNodes.Item(i).Name))
				{
					if ("query".Equals(childNodes.Item(i).Name))
					{
						qualifierItem = parseWhereDOM(XMLFactory.getNodeNamed(childNodes.Item(i), ImplConstants.XmlTagWhere), qualifierType);
						value = parseFulltextDOM(XMLFactory.getNodeNamed(childNodes.Item(i), ImplConstants.XmlTagFulltext));
						if (qualifierItem != null)
						{
							// An empty or missing `where` leaves the qualifier item already on the
							// type unchanged.
							qualifierType.QualifierItem = qualifierItem;
						}
					}
					else if (ImplConstants.XmlExternalRecordTypeRef.Equals(childNodes.Item(i).Name))
					{
						XmlNode xmlNode = childNodes.Item(i);
						qualifierType.ExternalEntityTypeIdentifier = AlraVia.Customization.Lib.Util.XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttIdentifier);
					}
				}
			}
			// If no full-text element is found, the full-text part kept from an earlier load on
			// this instance stays in place.
			if (value != null)
			{
				_ftQualifierItem = value;
			}
		}

		protected internal static IQualifierItem parseWhereDOM(XmlNode whereNode, IQualifierType qualifierType)
		{
			IQualifierItem result = null;
			if (whereNode != null)
			{
				XmlNodeList childNodes = whereNode.ChildNodes;
				// Every element child is loaded, but each result overwrites the last, so only the
				// final element counts; for `<where><equal/><or/></where>` the `or` item is
				// returned.
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes.Item(i).NodeType == XmlNodeType.Element)
					{
						XmlNode node = childNodes.Item(i);
						IModelObjectSerializer modelObjectSerializer = CreateSerializerByNode(node);
						result = (modelObjectSerializer.Load(null, qualifierType, node, new object[0]) as IQualifierItem);
					}
				}
			}
			return result;
		}

		protected internal static AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal parseFulltextDOM(XmlNode ftNode)
		{
			AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal result = null;
			if (ftNode != null)
			{
				// Any object the factory builds that is not a full-text item is dropped, so the
				// result is null.
				object obj = XMLFactory.createFromNode(ftNode);
				if (obj is AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal)
				{
					result = (AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal)obj;
				}
			}
			return result;
		}

		public static IDictionary<string, ConstructorInfo> ConstructorInfoMap
		{
			get
			{
				return constructorInfoMap;
			}
		}

		public static IModelObjectSerializer CreateSerializerByItem(IQualifierItem qualifierItem)
		{
			IModelObjectSerializer result = null;
			// Item kinds not listed here give a null serializer.
			switch (qualifierItem.QualifierItemType)
			{
			case QualifierItemType.Logical:
			case QualifierItemType.NotLogical:
			case QualifierItemType.XOrLogical:
				result = new QualifierItemLogicalXmlSerializer();
				break;
			case QualifierItemType.Compare:
				result = new QualifierItemCompareXmlSerializer();
				break;
			case QualifierItemType.Boolean:
				result = new QualifierItemBooleanXmlSerializer();
				break;
			}
			return result;
		}

		public static IModelObjectSerializer CreateSerializerByNode(XmlNode node)
		{
			object obj = null;
			string name = node.Name;
			// The tag `property` is tested before operator parsing, so an operand node is never
			// treated as an operator.
			if (name == "property")
			{
				obj = new QualifierOperandPropertyXmlSerializer();
			}
			else
			{
				QualifierItemOperator qualifierItemOperator = QualifierItemOperatorExtensions.XmlStringToQualifierTypeOperator(name);
				switch (qualifierItemOperator)
				{
				case QualifierItemOperator.AND:
				case QualifierItemOperator.OR:
				case QualifierItemOperator.XOR:
					obj = new QualifierItemLogicalXmlSerializer();
					break;
				// Operators not listed in either switch leave the result null.
				default:
					switch (qualifierItemOperator)
					{
					case QualifierItemOperator.EQUAL:
					case QualifierItemOperator.NOT_EQUAL:
					case QualifierItemOperator.ADD_TO_DATE:
					case QualifierItemOperator.LT:
					case QualifierItemOperator.LE:
					case QualifierItemOperator.GE:
					case QualifierItemOperator.GT:
					case QualifierItemOperator.IN:
					case QualifierItemOperator.NOT_IN:
					case QualifierItemOperator.LIKE:
					case QualifierItemOperator.NOT_LIKE:
						obj = new QualifierItemCompareXmlSerializer();
						break;
					case QualifierItemOperator.NOT:
						obj = new QualifierItemBooleanXmlSerializer();
						break;
					}
					break;
				}
			}
			return obj as IModelObjectSerializer;
		}

		public static void AddConstructorInfo(string tagName, Type type)
		{
			// The lookup needs a public parameterless constructor. Keys are compared
			// case-insensitively, so `AND` and `and` count as one tag.
			ConstructorInfo value = type.GetConstructor(new Type[0]);
			constructorInfoMap.Add(tagName, value);
		}

		public XmlElement toDOM(XmlDocument document, IQualifierType qualifierType)
		{
			XmlElement xmlElement = base.toDOM(document, qualifierType);
			// The `query` element is always written, even when both the condition and the
			// full-text part are absent.
			XmlElement xmlElement2 = document.CreateElement("query");
			xmlElement.AppendChild(xmlElement2);
			// Whether "where" is written and the content written both come from
			// qualifierType.QualifierItem.
			if (qualifierType.QualifierItem != null)
			{
				XmlElement xmlElement3 = document.CreateElement("where");
				xmlElement2.AppendChild(xmlElement3);
				IModelObjectSerializer modelObjectSerializer = CreateSerializerByItem(qualifierType.QualifierItem);
				XmlElement xmlElement4 = modelObjectSerializer.Save(qualifierType.QualifierItem, xmlElement3) as XmlElement;
				if (xmlElement4 != null)
				{
					xmlElement3.AppendChild(xmlElement4);
				}
			}
			// The full-text element is appended after `where`, so it keeps that order inside
			// `query`.
			if (_ftQualifierItem != null)
			{
				XmlElement xmlElement5 = _ftQualifierItem.toDOM(document);
				if (xmlElement5 != null)
				{
					xmlElement2.AppendChild(xmlElement5);
				}
			}
			return xmlElement;
		}

		/// <summary>
		/// Case-insensitive keys match the names used in `CreateSerializerByNode` regardless of
		/// letter case.
		/// </summary>
		private static IDictionary<string, ConstructorInfo> constructorInfoMap = new Dictionary<string, ConstructorInfo>(StringComparer.InvariantCultureIgnoreCase);

		private AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierItemFullTextInternal _ftQualifierItem;
	}
}
