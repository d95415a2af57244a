/*
 * Builds one input validator from an XML element, reusing the given item or creating a new one
 * attached to parentItem.
 */
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class InputValidatorSerializer : AbstractModelObjectSerializer
	{
		public InputValidatorSerializer()
			: base("InputValidator")
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			InputValidatorEx inputValidatorEx = item as InputValidatorEx;
			if (inputValidatorEx == null)
			{
				inputValidatorEx = new InputValidatorEx();
				inputValidatorEx.ParentItem = (parentItem as IModelItem);
			}
			IProject project = AbstractModelItem.GetParentItemOfType(parentItem as IModelItem, typeof(IProject)) as IProject;
			XmlNode node = persistenceObject as XmlNode;
			// The identifier and description come from attributes of the element, and the body
			// comes from its CDATA content.
			inputValidatorEx.Identifier = XmlUtil.GetAttributeValue(node, AlraVia.Customization.Lib.Impl.ImplConstants.XmlTagInputValidatorId);
			inputValidatorEx.Description = XmlUtil.GetAttributeValue(node, AlraVia.Customization.Lib.Impl.ImplConstants.XmlTagInputValidatorDescription);
			inputValidatorEx.Body = XmlUtil.GetCdataValue(node);
			return inputValidatorEx;
		}
	}
}
