using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The validation client's SAP connector as its data contexts call it, on the current invoice
	/// profile and a validation activity of the stand-in SAP system.
	/// </summary>
	[Collection("ProjectManager")]
	public class SapConnectorValidationTests
	{
		[Fact]
		public void RejectReturnsTheRejectStatusAndTheSapCodeOfTheErrorToTheValidationActivity()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectManager manager = ProjectManager.Instance;
				manager.DatabaseConnectionNoCheck.Server = string.Empty;
				manager.CurrentProject = manager.CreateProject(new DE_InvoiceApplicationStrategy(), "Rechnungen", false);
				SAPLinkConfiguration config = SAPLinkTests.Configuration("secret");
				string system = Path.Combine(Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS"), "ICV.xml");
				File.WriteAllText(system,
					"<system user='CAPTURE' password='secret' client='100'>" +
					"<function name='RFC_FUNCTION_SEARCH'><parameter name='FUNCNAME'/></function>" +
					"<function name='/OTX/PF01_IF_GET_ALL_WITH_CNT'><parameter name='PI_IDF'/><result field='PE_RC' value='0'/></function>" +
					"<function name='/OTX/PF11_VAL_GET_ADHOC'/><function name='/OTX/PF11_VAL_GET_PROFILES'/>" +
					"<function name='/OTX/PF01_IF_OCR_DATA_UPDATE_N'><parameter name='CALL_POINT'/><result field='PE_RC' value='0'/>" +
					"<table name='T_RESULTITEM' type='/OTX/PF01_S_RESULTDATA_ROW_N'/></function>" +
					"<structure name='/OTX/PF01_S_RESULTDATA_ROW_N' fields='DOCID,DOCPART,EXTFIELD,EXTINDEX,EXTVALUE'/>" +
					"</system>");
				config.ConnectionString = "ASHOST=ICV SYSNR=00 CLIENT=100 USER=CAPTURE PASSWD=secret";
				DataPool pool = IcTransformerTests.Invoice();
				StringWriter link = new StringWriter();
				new XmlSerializer(typeof(LinkConfiguration)).Serialize(link, new LinkConfiguration(config));
				pool.RootNode.Annotations.Add(new Annotation(pool, ExtractionLink.LinkConfigurationAnnotation, link.ToString()));
				pool.RootNode.Annotations.Add(new Annotation(pool, ExtractionLink.ActivityAnnotation,
					new SAPLinkActivityUnit(ActivityName.Validation, "D9", 0, 0, null, null).SerializeToString()));
				IValidationActivity activity = (IValidationActivity)ExtractionLink.DeserializeFromDataPool(pool, System.Net.SecurityProtocolType.Tls12);

				SapConnectorValidation validation = new SapConnectorValidation(new ApplicationConfiguration(new UnityContainer()));
				Assert.True(validation.Reject(activity, "Image missing", (int)ProcessingErrorCode.ImageNotFound));

				XmlDocument sap = new XmlDocument();
				sap.Load(system);
				XmlElement call = (XmlElement)sap.SelectSingleNode("//function[@name='/OTX/PF01_IF_OCR_DATA_UPDATE_N']/call");
				Assert.Equal("VA", call.GetAttribute("CALL_POINT"));
				Assert.Equal("Reject", ((XmlElement)call.SelectSingleNode("table/row[@EXTFIELD='Status']")).GetAttribute("EXTVALUE"));
				Assert.Equal("008", ((XmlElement)call.SelectSingleNode("table/row[@EXTFIELD='ErrorCode']")).GetAttribute("EXTVALUE"));
				Assert.Equal("Image missing", ((XmlElement)call.SelectSingleNode("table/row[@EXTFIELD='ErrorDetails']")).GetAttribute("EXTVALUE"));
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}
