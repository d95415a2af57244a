// The client of a SharePoint site's document workspace web service (/_vti_bin/Dws.asmx); the
// adapter sets its address and credentials with the others and calls none of its methods.
using System.Web.Services;
using System.Web.Services.Protocols;

namespace DrabeTix.SharePoint.Adapter.SharepointDws
{
	[WebServiceBinding(Name = "DwsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/dws/")]
	public class Dws : SoapHttpClientProtocol
	{
	}
}
