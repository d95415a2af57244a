// The client of a SharePoint site's Copy web service (/_vti_bin/Copy.asmx): the upload of a file
// with its field values, in the form a web reference makes of the service's description.
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DrabeTix.SharePoint.Adapter.SharepointCopy
{
	[WebServiceBinding(Name = "CopySoap", Namespace = Copy.SoapNamespace)]
	public class Copy : SoapHttpClientProtocol
	{
		internal const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		/// <summary>Writes the file to each destination with the field values; 0 when the call went through.</summary>
		[SoapDocumentMethod(SoapNamespace + "CopyIntoItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("CopyIntoItemsResult")]
		public uint CopyIntoItems(string SourceUrl, string[] DestinationUrls, FieldInformation[] Fields, [XmlElement(DataType = "base64Binary")] byte[] Stream, out CopyResult[] Results)
		{
			object[] results = Invoke("CopyIntoItems", new object[] { SourceUrl, DestinationUrls, Fields, Stream });
			Results = (CopyResult[])results[1];
			return (uint)results[0];
		}
	}

	[XmlType(Namespace = Copy.SoapNamespace)]
	public class FieldInformation
	{
		[XmlAttribute]
		public FieldType Type;
		[XmlAttribute]
		public string DisplayName;
		[XmlAttribute]
		public string InternalName;
		[XmlAttribute]
		public Guid Id;
		[XmlAttribute]
		public string Value;
	}

	[XmlType(Namespace = Copy.SoapNamespace)]
	public class CopyResult
	{
		[XmlAttribute]
		public CopyErrorCode ErrorCode;
		[XmlAttribute]
		public string ErrorMessage;
		[XmlAttribute]
		public string DestinationUrl;
	}

	[XmlType(Namespace = Copy.SoapNamespace)]
	public enum FieldType
	{
		Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed,
		Threading, Guid, MultiChoice, GridChoice, Calculated, File, Attachments, User, Recurrence, CrossProjectLink,
		ModStat, AllDayEvent, Error
	}

	[XmlType(Namespace = Copy.SoapNamespace)]
	public enum CopyErrorCode
	{
		Success, DestinationInvalid, DestinationMWS, SourceInvalid, DestinationCheckedOut, InvalidUrl, Unknown
	}
}
