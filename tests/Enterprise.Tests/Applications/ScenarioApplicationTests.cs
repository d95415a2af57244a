using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class ScenarioApplicationTests
	{
		static readonly (int X, string Heading)[] Columns = { (100, "Pos"), (300, "Material"), (700, "Qty"), (900, "Unit") };

		/// <summary>
		/// The application plug-in of that name as the project manager makes it for a scenario,
		/// given the Western Europe language.
		/// </summary>
		static BCCApplication Plugin(string name)
		{
			Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == name);
			return (BCCApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), true });
		}

		/// <summary>
		/// The application of a cloud profile as the project manager makes it from the profile's
		/// file: the plug-in that its scenario names, customised by the profile (its cultures: the
		/// default list names es-419, which Mono does not know).
		/// </summary>
		static BCCApplication FromProfile(string scenario)
		{
			string dir = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(dir, "Profile.xml"), "<create_profile><scenario_id>" + scenario + "</scenario_id><scenario_parameter_set>"
				+ "<list name=\"FormatInterpretationList\"><string>de-DE</string></list></scenario_parameter_set><custom_operator_set /></create_profile>");
			return (BCCApplication)typeof(ProjectManager).GetMethod("CreateBobApplication", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ProjectManager.Instance, new object[] { dir });
		}

		/// <summary>
		/// Creates a profile with the application (in the fresh home of the test); checks its one
		/// output channel's name and document type and gives the application.
		/// </summary>
		static BCCApplication Profile(BCCApplication application, string channel, Type document)
		{
			ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, channel, false);
			OutputChannel created = profile.Project.OutputChannels.Single();
			Assert.Equal(channel, created.Id);
			Assert.IsType(document, created.Strategy);
			return application;
		}

		/// <summary>
		/// Runs a test in a fresh project manager home.
		/// </summary>
		static void InNewHome(Action test)
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				test();
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>
		/// The application's Bob application learns a first document's number, date and items
		/// and reads the next one's (position, material, quantity, unit).
		/// </summary>
		static void ReadsTheNextDocument(BCCApplication application, string numberField, string dateField, string header, string position = "Position")
		{
			var next = new[] { new[] { "10", "MAT-1234", "5", "PCE" }, new[] { "20", "MAT-5678", "40", "KG" } };
			DeliveryAndOrderApplicationTests.LearnAndReadNext(application.BobApplication, numberField, dateField, "DOC-1001", "DOC-1002", header, Columns,
				new[] { position, "MaterialNumber", "Quantity", "Unit" }, new[] { new[] { "10", "MAT-4711", "12", "PCE" } }, next, next);
		}

		/// <summary>
		/// The application's Bob application (given the normalisation template) extracts a page
		/// with the lines and the fields the recognition kernel found on it.
		/// </summary>
		static BobRuntimeDocument Extract(BCCApplication application, XElement index, params (int X, int Y, string Text)[] lines)
		{
			string dir = TestFiles.NewFolder();
			var normalisation = new System.Xml.XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.BobApplication.InitNormFieldManager(normalisation);
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = PlainFieldFunctionTests.Page(dir, index, lines) };
			return application.BobApplication.Extract(application.OutputChannelName, new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, null, false);
		}

		[Fact]
		public void DeliveryProfilesReadTheDeliveryNote()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS01_DELIVERY"), "DeliveryNote", typeof(DeliveryDocument));
				Profile(FromProfile("PS01_DELIVERY_STEP2"), "DeliveryNoteStep2", typeof(DeliveryDocument));

				Assert.Equal(ControlType.MultiLineText, application.GetBobFunction("Items").PresentationProperties.ControlType);
				ReadsTheNextDocument(application, "DeliveryNumber", "DeliveryDate", "Delivery note no. ");
			});
		}

		[Fact]
		public void RemittanceAdviceProfilesReadTheAdvice()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS07_REMITTANCE"), "RemittanceAdvice", typeof(RemittanceAdviceDocument));
				BCCApplication step2 = Profile(FromProfile("PS07_REMITTANCE_STEP2"), "RemittanceAdviceApplicationStep2", typeof(RemittanceAdviceDocument));

				Assert.Equal(ControlType.LookupList, application.GetBobFunction("Payer").PresentationProperties.ControlType);
				Assert.Equal(ControlType.RegExp, step2.GetBobFunction("PayerMatcher").PresentationProperties.ControlType);
				var next = new[] { new[] { "INV-5001", "C-7001", "1050", "1249" }, new[] { "INV-5002", "C-7002", "320", "380" } };
				BobRuntimeDocument document = DeliveryAndOrderApplicationTests.LearnAndReadNext(application.BobApplication, "PaymentRefNumber", "PaymentDate", "RA-1001", "RA-1002", "Remittance advice no. ",
					new[] { (100, "Invoice"), (450, "Your ref"), (800, "Net"), (1100, "Gross") }, new[] { "PayerRefNumber", "ReceiverRefNumber", "AmountNet", "AmountGross" },
					new[] { new[] { "INV-4001", "C-6001", "80", "95" }, new[] { "INV-4002", "C-6002", "10", "12" } }, next, next, ":123456789: 000123456789< 1001");
				Assert.Equal("12345678-0000-0000-0000-000123456789", document.Template);
			});
		}

		[Fact]
		public void OrderConfirmationProfilesReadTheConfirmation()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS09_ORDERCONF"), "OrderConfirmation", typeof(OrderConfirmationDocument));
				Profile(FromProfile("PS09_ORDERCONF_STEP2"), "OrderConfirmationStep2", typeof(OrderConfirmationDocument));

				Assert.Equal(ControlType.DownloadTextBox, application.GetBobFunction("Vendor").PresentationProperties.ControlType);
				Assert.Equal(new[] { "/OTBC/9OC2" }, application.ArchiveDocumentTypes.Select(t => t.Name));
				ReadsTheNextDocument(application, "DocumentNumber", "DocumentDate", "Order confirmation no. ");
			});
		}

		[Fact]
		public void IncomingQuotationProfileReadsTheQuotation()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS10_QUOTATION"), "IncomingQuotation", typeof(IncomingQuotationDocument));

				Assert.Equal(90, application.GetBobFunction("Items").PresentationProperties.TabOrder);
				ReadsTheNextDocument(application, "DocumentNumber", "DocumentDate", "Quotation no. ", "Number");
			});
		}

		[Fact]
		public void SalesOrderProfilesReadTheOrder()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS02_ORDER"), "SalesOrder", typeof(OrderDocument));
				Profile(FromProfile("PS02_ORDER_STEP2"), "SalesOrderSnapMatch", typeof(OrderDocument));

				Assert.Equal(ControlType.TextBox, application.GetBobFunction("OrderNumber").PresentationProperties.ControlType);
				ReadsTheNextDocument(application, "OrderNumber", "DocumentDate", "Purchase order no. ");
			});
		}

		[Fact]
		public void HRProfilesClassifyTheDocumentAndTakeTheHRDocumentTypes()
		{
			InNewHome(() =>
			{
				// No scenario names them: the plug-ins of these names, made as for a scenario.
				BCCApplication classification = Profile(Plugin("HRClassificationApplication"), "HRClassification", typeof(HRClassificationDocument));
				BCCApplication extraction = Profile(Plugin("HRExtractionApplication"), "HRExtraction", typeof(HRExtractionDocument));

				Assert.Equal(HRClassificationDocument.Classes.Skip(1), extraction.ArchiveDocumentTypes.Select(t => t.Name));
				BobRuntimeDocument document = Extract(classification, new XElement("index"), (100, 200, "Canteen menu for the week"));
				Assert.Equal("/OTBC/5CL2", ((BobStringResult)document.BobResultDict[classification.GetBobFunction("Classification")]).Value);
			});
		}

		[Theory]
		[InlineData("PS08_INVOICE_FIELDS", typeof(BobInvoiceDocument))]
		[InlineData("PS08_INVOICE", typeof(OneStepBobInvoiceDocument))]
		public void InvoiceProfilesReadTheInvoice(string scenario, Type document)
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile(scenario), "BobInvoice", document);

				OutputField number = application.GetBobFunction("InvoiceNumber");
				Assert.Equal(new object[] { 50, true, ControlType.TextBox }, new object[] { number.PresentationProperties.TabOrder, number.CommonProperties.NotNull, number.PresentationProperties.ControlType });
				BobRuntimeDocument extracted = Extract(application, new XElement("index", InvoiceApplicationTests.Found("SplitPayment", "split payment", 100, 800)), (100, 100, "Invoice no. INV-1001"), (100, 800, "split payment"));
				Assert.Equal("X", extracted.BobResultDict[application.GetBobFunction("SplitPayment")].ToString());
			});
		}

		[Fact]
		public void InvoicePartnersProfileReadsTheIBANTheKernelFound()
		{
			InNewHome(() =>
			{
				BCCApplication application = Profile(FromProfile("PS08_INVOICE_PARTNER"), "BobInvoicePartners", typeof(BobInvoicePartnersDocument));

				Assert.Equal(ControlType.SystemLabel, application.GetBobFunction("InvoicePartners").PresentationProperties.ControlType);
				BobRuntimeDocument extracted = Extract(application, new XElement("index", InvoiceApplicationTests.Found("IBANCandidates", "DE89370400440532013000", 100, 800)), (100, 800, "DE89370400440532013000"));
				Assert.Equal(new[] { "DE89370400440532013000" }, ((BobStringsResult)extracted.BobResultDict[application.GetBobFunction("IBANCandidates")]).Elements.Select(e => ((BobStringResult)e).Value));
			});
		}
	}
}
