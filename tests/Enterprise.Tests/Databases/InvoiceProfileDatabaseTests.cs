using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using Xunit;
using Table = DrabeTix.Data.Xml.Table;

namespace Enterprise.Tests
{
	/// <summary>
	/// An invoice profile whose project database is on the SQL Server stand-in: its strategy creates
	/// the lookup tables, the profile import fills them from CSV files, and the runtime and the
	/// validation client look documents' data up in them. The export, delete and import of an
	/// invoice profile also read, remove and make its hot spots: the hot spot service runs beside.
	/// </summary>
	[Collection("BobHotSpots")]
	public class InvoiceProfileDatabaseTests : IClassFixture<HotSpotServiceProcess>
	{
		/// <summary>
		/// Points a new project manager at the stand-in's database RdaDb10 and creates an invoice
		/// profile there; its lookup tables are filled from the CSV files of a profile import.
		/// </summary>
		static ProjectDescriptor Profile(SqlServerStandIn server)
		{
			using (var connection = new SqlConnection(server.ConnectionString()))
			{
				connection.Open();
				new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
			}
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			ProjectManager manager = ProjectManager.Instance;
			ProjectDatabaseTests.UseDatabase(manager, server);
			ProjectDescriptor profile = manager.CreateProject(new InvoiceApplicationStrategy(), "Invoices", false);

			string csv = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(csv, "Vendors.csv"), "\"VENDORID\",\"COMPANY\",\"CITYNAME\",\"COMPANYCODE\",\"SYSTEM\"\n\"100001\",\"Acme GmbH\",\"Hamburg\",\"1000\",\"ERP\"\n\"100002\",\"Bolt AG\",\"Bern\",\"2000\",\"ERP\"\n");
			File.WriteAllText(Path.Combine(csv, "Recipients.csv"), "\"COMPANY\",\"COMPANYCODE\",\"SYSTEM\"\n\"Capture Corp\",\"1000\",\"ERP\"\n");
			File.WriteAllText(Path.Combine(csv, "Positions.csv"), "\"ORDERID\",\"VENDORID\",\"DELIVERY\",\"DELIVERYDATE\",\"CURRENCY\",\"RESERVE1\",\"RESERVE2\",\"CUSTOM1\",\"CUSTOM2\",\"COMPANYCODE\",\"SYSTEM\"\n" +
				"\"4500000001\",\"100001\",\"\",\"\",\"EUR\",\"\",\"\",\"\",\"\",\"1000\",\"ERP\"\n");
			// the order's lines: Bolts for 20.50 and two nuts for 10.00
			File.WriteAllText(Path.Combine(csv, "PositionDetails.csv"), "\"ORDERID\",\"POSITION\",\"ITEMTYPE\",\"DELIVERY\",\"AMOUNT\",\"CONDITION\",\"DESCRIPTION\",\"QUANTITY\",\"UNITPRICE\",\"UNIT\",\"RESERVE1\",\"RESERVE2\",\"CUSTOM1\",\"CUSTOM2\",\"SYSTEM\"\n" +
				"\"4500000001\",\"00010\",\"PURCHASE_ORDER_ITEM\",\"\",\"20.50\",\"\",\"Bolts\",\"1\",\"20.50\",\"\",\"\",\"\",\"\",\"\",\"ERP\"\n" +
				"\"4500000001\",\"00020\",\"PURCHASE_ORDER_ITEM\",\"\",\"10.00\",\"\",\"Nuts\",\"2\",\"5.00\",\"\",\"\",\"\",\"\",\"\",\"ERP\"\n");
			manager.ImportDatabases(profile, new ProjectImportExportComponents { DownloadedDBs = true, RecipientDB = true }, csv, null, null);
			return profile;
		}

		static int Feedback(SqlConnection connection, string sql, string appName)
		{
			var command = new SqlCommand(sql, connection);
			command.Parameters.AddWithValue("@app", appName);
			return System.Convert.ToInt32(command.ExecuteScalar());
		}

		[Fact]
		public void TheProfilesOwnLookupTablesAreFilledAndTheNormTransformerChecksOrderNumbersInThem()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					string id = profile.Id;
					DatabaseManager database = ProjectManager.Instance.DatabaseManager;
					Assert.Equal(2, database.GetNumRows(id + "_Vendors"));
					Assert.Equal(1, database.GetNumRows(id + "_Positions"));
					Assert.Contains("BANKNAME", database.GetTableColumns(id + "_Recipients"));
					((InvoiceDocumentTypeStrategy)profile.Project.OutputChannels[0].Strategy).CheckOrderNumberAgainstDownload = true;
					profile.Project.Save();

					DataPool pool = IcTransformerTests.Invoice();
					Document invoice = pool.RootNode.Documents[0];
					invoice.Fields.Add(new Field(pool, "InvoiceOrderNumber", "4500000001"));
					invoice.Fields.Add(new Field(pool, "InvoiceDeliveryNote", "4500000002"));
					XmlDocument result = IcTransformerTests.RunIn(profile, "IcNorm", pool.XmlDocument,
						"<settings><IcNormSettings><Norming_Steps><IcNormSetting>" +
						"<Step>PreVote</Step><Selection>//Invoice</Selection><File></File>" +
						"</IcNormSetting></Norming_Steps></IcNormSettings></settings>",
						"<components><component name='Application'><setting><ParseCultureList>en-US</ParseCultureList></setting></component>" +
						"<component name='InvoiceOrderNumber'><setting><NormField name='PreVote' description='Order in download'><dbContains ref='InvoiceOrderNumberDB' /></NormField></setting></component>" +
						"<component name='InvoiceDeliveryNote'><setting><NormField name='PreVote' description='Order in download'><dbContains ref='InvoiceOrderNumberDB' /></NormField></setting></component>" +
						"</components>");

					Document normed = new DataPool(result).RootNode.Documents[0];
					// the order number stands in the profile's positions table, the other number not
					Assert.Equal(DataState.Empty, normed.Fields["InvoiceOrderNumber"].State);
					Assert.Equal(DataState.Changed, normed.Fields["InvoiceDeliveryNote"].State);
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}

		/// <summary>
		/// The invoice pipeline's data schema (Invoice/__PreconfiguredInvoicePipe.xsd beside the sitemap):
		/// the fields of an invoice, its items and its export record.
		/// </summary>
		const string InvoicePipeSchema =
			"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
			"<xs:complexType name='InvoiceType'><xs:complexContent><xs:extension base='documentType'><xs:sequence>" +
			"<xs:element name='InvoiceVendor' type='InvoiceVendorType'/><xs:element name='InvoiceVendorNumber' type='fieldType'/><xs:element name='InvoiceRecipient' type='fieldType'/>" +
			"<xs:element name='InvoiceOrderNumber' type='fieldType'/><xs:element name='InvoiceType' type='fieldType'/><xs:element name='ESR_Number' type='fieldType'/>" +
			"<xs:element name='InvoiceTotalAmount' type='fieldType'/><xs:element name='InvoiceNetAmount' type='fieldType'/><xs:element name='InvoiceVatAmount' type='fieldType'/>" +
			"<xs:element name='InvoiceVatRate' type='fieldType'/><xs:element name='InvoiceExpenses' type='fieldType'/><xs:element name='InvoiceCurrency' type='fieldType'/>" +
			"<xs:element name='InvoiceItems' type='InvoiceItemsType'/><xs:element name='InvoiceTotals' type='tableType'/><xs:element name='Remit' type='tableType'/><xs:element name='Ship' type='tableType'/>" +
			"<xs:element name='InvoiceCategory' type='fieldType'/><xs:element name='InvoiceTotalTaxAmount' type='fieldType'/><xs:element name='InvoiceNumber' type='fieldType'/><xs:element name='InvoicePaymentReference' type='fieldType'/><xs:element name='TaxInvoice' type='fieldType'/><xs:element name='SplitPayment' type='fieldType'/>" +
			"</xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name='InvoiceItemsType'><xs:complexContent><xs:extension base='tableType'><xs:sequence>" +
			"<xs:element name='row' type='InvoiceItemType' minOccurs='0' maxOccurs='unbounded'/>" +
			"</xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name='InvoiceItemType'><xs:complexContent><xs:extension base='tableRowType'><xs:sequence>" +
			"<xs:element name='ItemAmount' type='fieldType'/><xs:element name='ItemQuantity' type='fieldType'/><xs:element name='ItemUnitPrice' type='fieldType'/>" +
			"<xs:element name='ItemDescription' type='fieldType'/><xs:element name='ItemType' type='fieldType'/><xs:element name='ItemState' type='fieldType'/>" +
			"<xs:element name='ItemOrderNumber' type='fieldType'/><xs:element name='ItemPOLineNumber' type='fieldType'/><xs:element name='ItemDeliveryNote' type='fieldType'/>" +
			"<xs:element name='ItemVatAmount' type='fieldType'/><xs:element name='ItemSignFlag' type='fieldType'/>" +
			"</xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name='InvoiceVendorType'><xs:complexContent><xs:extension base='tableType'><xs:sequence>" +
			"<xs:element name='row' type='VendorType'/></xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name='VendorType'><xs:complexContent><xs:extension base='tableRowType'><xs:sequence>" +
			"<xs:element name='VENDORID' type='fieldType'/><xs:element name='COMPANY' type='fieldType'/><xs:element name='COMPANY1' type='fieldType'/><xs:element name='STREET' type='fieldType'/><xs:element name='STATE' type='fieldType'/><xs:element name='ZIP' type='fieldType'/><xs:element name='CITYNAME' type='fieldType'/><xs:element name='POBOX' type='fieldType'/><xs:element name='ZIP1' type='fieldType'/><xs:element name='COUNTRY' type='fieldType'/><xs:element name='PHONE' type='fieldType'/><xs:element name='FAX' type='fieldType'/><xs:element name='BANKCOUNTRY' type='fieldType'/><xs:element name='BANKNUMBER' type='fieldType'/><xs:element name='BANKACCOUNT' type='fieldType'/><xs:element name='BANKNAME' type='fieldType'/><xs:element name='ESRNR' type='fieldType'/><xs:element name='VATID' type='fieldType'/><xs:element name='EMAIL' type='fieldType'/><xs:element name='IBAN' type='fieldType'/><xs:element name='SWIFT' type='fieldType'/><xs:element name='COMPANYCODE' type='fieldType'/><xs:element name='SYSTEM' type='fieldType'/>" +
			"</xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name='ExportType'><xs:complexContent><xs:extension base='documentType'><xs:sequence>" +
			"<xs:element name='InvoiceVendorNumber' type='fieldType'/><xs:element name='InvoiceRecipient' type='fieldType'/><xs:element name='InvoiceItems' type='InvoiceItemsType'/>" +
			"<xs:element name='CompanyCode' type='fieldType'/><xs:element name='System' type='fieldType'/><xs:element name='InvoiceCurrency' type='fieldType'/><xs:element name='InvoiceCategory' type='fieldType'/><xs:element name='InvoicePaymentReference' type='fieldType'/>" +
			"</xs:sequence></xs:extension></xs:complexContent></xs:complexType>" +
			"</xs:schema>";

		/// <summary>A line of the page's full text as the recognition writes it: its words with their boxes and characters.</summary>
		static string Line(int y, params string[] words)
		{
			string line = "<line>";
			int x = 100;
			foreach (string word in words)
			{
				line += "<geoword><value>" + word + "</value><box>" + x + " " + y + " " + 20 * word.Length + " 30</box><logword>";
				foreach (char c in word)
					line += "<char><choices>1 " + c + " 95</choices><box>" + (x += 20) + " " + y + " 18 30</box></char>";
				line += "</logword></geoword>";
				x += 100;
			}
			return line + "</line>";
		}

		/// <summary>The SnapMatch module's result of a lookup: one candidate row, its columns found on the page.</summary>
		static Field SnapMatch(DataPool pool, string name, params string[] columns)
		{
			Field match = new Field(pool, name, columns[1]);
			for (int i = 0; i < columns.Length; i += 2)
			{
				Field column = new Field(pool, columns[i], columns[i + 1], new System.Drawing.Rectangle(100, 100 + 50 * i, 300, 40));
				column.State = DataState.Verified;
				column.Confidence = 100;
				column.Sources.Add(new ImageSource(pool, "page1.tif"));
				match.Fields.Add(column);
			}
			return match;
		}

		[Fact]
		public void TheVerificationTransformerMatchesTheInvoiceItemsAgainstTheOrderLinesOfTheProfilesTables()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					InvoiceDocumentTypeStrategy invoice = (InvoiceDocumentTypeStrategy)profile.Project.OutputChannels[0].Strategy;
					invoice.CompanyCodeDetection = CompanyCodeDetectionType.systemDetermined;
					invoice.DefaultCompanyCode = "1000";
					invoice.DefaultSAPSystem = "ERP";
					invoice.ExtractTable = true;
					invoice.CheckOrderNumberAgainstDownload = true;
					invoice.CheckTableAgainstDownload = true;
					invoice.LineItemOrderRelated = true;
					profile.Project.Save();
					string folder = Path.Combine(Path.GetDirectoryName(profile.RecognitionSitemapFileName), "Invoice");
					Directory.CreateDirectory(folder);
					File.WriteAllText(Path.Combine(folder, "__PreconfiguredInvoicePipe.xsd"), InvoicePipeSchema);

					// an invoice as the extraction read it: the vendor, the order number and one item of 10.00
					DataPool pool = new DataPool();
					Document read = new Document(pool, "Invoice");
					pool.RootNode.Documents.Add(read);
					read.State = DataState.Changed;
					// the page and the words that the recognition read on it, the order number among them
					string page = Path.Combine(TestFiles.NewFolder(), "page1.tif");
					read.Sources.Add(new ImageSource(pool, page));
					File.WriteAllText(Path.ChangeExtension(page, "xml"), "<drabetix><result><image><resolution><x>300</x><y>300</y></resolution><transform><offset><x>0</x><y>0</y></offset>" +
						"<stepx><x>1</x><y>0</y></stepx><stepy><x>0</x><y>1</y></stepy></transform></image><belravel><ocr><characterdetails>" +
						Line(300, "Order", "4500000001") + Line(900, "Nuts", "2", "5.00", "10.00") + "</characterdetails></ocr></belravel></result></drabetix>");
					// the recognition's lookups: the vendor and the recipient (company code) rows that they found
					read.Fields.Add(SnapMatch(pool, "SM_InvoiceVendor", "VENDORID", "100001", "VATID", "DE123456789", "COMPANYCODE", "1000", "SYSTEM", "ERP"));
					read.Fields.Add(SnapMatch(pool, "SM_InvoiceRecipient", "COMPANYCODE", "1000", "COMPANY", "Capture Corp", "SYSTEM", "ERP"));
					read.Fields.Add(new Field(pool, "InvoiceVendorNumber", "100001"));
					read.Fields.Add(new Field(pool, "InvoiceOrderNumber", "4500000001"));
					read.Fields.Add(new Field(pool, "InvoiceTotalAmount", "11.90"));
					// the totals the extraction read on page 1: 10.00 net, 1.90 VAT at 19 %, 11.90 in all
					Table totals = new Table(pool, "InvoiceTotals");
					read.Fields.Add(totals);
					totals.State = DataState.Changed;
					foreach (string line in new[] { "total", "taxgroup" })
					{
						TableRow row = new TableRow(pool, line);
						totals.Rows.Add(row);
						row.Annotations.Add(new Annotation(pool, "Page", "1"));
						string[] amounts = { "TotalAmount", "11.90", "NetAmount", "10.00", "VatAmount", "1.90", "VatRate", "19", "Currency", "EUR" };
						for (int i = 0; i < amounts.Length; i += 2)
							row.Fields.Add(new Field(pool, amounts[i], amounts[i + 1], DataState.Changed));
					}
					Table items = new Table(pool, "InvoiceItems");
					read.Fields.Add(items);
					TableRow item = new TableRow(pool);
					items.Rows.Add(item);
					string[] cells = { "ItemAmount", "10.00", "ItemQuantity", "2", "ItemUnitPrice", "5.00", "ItemDescription", "Nuts", "ItemType", "simple", "ItemState", "confirmed",
						"ItemVatAmount", "", "ItemSignFlag", "", "ItemOrderNumber", "", "ItemPOLineNumber", "", "ItemDeliveryNote", "" };
					for (int i = 0; i < cells.Length; i += 2)
						item.Fields.Add(new Field(pool, cells[i], cells[i + 1], new System.Drawing.Rectangle(100, 900, 1500, 40)));

					XmlDocument result = IcTransformerTests.RunIn(profile, "IcVerification", pool.XmlDocument, "<settings />",
						"<components><component name='Application'><setting><ParseCultureList>en-US</ParseCultureList></setting></component>" +
						"<component name='ListPO'><setting name='Extraction'><NormField name='PreVote' description='Order numbers' /></setting></component></components>");

					// the export record: the vendor, the company code of the recipient, the order number read on the page, and the item's order line
					Document export = (Document)new DataPool(result).RootNode.SelectSingleNode("*[@producer='EXPORT']");
					Assert.Equal("100001", export.Fields["InvoiceVendorNumber"].Value);
					// the vendor vote's record from the profile's vendors table, kept beside the export's vendor table
					Assert.Equal("Acme GmbH", ((TableRow)((Table)export.Fields["InvoiceVendor_old"]).Rows[0]).Fields["COMPANY"].Value);
					Assert.Equal("1000", export.Fields["CompanyCode"].Value);
					Assert.Equal("4500000001,", export.Fields["ListPO"].Value);
					TableRow matched = (TableRow)((Table)export.Fields["InvoiceItems"]).Rows[0];
					Assert.Equal("4500000001", matched.Fields["ItemOrderNumber"].Value);
					Assert.Equal("00020", matched.Fields["ItemPOLineNumber"].Value);
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}

		/// <summary>
		/// Runs the verification transformer of a Russian invoice profile on a read document whose
		/// vendor and recipient were matched; fill adds the fields under test. Returns the EXPORT document.
		/// </summary>
		static Document RussianVerification(System.Action<DataPool, Document> fill)
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					InvoiceDocumentTypeStrategy invoice = (InvoiceDocumentTypeStrategy)profile.Project.OutputChannels[0].Strategy;
					invoice.Country = Country.GetCountry("ru-RU");
					invoice.CompanyCodeDetection = CompanyCodeDetectionType.systemDetermined;
					invoice.DefaultCompanyCode = "1000";
					invoice.DefaultSAPSystem = "ERP";
					profile.Project.Save();
					string folder = Path.Combine(Path.GetDirectoryName(profile.RecognitionSitemapFileName), "Invoice");
					Directory.CreateDirectory(folder);
					File.WriteAllText(Path.Combine(folder, "__PreconfiguredInvoicePipe.xsd"), InvoicePipeSchema);

					DataPool pool = new DataPool();
					Document read = new Document(pool, "Invoice");
					pool.RootNode.Documents.Add(read);
					read.State = DataState.Changed;
					read.Fields.Add(SnapMatch(pool, "SM_InvoiceVendor", "VENDORID", "100001", "VATID", "DE123456789", "COMPANYCODE", "1000", "SYSTEM", "ERP"));
					read.Fields.Add(SnapMatch(pool, "SM_InvoiceRecipient", "COMPANYCODE", "1000", "COMPANY", "Capture Corp", "SYSTEM", "ERP"));
					read.Fields.Add(new Field(pool, "InvoiceVendorNumber", "100001"));
					fill(pool, read);
					read.Fields.Add(new Table(pool, "InvoiceItems"));

					XmlDocument result = IcTransformerTests.RunIn(profile, "IcVerification", pool.XmlDocument, "<settings />",
						"<components><component name='Application'><setting><ParseCultureList>ru-RU</ParseCultureList></setting></component></components>");
					return (Document)new DataPool(result).RootNode.SelectSingleNode("*[@producer='EXPORT']");
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}

		[Fact]
		public void TheVerificationTransformerTakesARussianCategoryAlternativeWithoutAPage()
		{
			// the category read on page 1 is the VAT invoice; its alternative, the TORG 12, has no page
			Document export = RussianVerification((pool, read) =>
			{
				Field category = new Field(pool, "InvoiceCategory", "VAT invoice goods");
				category.Sources.Add(new ImageSource(pool, Path.Combine(TestFiles.NewFolder(), "page1.tif")));
				category.Alternatives.Add(new Field(pool, "InvoiceCategory", "TORG12 (goods)"));
				read.Fields.Add(category);
			});
			Assert.NotNull(export);
		}

		[Fact]
		public void TheVerificationTransformerDropsTheTorg12sPageFromADateWhoseAlternativeHasNoPage()
		{
			// the VAT invoice is page 1, the TORG 12 page 2; the date read on page 2 has an alternative without a page
			Document export = RussianVerification((pool, read) =>
			{
				string pages = TestFiles.NewFolder();
				Field category = new Field(pool, "InvoiceCategory", "VAT invoice goods");
				category.Sources.Add(new ImageSource(pool, Path.Combine(pages, "page1.tif")));
				Field torg12 = new Field(pool, "InvoiceCategory", "TORG12 (goods)");
				torg12.Sources.Add(new ImageSource(pool, Path.Combine(pages, "page2.tif")));
				category.Alternatives.Add(torg12);
				read.Fields.Add(category);
				Field date = new Field(pool, "InvoiceDate", "01.02.2026");
				date.Sources.Add(new ImageSource(pool, Path.Combine(pages, "page2.tif")));
				date.Alternatives.Add(new Field(pool, "InvoiceDate", "02.02.2026"));
				read.Fields.Add(date);
			});
			Assert.NotNull(export);
		}

		[Fact]
		public void TheValidationClientsVendorSearchFindsTheVendorsOfTheCurrentProfile()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					ProjectManager.Instance.CurrentProject = profile;
					DataTable filter = new DataTable();
					filter.Columns.Add("EXTFIELD");
					filter.Columns.Add("EXTVALUE");
					filter.Rows.Add("CITYNAME", "ham*");

					DataTable vendors = new SapConnectorValidation(new ApplicationConfiguration(new UnityContainer())).SearchVendor(10, false, filter);

					DataRow vendor = Assert.Single(vendors.Rows.Cast<DataRow>());
					Assert.Equal("100001", vendor["VENDORID"]);
					Assert.Equal("Acme GmbH", vendor["COMPANY"]);
					// case-sensitive, the lower-case pattern finds no city
					Assert.Empty(new SapConnectorValidation(new ApplicationConfiguration(new UnityContainer())).SearchVendor(10, true, filter).Rows);
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}

		[Fact]
		public void AnExportedProfileCarriesItsTablesAndFeedbackDataIntoTheImportAndDeletingAProfileDropsTheTables()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					ProjectManager manager = ProjectManager.Instance;
					typeof(DispatchHelper).GetField("serverHome", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, "127.0.0.1");
					DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
					string zip = Path.Combine(TestFiles.NewFolder(), "Invoices.zip");
					// what learning left in the feedback tables of the project database: a layout with its counter and a model that names it
					string appName = profile.Id.Replace("JobClass", "");
					var feedback = new SqlConnection(server.ConnectionString("RdaDb10"));
					feedback.Open();
					ContSelfAdapt.Project.FB_DBsExist(feedback);
					Feedback(feedback, "INSERT INTO [FB_RelTri] ([AppName], [Relation], [Trigram], [Version]) VALUES (@app, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 4711, 0);" +
						"INSERT INTO [FB_UsageCounter] ([CounterType], [Instance], [CounterValue]) VALUES (0, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 3);" +
						"INSERT INTO [FB_Param] ([AppName], [M_Id], [U_Id], [Key1], [IsCharParam], [ParamChar], [Conf], [Version], [ChangeCount]) VALUES (@app, 1, 0, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 1, N'model', 0, 0, 0)", appName);
					var all = new ProjectImportExportComponents { Application = true, DownloadedDBs = true, RecipientDB = true, FeedbackData = true };
					manager.Export(profile, zip, all, false, null);
					Feedback(feedback, "DELETE FROM [FB_RelTri]; DELETE FROM [FB_Param]; DELETE FROM [FB_UsageCounter]", appName);

					manager.Delete(profile);
					DatabaseManager database = manager.DatabaseManager;
					Assert.Empty(database.GetTableColumns(profile.Id + "_Vendors"));
					Assert.Empty(database.GetTableColumns(profile.Id + "_Recipients"));

					manager.Import(zip, "", all, null, true, false);
					ProjectDescriptor imported = manager.GetProjectDescriptorByName("Invoices", true);
					Assert.Equal(2, database.GetNumRows(imported.Id + "_Vendors"));
					// the recipients table is a CSV table: it travels as its CSV file, of which this profile has none
					Assert.Equal(0, database.GetNumRows(imported.Id + "_Recipients"));
					Assert.Equal(1, database.GetNumRows(imported.Id + "_Positions"));
					// the feedback data comes back under the imported profile's id
					string importedApp = imported.Id.Replace("JobClass", "");
					Assert.Equal(1, Feedback(feedback, "SELECT COUNT(*) FROM [FB_RelTri] WHERE [AppName] = @app AND [Trigram] = 4711", importedApp));
					Assert.Equal(1, Feedback(feedback, "SELECT COUNT(*) FROM [FB_Param] WHERE [AppName] = @app AND [ParamChar] = N'model'", importedApp));
					feedback.Dispose();
					// the import made the profile's hot spots: deleting it removes them again
					manager.Delete(imported);
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}
	}
}
