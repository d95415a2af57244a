// The client of a SharePoint site's Lists web service (/_vti_bin/Lists.asmx): the methods that the
// adapter calls, in the form a web reference makes of the service's description.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace DrabeTix.SharePoint.Adapter.SharepointLists
{
	[WebServiceBinding(Name = "ListsSoap", Namespace = Lists.SoapNamespace)]
	public class Lists : SoapHttpClientProtocol
	{
		internal const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		[SoapDocumentMethod(SoapNamespace + "GetList", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetList(string listName)
		{
			return (XmlNode)Invoke("GetList", new object[] { listName })[0];
		}

		[SoapDocumentMethod(SoapNamespace + "GetListCollection", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListCollection()
		{
			return (XmlNode)Invoke("GetListCollection", new object[0])[0];
		}

		[SoapDocumentMethod(SoapNamespace + "GetListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
		{
			return (XmlNode)Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID })[0];
		}

		[SoapDocumentMethod(SoapNamespace + "GetListItemChanges", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListItemChanges(string listName, XmlNode viewFields, string since, XmlNode contains)
		{
			return (XmlNode)Invoke("GetListItemChanges", new object[] { listName, viewFields, since, contains })[0];
		}

		[SoapDocumentMethod(SoapNamespace + "UpdateListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode UpdateListItems(string listName, XmlNode updates)
		{
			return (XmlNode)Invoke("UpdateListItems", new object[] { listName, updates })[0];
		}

		[SoapDocumentMethod(SoapNamespace + "AddAttachment", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string AddAttachment(string listName, string listItemID, string fileName, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] attachment)
		{
			return (string)Invoke("AddAttachment", new object[] { listName, listItemID, fileName, attachment })[0];
		}

		[SoapDocumentMethod(SoapNamespace + "GetAttachmentCollection", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetAttachmentCollection(string listName, string listItemID)
		{
			return (XmlNode)Invoke("GetAttachmentCollection", new object[] { listName, listItemID })[0];
		}
	}
}
