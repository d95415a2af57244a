using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The invoice transformers as the runtime runs them: in the recognition sitemap of an invoice
	/// profile that the project manager created, whose folder (&lt;id&gt;_Steps) they read the
	/// profile from.
	/// </summary>
	[Collection("ProjectManager")]
	public class IcTransformerTests
	{
		/// <summary>
		/// Creates an invoice profile with the project manager (no project database) and runs the
		/// document through its recognition sitemap: one pipeline that holds the given invoice
		/// transformer, with the project's configuration.xml (and a given stylesheet, norm.xsl) beside it.
		/// </summary>
		internal static XmlDocument Run(string transformer, XmlDocument data, string settings = "", string stylesheet = null)
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectManager.Instance.DatabaseConnectionNoCheck.Server = string.Empty;
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(new InvoiceApplicationStrategy(), "Invoices", false);
				return RunIn(profile, transformer, data, settings, Configuration, stylesheet);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>
		/// Runs the document through the recognition sitemap of the given profile, as Run does.
		/// </summary>
		internal static XmlDocument RunIn(ProjectDescriptor profile, string transformer, XmlDocument data, string settings, string configuration, string stylesheet = null)
		{
			string sitemap = profile.RecognitionSitemapFileName;
			string extraction = Path.Combine(Path.GetDirectoryName(sitemap), "Invoice", "extraction");
			Directory.CreateDirectory(extraction);
			File.WriteAllText(Path.Combine(extraction, "configuration.xml"), configuration);
			if (stylesheet != null)
				File.WriteAllText(Path.Combine(Path.GetDirectoryName(sitemap), "norm.xsl"), stylesheet);
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"<component name='" + transformer + "' src='InvoiceCENTER.Modules.Transformers." + transformer + "' assembly='InvoiceCENTER.Modules.Transformers.dll'>" + settings + "</component>" +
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
		/// The project's configuration.xml: the invoice number drops its dashes for the export
		/// (ExpSAP) and drops its spaces when the norm transformer norms the output (TransformOutput).
		/// The export helper reads it once per process, so every test hands the same one.
		/// </summary>
		const string Configuration =
			"<components>" +
			"<component name='Application'><setting><ParseCultureList>en-US</ParseCultureList></setting></component>" +
			"<component name='FormatExport'><setting name='SAP' step='ExpSAP' selection='/*/*[@baseType=\"documentType\"]' file='Invoice\\extraction\\configuration.xml' /></component>" +
			"<component name='InvoiceNumber'><setting><NormField name='ExpSAP' description='Export number'><DelCChar delcchar='45' /></NormField>" +
			"<NormField name='TransformOutput' description='Output number'><DelCChar delcchar='32' /></NormField></setting></component>" +
			"</components>";

		internal static DataPool Invoice()
		{
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			invoice.Fields.Add(new Field(pool, "InvoiceNumber", "4711"));
			pool.RootNode.Documents.Add(invoice);
			return pool;
		}

		[Fact]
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

			XmlDocument data = Run("IcExportSAP", pool.XmlDocument);

			// the exported document goes on as an empty pool
			Assert.Empty(new DataPool(data).RootNode.Documents);
			XmlDocument sap = new XmlDocument();
			sap.Load(system);
			XmlElement row = (XmlElement)sap.SelectSingleNode("//function[@name='/OTX/PF01_IF_OCR_DATA_UPDATE_N']/call/table[@name='T_RESULTITEM']/row[@EXTFIELD='InvoiceNumber']");
			Assert.Equal("D7", row.GetAttribute("DOCID"));
			Assert.Equal("Header", row.GetAttribute("DOCPART"));
			Assert.Equal("4711", row.GetAttribute("EXTVALUE"));
		}

		[Fact]
		public void ExportSAPInDesignChecksTheExportDataNormedByTheProjectsRules()
		{
			DataPool pool = Invoice();
			((Field)pool.RootNode.Documents[0].Fields["InvoiceNumber"]).Value = "47-11";
			pool.RootNode.Annotations.Add(new Annotation(pool, "Design", "true"));
			string result = Path.Combine(Path.GetTempPath(), "result_SAP.xml");
			File.Delete(result);

			XmlDocument data = Run("IcExportSAP", pool.XmlDocument);

			// the pool goes on as it came; the export data, normed, is written for the check
			Assert.Equal("47-11", new DataPool(data).RootNode.Documents[0].Fields["InvoiceNumber"].Value);
			XmlDocument fields = new XmlDocument();
			fields.Load(result);
			Assert.Equal("Waiting", fields.SelectSingleNode("//ResultField[@Name='Status']/@Value").Value);
			XmlElement number = (XmlElement)fields.SelectSingleNode("//ResultField[@Name='InvoiceNumber']");
			Assert.Equal("Header", number.GetAttribute("DocumentPart"));
			Assert.Equal("4711", number.GetAttribute("Value"));
		}

		[Fact]
		public void ExportSAPInDesignListsThePartsOfAPortugueseQRCodeEndingInItsSeparator()
		{
			DataPool pool = Invoice();
			pool.RootNode.Documents[0].Fields.Add(new Field(pool, "PortugueseQRCode", "A:123456789*C:PT*"));
			pool.RootNode.Annotations.Add(new Annotation(pool, "Design", "true"));
			string result = Path.Combine(Path.GetTempPath(), "result_SAP.xml");
			File.Delete(result);

			Run("IcExportSAP", pool.XmlDocument);

			XmlDocument fields = new XmlDocument();
			fields.Load(result);
			Assert.Equal("PT", fields.SelectSingleNode("//ResultField[@Name='PortugueseQRCode[1].PortugueseQRCode']/@Value").Value);
		}

		[Fact]
		public void NormNormsTheSelectedDocumentsAtEachConfiguredStepByTheProfilesRules()
		{
			DataPool pool = Invoice();
			((Field)pool.RootNode.Documents[0].Fields["InvoiceNumber"]).Value = "47 11";

			XmlDocument result = Run("IcNorm", pool.XmlDocument,
				"<settings><IcNormSettings><Norming_Steps><IcNormSetting>" +
				"<Step>TransformOutput</Step><Selection>//Invoice</Selection><File></File>" +
				"</IcNormSetting></Norming_Steps></IcNormSettings></settings>");

			Assert.Equal("4711", new DataPool(result).RootNode.Documents[0].Fields["InvoiceNumber"].Value);
		}

		[Fact]
		public void NormRunsAStylesheetStepWithItsStepAsActionPoint()
		{
			XmlDocument result = Run("IcNorm", Invoice().XmlDocument,
				"<settings><IcNormSettings><Norming_Steps><IcNormSetting>" +
				"<Step>PreVote</Step><Selection>//Invoice</Selection><File>norm.xsl</File>" +
				"</IcNormSetting></Norming_Steps></IcNormSettings></settings>",
				"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:param name='ActionPoint'/>" +
				"<xsl:template match='@*|node()'><xsl:copy><xsl:apply-templates select='@*|node()'/></xsl:copy></xsl:template>" +
				"<xsl:template match='InvoiceNumber/value'><value><xsl:value-of select='$ActionPoint'/></value></xsl:template>" +
				"</xsl:stylesheet>");

			Assert.Equal("PreVote", new DataPool(result).RootNode.Documents[0].Fields["InvoiceNumber"].Value);
		}

		[Fact]
		public void ExportSAPChecksAndExportsNothingAfterAnError()
		{
			DataPool pool = Invoice();
			pool.RootNode.Annotations.Add(new Annotation(pool, "IcError", "vendor unknown"));
			pool.RootNode.Annotations.Add(new Annotation(pool, "Design", "true"));
			string before = pool.XmlDocument.OuterXml;
			string result = Path.Combine(Path.GetTempPath(), "result_SAP.xml");
			File.Delete(result);

			XmlDocument data = Run("IcExportSAP", pool.XmlDocument);

			// the document goes on as it came, and not even the design check of its export data is written
			Assert.Equal(before, data.OuterXml);
			Assert.False(File.Exists(result));
		}

		[Fact]
		public void ParkNonRecoImagesHandsTheDocumentOnUnchanged()
		{
			DataPool pool = Invoice();
			string before = pool.XmlDocument.OuterXml;

			XmlDocument result = Run("IcParkNonRecoImages", pool.XmlDocument);

			Assert.Equal(before, result.OuterXml);
		}

		[Fact]
		public void ParametersHandsTheDocumentOnUnchanged()
		{
			DataPool pool = Invoice();
			string before = pool.XmlDocument.OuterXml;

			XmlDocument result = Run("IcParameters", pool.XmlDocument);

			Assert.Equal(before, result.OuterXml);
		}
	}
}
