/*
 * Reads an input validation entity from either a web-service entity or an XML node and exposes its
 * InputValidators collection. That collection's XML list is the root element returned by
 * GetXmlNode, whatever list name is asked for. The registered InputValidatorSerializer reads each
 * validator from that root.
 */
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.WSService;
using System;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class InputValidationSerializer : EntityProjectPartSerializer
	{
		private static XmlNode TemplateXmlNode;

		public InputValidationSerializer()
			: base("InputValidation")
		{
			base.AddSerializer(new XmlModelItemCollectionSerializer("InputValidators", new InputValidatorSerializer()));
		}

		/// <summary>
		/// A WSEntity always yields a new InputValidationEx wrapping it and ignores any item passed
		/// in. An XML node fills the given item, or a new one with a GUID identifier. Any other
		/// input returns the item as cast, possibly null.
		/// </summary>
		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			InputValidationEx inputValidationEx = item as InputValidationEx;
			if (persistenceObject is WSEntity)
			{
				WSEntity persistenceObject2 = persistenceObject as WSEntity;
				inputValidationEx = new InputValidationEx(persistenceObject2);
				inputValidationEx.ParentItem = (parentItem as IModelItem);
			}
			else if (persistenceObject is XmlNode)
			{
				XmlNode xmlNode = persistenceObject as XmlNode;
				if (inputValidationEx == null)
				{
					inputValidationEx = new InputValidationEx(Guid.NewGuid().ToString());
					inputValidationEx.ParentItem = (parentItem as IModelItem);
				}
				base.ParseEntityPropertiesXml(inputValidationEx, xmlNode);
				base.ParseContentXml(inputValidationEx, xmlNode);
			}
			return inputValidationEx;
		}

		public XmlNode GetCreateXmlTemplate()
		{
			XmlNode templateXmlNode = TemplateXmlNode;
			return templateXmlNode;
		}

		public XmlNode GetXmlNode(IEntity entity)
		{
			XmlDocument createPersistenceObject = GetCreatePersistenceObject(entity);
			XmlNode result = XmlUtil.GetCreateChildElement(createPersistenceObject, AlraVia.Customization.Lib.Impl.ImplConstants.XmlTagInputValidationRoot, GetCreateXmlTemplate());
			return result;
		}

		/// <summary>
		/// The list name is not used, because validators sit directly under the root element.
		/// </summary>
		public XmlNode GetXmlListNode(IEntity entity, string XmlListNodeName)
		{
			XmlNode xmlNode = GetXmlNode(entity);
			return xmlNode;
		}

		/// <summary>
		/// Only "InputValidators" maps to a node; any other name gives null.
		/// </summary>
		public override object GetPersistenceSubObject(object modelObject, string attributeName)
		{
			object result = null;
			IEntity entity = modelObject as IEntity;
			string text;
			switch (text = attributeName)
			{
			case "InputValidators":
				result = GetXmlListNode(entity, AlraVia.Customization.Lib.Impl.ImplConstants.XmlTagInputValidationRoot);
				break;
			}
			return result;
		}
	}
}
