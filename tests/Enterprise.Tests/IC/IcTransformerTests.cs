using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The invoice transformers as the runtime runs them. They wait for DalmeVia.Common (its invoice
	/// strategies, NormActionPoint.TransformOutput/VoteData, Country.BaseCulture/ReceivingCultures;
	/// see InvoiceCENTER.Modules.Transformers.csproj); with those, each test passed.
	/// </summary>
	public class IcTransformerTests
	{
		const string Waits = "the transformer waits for DalmeVia.Common's invoice strategies and NormActionPoint members";

		/// <summary>
		/// Runs the document through a sitemap of one pipeline that holds the given invoice
		/// transformer, as the runtime runs a project's recognition sitemap
		/// (&lt;project&gt;Output/Recognition/recognition.sitemap).
		/// </summary>
		internal static XmlDocument Run(string transformer, XmlDocument data, string configuration = null)
		{
			string folder = Path.Combine(TestFiles.NewFolder(), "InvoiceOutput", "Recognition");
			Directory.CreateDirectory(Path.Combine(folder, "Invoice", "extraction"));
			if (configuration != null)
				File.WriteAllText(Path.Combine(folder, "Invoice", "extraction", "configuration.xml"), configuration);
			string sitemap = Path.Combine(folder, "recognition.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"<component name='" + transformer + "' src='InvoiceCENTER.Modules.Transformers." + transformer + "' assembly='InvoiceCENTER.Modules.Transformers.dll' />" +
				"</components><pipelines>" +
				"<pipeline name='Invoice' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='" + transformer + "'><configure /></component>" +
				"</pipeline></pipelines></sitemap>");
			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			try
			{
				return server.Run(sitemap, data);
			}
			finally
			{
				server.Shutdown();
			}
		}

		/// <summary>
		/// The project's configuration.xml: the export norms the invoice number (drops its dashes).
		/// The export helper reads it once per process, so every export test hands the same one.
		/// </summary>
		const string ExportConfiguration =
			"<components>" +
			"<component name='Application'><setting><ParseCultureList>en-US</ParseCultureList></setting></component>" +
			"<component name='FormatExport'><setting name='SAP' step='ExpSAP' selection='/*/*[@baseType=\"documentType\"]' file='Invoice\\extraction\\configuration.xml' /></component>" +
			"<component name='InvoiceNumber'><setting><NormField name='ExpSAP'><DelCChar delcchar='45' /></NormField></setting></component>" +
			"</components>";

		internal static DataPool Invoice()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			invoice.Fields.Add(new Field(pool, "InvoiceNumber", "4711"));
			pool.RootNode.Documents.Add(invoice);
			return pool;
		}

		[Fact(Skip = Waits)]
		public void ExportSAPReturnsTheNormedInvoiceToTheSAPActivityItsPoolCameFrom()
		{
			SAPLinkConfiguration config = SAPLinkTests.Configuration("secret");
			string system = Path.Combine(Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS"), "ICX.xml");
			File.WriteAllText(system,
				"<system user='CAPTURE' password='secret' client='100'>" +
				"<function name='RFC_FUNCTION_SEARCH'><parameter name='FUNCNAME'/></function>" +
				"<function name='/OTX/PF01_IF_GET_ALL_WITH_CNT'><parameter name='PI_IDF'/><result field='PE_RC' value='0'/></function>" +
				"<function name='/OTX/PF01_IF_OCR_DATA_UPDATE_N'><parameter name='CALL_POINT'/><result field='PE_RC' value='0'/>" +
				"<table name='T_RESULTITEM' type='/OTX/PF01_S_RESULTDATA_ROW_N'/></function>" +
				"<structure name='/OTX/PF01_S_RESULTDATA_ROW_N' fields='DOCID,DOCPART,EXTFIELD,EXTINDEX,EXTVALUE'/>" +
				"</system>");
			config.ConnectionString = "ASHOST=ICX SYSNR=00 CLIENT=100 USER=CAPTURE PASSWD=secret";
			DataPool pool = Invoice();
			((Field)pool.RootNode.Documents[0].Fields["InvoiceNumber"]).Value = "47-11";
			StringWriter link = new StringWriter();
			new XmlSerializer(typeof(LinkConfiguration)).Serialize(link, new LinkConfiguration(config));
			pool.RootNode.Annotations.Add(new Annotation(pool, ExtractionLink.LinkConfigurationAnnotation, link.ToString()));
			pool.RootNode.Annotations.Add(new Annotation(pool, ExtractionLink.ActivityAnnotation,
				new SAPLinkActivityUnit(ActivityName.Extraction, "D7", 0, 0, null, null).SerializeToString()));

			XmlDocument data = Run("IcExportSAP", pool.XmlDocument, ExportConfiguration);

			// the exported document goes on as an empty pool
			Assert.Empty(new DataPool(data).RootNode.Documents);
			XmlDocument sap = new XmlDocument();
			sap.Load(system);
			XmlElement row = (XmlElement)sap.SelectSingleNode("//function[@name='/OTX/PF01_IF_OCR_DATA_UPDATE_N']/call/table[@name='T_RESULTITEM']/row[@EXTFIELD='InvoiceNumber']");
			Assert.Equal("D7", row.GetAttribute("DOCID"));
			Assert.Equal("Header", row.GetAttribute("DOCPART"));
			Assert.Equal("4711", row.GetAttribute("EXTVALUE"));
		}

		[Fact(Skip = Waits)]
		public void ExportSAPInDesignChecksTheExportDataNormedByTheProjectsRules()
		{
			DataPool pool = Invoice();
			((Field)pool.RootNode.Documents[0].Fields["InvoiceNumber"]).Value = "47-11";
			pool.RootNode.Annotations.Add(new Annotation(pool, "Design", "true"));
			string result = Path.Combine(Path.GetTempPath(), "result_SAP.xml");
			File.Delete(result);

			XmlDocument data = Run("IcExportSAP", pool.XmlDocument, ExportConfiguration);

			// the pool goes on as it came; the export data, normed, is written for the check
			Assert.Equal("47-11", new DataPool(data).RootNode.Documents[0].Fields["InvoiceNumber"].Value);
			XmlDocument fields = new XmlDocument();
			fields.Load(result);
			Assert.Equal("Waiting", fields.SelectSingleNode("//ResultField[@Name='Status']/@Value").Value);
			XmlElement number = (XmlElement)fields.SelectSingleNode("//ResultField[@Name='InvoiceNumber']");
			Assert.Equal("Header", number.GetAttribute("DocumentPart"));
			Assert.Equal("4711", number.GetAttribute("Value"));
		}

		[Fact(Skip = Waits)]
		public void ParkNonRecoImagesHandsTheDocumentOnUnchanged()
		{
			DataPool pool = Invoice();
			string before = pool.XmlDocument.OuterXml;

			XmlDocument result = Run("IcParkNonRecoImages", pool.XmlDocument);

			Assert.Equal(before, result.OuterXml);
		}

		[Fact(Skip = Waits)]
		public void ParametersHandsTheDocumentOnUnchanged()
		{
			DataPool pool = Invoice();
			string before = pool.XmlDocument.OuterXml;

			XmlDocument result = Run("IcParameters", pool.XmlDocument);

			Assert.Equal(before, result.OuterXml);
		}
	}
}
