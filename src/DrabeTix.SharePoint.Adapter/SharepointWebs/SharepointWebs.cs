// The client of a SharePoint site's Webs web service (/_vti_bin/Webs.asmx): the method that the
// list dialog calls, in the form a web reference makes of the service's description.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace DrabeTix.SharePoint.Adapter.SharepointWebs
{
	[WebServiceBinding(Name = "WebsSoap", Namespace = Webs.SoapNamespace)]
	public class Webs : SoapHttpClientProtocol
	{
		internal const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		[SoapDocumentMethod(SoapNamespace + "GetWebCollection", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetWebCollection()
		{
			return (XmlNode)Invoke("GetWebCollection", new object[0])[0];
		}
	}
}
