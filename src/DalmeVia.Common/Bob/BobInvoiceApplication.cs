/*
 * Configures an invoice extraction application on top of BobApplication. The constructor registers
 * the extraction functions: header fields, dates, the amount block, an item table with its column
 * types, and recipient and supplier matchers. Before the base per-document setup runs,
 * InitDocument adds operator parameter nodes, and afterwards it can move the culture of the first
 * vendor country to the front. When the OCR classifier is ChinaForms, WorkDocument first runs a
 * separate CDE project page by page and validates the first page's InvoiceCode. If that run
 * succeeds, its results are returned; otherwise it falls back to the base pipeline. A final
 * post-processing step flips the signs of item amounts when the amount block reports a toggled
 * sign, or when a negative total is contradicted by mostly positive item amounts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

using ZENRATOR.IntelligentNormalization;
using ZENRATOR.Table;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.IdsKernel;
using DrabeTix.USE;

using IXRARIX.Base;

using Rectangle = System.Drawing.Rectangle;
using SearchResult = DrabeTix.USE.SearchResult;

namespace Bob
{
	///<summary>
	///Cockpit for all Bob functions
	///</summary>
	public class BobInvoiceApplication : BobApplication
	{
		/// <summary>
		/// China special forms
		/// </summary>
		private static SafeItem<IProject> ChinaFormsProject;

		/// <summary>
		/// interne variable für performAllDseOperators
		/// </summary>
		private bool internalPerformAllDSEOperators;

		/// <summary>
		/// Initializes a new instance of the <see cref="BobInvoiceApplication"/> class.
		/// </summary>
		public BobInvoiceApplication()
			: this(MemberParams.formatInterpretationList)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BobInvoiceApplication"/> class.
		/// </summary>
		/// <param name="cultures">The cultures.</param>
		public BobInvoiceApplication(string[] cultures)
			: base(cultures)
		{												   
			// Starts as true, but GetStartIpj rewrites this flag every time it is called. The
			// performAllDseOperators override therefore reports whatever the last call to
			// GetStartIpj decided.
			this.internalPerformAllDSEOperators = true;

			// ProfileCategory is set both on the params object and on the function's own
			// initializer, and both carry the same "recipient" value.
			var recipientMatcherParams = new EntityMatcherParams { ProfileCategory = "recipient" };
			var recipientMatcher = new EntityMatcherFunction("RecipientMatcher", recipientMatcherParams)
			                           {
			                               ProfileCategory = "recipient"
			                           };

			// This mirrors the recipient matcher and uses the "supplier" profile category in both
			// places.
			var supplierMatcherParams = new EntityMatcherParams { ProfileCategory = "supplier" };
			var supplierMatcher = new EntityMatcherFunction("SupplierMatcher", supplierMatcherParams)
			                          {
			                              ProfileCategory = "supplier"
			                          };

			// This UsedPages value is handed to the params of TaxInvoice, SplitPayment,
			// InvoiceNumber, both invoice dates, ESRNumber, KIDNumber and DownPayment. Functions
			// built without it keep whatever their params default to.
			var usedPages = new ProjectBaseIEE.UsedPages(2, 0, false);

			// Function names act as lookup keys in the rest of this class. The China-forms code
			// and BobResultPostProcessing select functions by Name, and the latter uses Single(x
			// => x.Name == "Items"), so exactly one function must carry that name. The date params
			// are cast back to DateParams; this works because FillParamsForDSEField returns the
			// same object it was given. The Amount and UnitAmount column types in the Items table
			// decide which cells get their sign flipped in post-processing.
			this.BobFunctions = new BobFunction[]
			{
				new TaxInvoiceFunction("TaxInvoice", new TaxInvoiceParams
			    {
			        UsedPages = usedPages
			    }),
				new SplitPaymentFunction("SplitPayment", new SplitPaymentParams
			    {
			        UsedPages = usedPages
			    }),
				new UserPlainFieldFunction("InvoiceNumber", FillParamsForDSEField(new UserPlainFieldParams
			    {
			        UsedPages = usedPages
			    }, "InvoiceNumber", true)),
				new DateFunction(this.NormFieldManager, "InvoiceDate", (DateParams)FillParamsForDSEField(new DateParams
			    {
			        UsedPages = usedPages
			    }, "InvoiceDate", true)),
				new DateFunction(this.NormFieldManager, "InvoiceDeliveryDate", (DateParams)FillParamsForDSEField(new DateParams
			    {
			        UsedPages = usedPages
			    }, "InvoiceDeliveryDate", true)),
				new UserPlainListFunction("InvoiceDeliveryNote"),
				new EmailFunction("InvoiceRequesterEmail", new EmailParams()),
				new UserPlainFieldFunction("ESRNumber", FillParamsForDSEField(new UserPlainFieldParams
			    {
			        UsedPages = usedPages
			    }, "ESRNumber", true)),
				new KIDNumberFunction("KIDNumber", new KIDNumberParams
			    {
			        UsedPages = usedPages
			    }),
				new PONumberFunction("PONumber", new PONumberParams()),
				new DownPaymentFunction("DownPayment", new DownPaymentParams
			    {
			        UsedPages = usedPages
			    }),
				new UserPlainFieldFunction("VendorTaxNumber"),
				new InvoiceAmountBlockFunction(this.NormFieldManager, "InvoiceAmountBlock", new InvoiceAmountBlockParams()),
				new SwissQRCodeFunction("SwissQRCode"),
				new PortugueseQRCodeFunction("PortugueseQRCode"),
				new ExtendedClassificationFunction("LeasingClassification", new ExtendedClassificationParams()),
				new UserPlainFieldFunction("LeasingContractNumber"),
				new UserPlainFieldFunction("InvoiceGstPartnerNumber"),
				new UserPlainFieldFunction("InvoicePlaceOfSupply"),
				new UserPlainFieldFunction("IBANNumber"),
				new UserPlainFieldFunction("RecipientTaxNumber"),
				new UserPlainFieldFunction("SecureRecipientTaxNumber", new UserPlainFieldParams{Learning = false }),
				new UserPlainFieldFunction("SecureVendorTaxNumber", new UserPlainFieldParams{Learning = false }),
				new UserPlainListFunction("FreightOrder"),
				new UserPlainListFunction("FreightSettlement"),
				new UserPlainListFunction("WayBill"),
				new UserPlainListFunction("AirWayBill"),
				new UserPlainListFunction("SESNumber"),
				new InvoiceCategoryFunction("InvoiceCategory", new InvoiceCategoryParams()),
				new UserPlainFieldFunction("InvoiceContractNo"),
				new DateFunction(this.NormFieldManager, "InvoiceDateOriginalInvoice"),
				new UserPlainFieldFunction("InvoiceNumberOriginalInvoice"),
				new DateFunction(this.NormFieldManager, "InvoiceRevisionDate"),
				new UserPlainFieldFunction("InvoiceRevisionNumber"),
				new DateFunction(this.NormFieldManager, "InvoiceRevisionDateOfCorrectionInvoice"),
				new UserPlainFieldFunction("InvoiceRevisionNumberOfCorrectionInvoice"),
				new UserPlainFieldFunction("InvoiceCode"),
				new UserPlainFieldFunction("InvoiceSecretCode1"),
				new UserPlainFieldFunction("InvoiceSecretCode2"),
				new UserPlainFieldFunction("InvoiceSecretCode3"),
				new UserPlainFieldFunction("InvoiceSecretCode4"),
				new IndiaQRCodeFunction("IndiaQRCode", new IndiaQRCodeParams()),
				new InvoiceTableFunction(
					this.NormFieldManager,
					"Items", new InvoiceTableParams
			        {
				        CreateItemText = true,
				        ApplyDSEEngine = true,
				        UserFieldName = "Items" 
			        }, new TableItemParams[] {
			        new TableItemParams(BobInvoiceCloudResult.Itemname_MaterialNumber, TableItemType.Generic),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_PONumber, TableItemType.Generic),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_Quantity, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_Unit, TableItemType.Unit),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_UnitPrice, TableItemType.UnitAmount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_VatRate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_VatAmount, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_Qualifier, TableItemType.ItemQualifier) { ItemQualifierNames = new []{ "Standard", "AdditionalCosts", "Discount" }},
			        new TableItemParams(BobInvoiceCloudResult.Itemname_Description, TableItemType.Description),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_GST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_GST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_PST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_PST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_HST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CA_HST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_CGST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_CGST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_IGST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_IGST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_SGST_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_SGST, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_TCS_Rate, TableItemType.Decimal),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_IN_TCS, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_Amount, TableItemType.Amount),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_CarPlate, TableItemType.Generic), 
			        new TableItemParams(BobInvoiceCloudResult.Itemname_DriverName, TableItemType.Generic),
			        new TableItemParams(BobInvoiceCloudResult.Itemname_LeasingContractNumber, TableItemType.Generic),
			        new TableItemParams("FreightOrder", TableItemType.Generic),
			        new TableItemParams("FreightSettlement", TableItemType.Generic),
			        new TableItemParams("FreightSettlementItem", TableItemType.Generic),
			        new TableItemParams("WayBill", TableItemType.Generic),
			        new TableItemParams("AirWayBill", TableItemType.Generic),
			        new TableItemParams("SESNumber", TableItemType.Generic),
			        new TableItemParams("CountryOfOrigin", TableItemType.Generic),
			        new TableItemParams("CountryOfOriginDigitalCode", TableItemType.Generic),
			        new TableItemParams("CustomsDeclarationNumber", TableItemType.Generic),
			        new TableItemParams("SerialNumber", TableItemType.Generic) }
				),
				recipientMatcher,
				supplierMatcher				
			};
		}

		/// <summary>
		/// The base configuration runs first. Afterwards the parameter document is passed to
		/// transferScenarioParam once for each matcher, with the matcher name used as both the
		/// source and the target argument.
		/// </summary>
		public override void Configure(XmlDocument parameters)
		{
			base.Configure(parameters);

			this.transferScenarioParam(parameters, "RecipientMatcher", "RecipientMatcher");
			this.transferScenarioParam(parameters, "SupplierMatcher", "SupplierMatcher");
		}

		/// <summary>
		/// Füllt die übergebenen Parameter um DSE-spezifische Felder.
		/// </summary>
		/// <param name="parameters">Parameterobjekt ausgewählter Bob-Klasse</param>
		/// <param name="fieldName">DSE-Field-Name</param>
		/// <param name="learn">Flag für Training</param>
		/// <returns>Parameterobjekt mit gesetzten DSE-Feldern</returns>
		public static UserPlainFieldParams FillParamsForDSEField(UserPlainFieldParams parameters, string fieldName, bool learn)
		{
			// The object is modified in place and returned, so a caller can pass in a subtype such
			// as DateParams and cast the return value back to it.
			parameters.UseDSE = true;
			parameters.UseScenarioDSE = true;
			parameters.UserFieldName = fieldName;
			parameters.Learning = learn;

			// The ZENRATOR, LUPL and LSPL options follow the learn flag, so a field without learning
			// also gives up these three sources.
			parameters.UseZENRATOR = learn;
			parameters.UseLUPL = learn;
			parameters.UseLSPL = learn;

			return parameters;
		}

		/// <summary>Diese Invoice Application ignoriert die Option performAllDseOperators in der cube params
		/// um immer beide DSE-Läufe zu machen.</summary>
		/// <remarks>
		/// Da die Cube-Operatoren die DSE-Läufe parametrieren, die Tabellenextraktion bzw. QR-Code-Erkennung aber für den zweiten DSE-Lauf,
		/// der Invoice Context braucht, nicht benötigt wird, wird dies im Benchmark immer falsch klassifiziert.
		/// </remarks>
		public override bool performAllDseOperators { get { return this.internalPerformAllDSEOperators; } }

		/// <summary>
		/// Each call resets the flag. Only the Inspector branch returns with it set to true; every
		/// other classifier falls through to the base start project with the flag set to false.
		/// </summary>
		protected override string GetStartIpj()
		{
			// The Inspector branch keeps performAllDseOperators on; only the default branch
			// switches it off before the base start project is chosen.
			this.internalPerformAllDSEOperators = true;

			// For Inspector, the template project is resolved relative to the folder of the
			// executing assembly, not the working directory.
			if (this.BobOcrClassifier == BobOcrClassifierType.Inspector)
			{
				// extended ocr processing
				return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"pluginsBob\BobTemplates\BobInvoice\BobInvoice.ipj");
			}

			this.internalPerformAllDSEOperators = false;
			return base.GetStartIpj();
		}

		/// <summary>
		/// Operator nodes are added before base.InitDocument runs, so the base initialisation
		/// already sees them. Null parameters skip that step and the culture reordering, but the
		/// normalizer still receives the current culture list at the end.
		/// </summary>
		public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID, string requestID,
			DataPool pool, string sitemapBasePath, string dseCacheDir, XmlDocument parameters, Content[] inputContents)
		{
			//if special parameters are given, create parameters for all operators
			if (parameters != null)
			{
				// The amount block receives the widest set of parameter names, covering countries,
				// VAT rates and the Canadian and Indian tax rate lists. The other operators
				// receive only the names listed for each of them.
				this.CreateOperatorNode(parameters, "InvoiceAmountBlock", new[] { "VendorCountries", "ReceivingCountries", "VatRates",
					"CA_GST_Rates", "CA_HST_Rates", "CA_PST_Rates", "CA_QST_Rates", "IN_CGST_Rates", "IN_SGST_Rates", "IN_IGST_Rates", "IN_TCS_Rates" });

				this.CreateOperatorNode(parameters, "Invoice", new[] { "VendorCountries", "ReceivingCountries", "VatRates" });
				this.CreateOperatorNode(parameters, "Items", new[] { "VendorCountries", "ReceivingCountries", "VatRates" });
				this.CreateOperatorNode(parameters, "InvoiceDate", new[] { "DateLimits", "VendorCountries" });
				this.CreateOperatorNode(parameters, "InvoiceDeliveryDate", new[] { "DateLimits", "VendorCountries" });
				// The matcher operators take a nested master_data path under their own name
				// instead of a plain parameter name.
				this.CreateOperatorNode(parameters, "RecipientMatcher", new[] { "RecipientMatcher/master_data" });
				this.CreateOperatorNode(parameters, "SupplierMatcher", new[] { "SupplierMatcher/master_data" });
			}

			var res = base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath, dseCacheDir, parameters, inputContents);

			// Sonderfall: Lese die spezielle Culture-Reihenfolge, falls angegeben
			var genericNode = parameters?.SelectSingleNode("extract/scenario_parameter_set");
			var cultureParamNode = genericNode?.SelectSingleNode("*[@name='VendorCountries']");

			if (cultureParamNode != null)
			{
				// Culture-Reihenfolge ändern
				this.ModifyCultureList(cultureParamNode);
			}

			// Setze Culture-Liste im Normalisierer
			string cultureList = string.Join(" ", this.Cultures);
			// The normalizer gets the space-joined cultures on every call, even when
			// ModifyCultureList has already set the reordered list, so both paths end in the same
			// state.
			this.fieldNormalizer.SetCultureList(cultureList);

			return res;
		}
		
		/// <summary>
		/// Ändert die Culture-Liste, falls VendorCountries angegeben ist.
		/// </summary>
		/// <param name="vendorCountriesNode"></param>
		private void ModifyCultureList(XmlNode vendorCountriesNode)
		{
			// Only the first evaluated country is used. It is uppercased, and UK is mapped to GB
			// before matching, so an input of "uk" is searched as "GB".
			string[] countries = BobApplication.EvaluateCountries(vendorCountriesNode);

			// With an empty country list, nothing changes and the normalizer is not touched here.
			if (countries.Any())
			{
				string country = countries[0].ToUpper();
				if (country == "UK") // UK != GB
				{
					country = "GB";
				}

				// Each culture is expected to look like language-REGION. Its text after the first
				// '-' is compared case-sensitively with the uppercased country, and the first
				// match ends the scan.
				for (var i = 0; i < this.Cultures.Length; i++)
				{
					if (this.Cultures[i].Split('-')[1] == country)
					{
						// Moves the matching culture to the front and keeps the others in their
						// old order. Example: {"de-DE","en-GB","fr-FR"} with country "GB" matches
						// at i=1 and becomes {"en-GB","de-DE","fr-FR"}.
						this.Cultures =
							new[] { this.Cultures[i] }.Concat(this.Cultures.Take(i).Concat(this.Cultures.Skip(i + 1))).ToArray();

						string cultureList = string.Join(" ", this.Cultures);
						this.fieldNormalizer.SetCultureList(cultureList);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Only the ChinaForms classifier takes the special path; every other classifier goes
		/// straight to the base pipeline.
		/// </summary>
		public override Dictionary<BobFunction, BobResult> WorkDocument()
		{
			if (this.BobOcrClassifier == BobOcrClassifierType.ChinaForms)
			{
				// A null result means the first page did not pass the China-form checks. A
				// non-null result replaces the base pipeline entirely.
				Dictionary<BobFunction, BobResult> results = this.ChinaFormsImplementation();
				if (results != null)
				{
					// This flag is set only when the CDE results are returned instead of the base
					// results.
					this.runtimeDocument.KnowledgebaseOnly = true;
				}
				else
				{
					// Fallback path: the base results are used, and an empty InvoiceCategory
					// string is filled with the category code "25".
					results = base.WorkDocument();
					foreach (var function in this.BobFunctions)
					{
						if (function.Name == "InvoiceCategory" && results.ContainsKey(function))
						{
							// The cast assumes InvoiceCategory produces a BobStringResult. A null
							// entry or a non-empty value is left as it is.
							var invoiceCat = (BobStringResult)results[function];
							if (invoiceCat != null && invoiceCat.Value == "")
							{
								invoiceCat.Value = "25"; // invoice from other types of units
							}
						}
					}
				}

				return results;
			}
			else
			{
				return base.WorkDocument();
			}
		}

		/// <summary>
		/// Loads the China-Forms CDE project once; later calls give the same project.
		/// </summary>
		private SafeItem<IProject> InitCDE(string projFilename)
		{
			// The project is cached in a static field shared by all instances. The first filename
			// loaded wins, and later calls ignore projFilename.
			if (ChinaFormsProject == null)
			{
				ChinaFormsProject = new SafeItem<IProject>(ApplicationManager.Application.LoadProject(projFilename));
			}
			return ChinaFormsProject;
		}

		/// <summary>
		/// Überschreiben der Ergebnisse mit China-Forms-Implementierungen
		/// </summary>
		/// <returns></returns>
		private Dictionary<BobFunction, BobResult> ChinaFormsImplementation()
		{
			// Starts from the base empty result set and restricts the pages to those used by all
			// fields. Returning null anywhere in this method tells WorkDocument to fall back to
			// the base pipeline.
			Dictionary<BobFunction, BobResult> results = this.CreateEmptyResult();
			var usedPages = this.GetUsedPagesForAllFields();

			string projFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"pluginsBob\BobTemplates\BobInvoice\BobInvoice_zh.ipj");
			var project = this.InitCDE(projFilename);

			// Only the first processed page is validated and fully mapped; later pages can at most
			// replace the Items table.
			bool firstPage = true;
			// The CDE processor lives only for this method. Post-processing runs inside the using
			// block, so it happens before the processor is disposed.
			using (var cde = new Processor(project.Item))
			{
				uint cdeRowCnt = 0; // number of table rows of CDE results
				foreach (var imagePageNum in this.runtimeDocument.GetUsedPageNumbers(usedPages))
				{
					// The page is addressed by the image URL of the pool source with that page
					// number, and each page gets its own CDE run.
					var url = this.runtimeDocument.PoolDoc.Sources[imagePageNum].Url;
					using (var dokuRun = new SafeItem<IWorkItem>(cde.Run(url)))
					{
						var drabetixResult = (IDrabeTixResult)dokuRun.Item;

						if (firstPage)
						{
							// Plausibilisierung anhand erster Seite
							var recoResult = (IRecoResult)drabetixResult.Index["!InvoiceCode"];
							string invCode = "";
							if (recoResult != null && (recoResult.ResultValue != ""))
							{
								// The cleaned code is used for the length, character and suffix
								// checks below. A raw value that is null or empty leaves invCode
								// empty.
								invCode = this.ChinaFormsRemoveDirt(recoResult.ResultValue);
							}

							// A first page without a recognised InvoiceCode is not treated as a
							// China form.
							if (recoResult == null || recoResult.ResultValue == "")
							{
								return null;
							}
							else if (recoResult.ResultValue != "" && invCode.Length == 10)
							{
								if (invCode[9] != '0')
								{
									return null;
								}

								if (invCode[7] != '1' && invCode[7] != '2' && invCode[7] != '3' && invCode[7] != '4' && invCode[7] != '6' && invCode[7] != '7')
								{
									return null;
								}

								var sizePreifx = new[] { "20", "30", "40", "50", "60", "70", "80", "90" };
								bool legitSizePrefix = false;
								foreach (var sizePre in sizePreifx)
								{
									if (invCode.EndsWith(sizePre))
									{
										legitSizePrefix = true;
										break;
									}
								}

								if (!legitSizePrefix)
								{
									return null;
								}

								// A code with a valid format is still rejected if the other fields
								// are not laid out where this form type puts them relative to the
								// code.
								if (!this.ChinaFormsLinkToOtherFields(drabetixResult, recoResult))
								{
									return null;
								}                                
							}
							else if (this.ChinaFormsGetInvCat(invCode) == "22") // invoice for refined oil
							{
								if (!this.ChinaFormsLinkToOtherFields22(drabetixResult, recoResult))
								{
									return null;
								}
							}
							else if (this.ChinaFormsGetInvCat(recoResult.ResultValue) == "25") // invoice not issued via fapiao
							{
								return null;
							}

							// The row count comes from the first page only. It decides whether
							// later pages are read at all.
							cdeRowCnt = this.ChinaFormsDetermineCDERowCnt(drabetixResult);
							firstPage = false;
							// All field results except the later Items replacements come from the
							// first page.
							results = this.ChinaFormsOverwriteResultsWithCDE(results, drabetixResult, imagePageNum);
						}
						else if (cdeRowCnt == 1) // if there are more than 8 items, one only has to use fulltext searcher for the first page
						{
							// Each later page that has table rows replaces the whole Items table
							// with that page's rows. The table therefore ends up holding the rows
							// of the last such page.
							results = this.ChinaFormsFollowingPages(results, drabetixResult, imagePageNum); 
						}
					}
				}

				// Post-processing runs once after all pages. It can overwrite code, number, date,
				// net amount and category with the QR code fields.
				results = this.ChinaFormsPostProcess(results);
			}

			return results;
		}

		/// <summary>
		/// Überprüft, ob die Felder des Resultats zum InvoiceCode passen.
		/// </summary>
		/// <param name="drabetixResult">DrabeTix-Result</param>
		/// <param name="recoResultInvCode">InvoiceCode-Resultat zum Überprüfen der anderen Felder</param>
		/// <returns></returns>
		private bool ChinaFormsLinkToOtherFields22(IDrabeTixResult drabetixResult, IRecoResult recoResultInvCode)
		{
			// For category 22, InvoiceNumber must not have a smaller Y than the code and may lie
			// at most 20 pixels left of it. Example: with the code at X=1000, a number at X=985
			// passes and one at X=975 fails.
			var recoResult = (IRecoResult)drabetixResult.Index["!InvoiceNumber"];
			if (recoResult != null && (recoResult.ResultValue != ""))
			{
				if (recoResult.ResultZoneOnRecoImage.Y < recoResultInvCode.ResultZoneOnRecoImage.Y || recoResult.ResultZoneOnRecoImage.X < recoResultInvCode.ResultZoneOnRecoImage.X - 20)
				{
					return false;
				}
			}

			// InvoiceDate must not start to the right of the code's X. A missing or empty date or
			// number skips its check instead of failing it.
			recoResult = (IRecoResult)drabetixResult.Index["!InvoiceDate"];
			if (recoResult != null && (recoResult.ResultValue != ""))
			{
				if (recoResult.ResultZoneOnRecoImage.X > recoResultInvCode.ResultZoneOnRecoImage.X)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Überprüft, ob die Felder des Resultats zum InvoiceCode passen.
		/// </summary>
		/// <param name="drabetixResult">DrabeTix-Result</param>
		/// <param name="recoResultInvCode">InvoiceCode-Resultat zum Überprüfen der anderen Felder</param>
		/// <returns></returns>
		private bool ChinaFormsLinkToOtherFields(IDrabeTixResult drabetixResult, IRecoResult recoResultInvCode)
		{
			// The code's right edge must not pass the number's left edge. Example: code X=100 and
			// Width=300 require the number to have X of at least 400.
			var recoResult = (IRecoResult)drabetixResult.Index["!InvoiceNumber"];
			if (recoResult != null && (recoResult.ResultValue != ""))
			{
				// Invoice Code links von  Invoice Number
				if (recoResultInvCode.ResultZoneOnRecoImage.X + recoResultInvCode.ResultZoneOnRecoImage.Width > recoResult.ResultZoneOnRecoImage.X)
				{
					return false;
				}
			}

			var recoResultVendorTaxNo = (IRecoResult)drabetixResult.Index["!SecureVendorTaxNumber"];
			var recoResultRecipientTaxNo = (IRecoResult)drabetixResult.Index["!SecureRecipientTaxNumber"];
			// At least one of the two secure tax numbers must be recognised, otherwise the page is
			// rejected.
			if ((recoResultVendorTaxNo == null || recoResultVendorTaxNo.ResultValue == "") && (recoResultRecipientTaxNo == null || recoResultRecipientTaxNo.ResultValue == ""))
			{
				return false;
			}

			// Each recognised tax number must have a Y no smaller than the code's Y. Missing ones
			// are not checked.
			if (recoResultVendorTaxNo != null && recoResultVendorTaxNo.ResultValue != "")
			{
				// Invoice Code über VendorNumber
				if (recoResultVendorTaxNo.ResultZoneOnRecoImage.Y < recoResultInvCode.ResultZoneOnRecoImage.Y)
				{
					return false;
				}
			}

			if (recoResultRecipientTaxNo != null && recoResultRecipientTaxNo.ResultValue != "")
			{
				// Invoice Code über RecipientNumber
				if (recoResultRecipientTaxNo.ResultZoneOnRecoImage.Y < recoResultInvCode.ResultZoneOnRecoImage.Y)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Bestimmt die Rechnungskategorie aus der Rechnungsnummer.
		/// </summary>
		/// <param name="invCode">Rechnungsnummer</param>
		/// <returns>Rechnungskategorie</returns>
		private string ChinaFormsGetInvCat(string invCode)
		{
			// Any code that is not 10 or 12 characters long defaults to "25". A 10-character code
			// whose eighth character is outside 1, 2, 3, 4, 6 and 7 also stays "25". Example:
			// "3200171320" has '3' at index 7 and gives "20".
			var invCat = "25";
			if (invCode.Length == 10)
			{
				if (invCode[7] == '1' || invCode[7] == '2' || invCode[7] == '3' || invCode[7] == '4') // 12
				{
					invCat = "20";
				}
				else if (invCode[7] == '6') // 05
				{
					invCat = "21";
				}
				else if (invCode[7] == '7') // 04
				{
					invCat = "23";
				}
			}
			else if (invCode.Length == 12)
			{
				invCat = "22";
			}

			return invCat;
		}

		/// <summary>
		/// Bestimmt die Anzahl Zeilen im Table-Result des CDE-Lauf
		/// </summary>
		/// <param name="drabetixResult">results aus CheckDocumentExtractor</param>
		/// <returns>Anzahl Zeilen im CDE-Table-Ergebnis</returns>
		private uint ChinaFormsDetermineCDERowCnt(IDrabeTixResult drabetixResult)
		{
			// Unwraps the Items result and counts the children of its "!Rows" child. The result is
			// 0 when Items is absent or has no rows.
			var recoResult = (IRecoResult)drabetixResult.Index["!Items"];
			if (recoResult != null)
			{
				recoResult = this.ChinaFormsGettingRealCDEField(recoResult);
				IResultBase rows = (IResultBase)recoResult.Children["!Rows"];
				if (rows.HasChildren)
				{
					return rows.Children.Size;
				}
			}

			return 0;
		}

		/// <summary>
		/// Obtiene reales CDE-Feld ohne JoinOne und JoinAll
		/// </summary>
		/// <param name="recoResult">ursprüngliche Result</param>
		/// <returns>neues Result</returns>
		private IRecoResult ChinaFormsGettingRealCDEField(IRecoResult recoResult)
		{
			// Only the three wrapper class contexts are unwrapped, and only by one level. Any
			// other result, or a wrapper without children, is returned unchanged.
			var classCon = ((IObject)recoResult).ClassContext.Name;
			if (classCon == "FirstOfResult" || classCon == "InvoiceTotalsGroupResult" || classCon == "InvoiceTotalsResult")
			{
				if (recoResult.Name == "InvoiceTotals")
				{
					// The InvoiceTotals wrapper is resolved through its named "!Total" child
					// instead of its first child.
					recoResult = (IRecoResult)recoResult.Children["!Total"];
				}
				else
				{
					bool firstChildCheck = true;
					// The loop keeps only the first child; later iterations change nothing.
					foreach (var childRes in recoResult.Children)
					{
						if (firstChildCheck)
						{
							recoResult = (IRecoResult)childRes;
							firstChildCheck = false;
						}
					}
				}
			}

			return recoResult;
		}

		/// <summary>
		/// Überschreiben der Ergebnisse für Feldern, die im CDE gefunden werden können
		/// </summary>
		/// <param name="results">Ergebnisse</param>
		/// <param name="drabetixResult">CDE-Ergebnis</param>
		/// <param name="pageNumber">aktuelle Seite</param>
		/// <returns>überschriebene Ergebnisse</returns>
		private Dictionary<BobFunction, BobResult> ChinaFormsOverwriteResultsWithCDE(Dictionary<BobFunction, BobResult> results, IDrabeTixResult drabetixResult, int pageNumber)
		{
			// Every function named here gets its result replaced with one built from the CDE data.
			// An empty result is used when the CDE has nothing, so no earlier value survives for
			// these fields.
			var fieldsToChange = new[]
			{
				"InvoiceCode",
				"InvoiceNumber",
				"InvoiceDate",
				"InvoiceSecretCode1",
				"InvoiceSecretCode2",
				"InvoiceSecretCode3",
				"InvoiceSecretCode4",
				"SecureVendorTaxNumber",
				"SecureRecipientTaxNumber",
				"InvoiceAmountBlock",
				"Items",
				"TaxInvoice"
			};

			foreach (var function in this.BobFunctions)
			{
				if (fieldsToChange.Contains(function.Name))
				{
					// This default lookup is used by the date, amount block, Items and
					// plain-string branches. The secret-code and TaxInvoice branches look up their
					// own keys instead.
					var recoResult = (IRecoResult)drabetixResult.Index["!" + function.Name];

					if (function.Name == "InvoiceDate")
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobDateResult bobResult = new BobDateResult(function.Name);

						if (recoResult != null && (recoResult.ResultValue != ""))
						{
							recoResult = this.ChinaFormsGettingRealCDEField(recoResult);
							// The CDE date must be dot-separated as year, month, day. Example:
							// "2013.10.31" gives 31 October 2013; other shapes make int.Parse or
							// the DateTime constructor throw.
							string[] recoDateArray = recoResult.ResultValue.Split('.');
							bobResult.Zone = recoResult.ResultZoneOnRecoImage;
							bobResult.PageNumber = pageNumber;
							bobResult.DateTime = new DateTime(int.Parse(recoDateArray[0]), int.Parse(recoDateArray[1]), int.Parse(recoDateArray[2]));
							bobResult.RawResult = recoResult.ResultRawValue;
							bobResult.OcrQuality = recoResult.ResultConfidence;
						}

						// If the CDE has no date, the result keeps its default DateTime.
						// ChinaFormsPostProcess uses exactly that value to trigger the fulltext
						// date search.
						results.Add(function, bobResult);
					}
					else if (function.Name.StartsWith("InvoiceSecretCode"))
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobStringResult bobResult = new BobStringResult(function.Name);

						// All four secret-code functions read the same "!InvoiceSecretCode" result
						// and pick their part by the digit at the end of their name.
						recoResult = (IRecoResult)drabetixResult.Index["!InvoiceSecretCode"];
						if (recoResult != null && (recoResult.ResultValue != ""))
						{
							int size;
							char lastChar = function.Name[function.Name.Length - 1];
							size = int.Parse(lastChar.ToString());

							// Code 1 uses the top result as it is. Codes 2 to 4 first unwrap a
							// FirstOfResult wrapper to its first child and then follow an
							// alternatives path. Example: InvoiceSecretCode3 reads
							// "!Alternatives/!InvoiceSecretCode_2".
							if (size != 1 && recoResult.HasChildren) // check on right field
							{
								if (recoResult.ClassContext.Name == "FirstOfResult")
								{
									bool firstChildCheck = true;
									foreach (var childRes in recoResult.Children)
									{
										if (firstChildCheck)
										{
											recoResult = (IRecoResult)childRes;
											firstChildCheck = false;
										}
									}
								}

								if (recoResult != null && recoResult.HasChildren)
								{
									string path = "!Alternatives/" + "!InvoiceSecretCode_" + (size - 1);
									recoResult = (IRecoResult)recoResult.Children[path];
								}
							}

							// If the alternatives lookup gives null, the empty result created
							// above is kept.
							if (recoResult != null)
							{
								bobResult = new BobStringResult(function.Name, recoResult.ResultValue.Trim(), pageNumber, recoResult.ResultZoneOnRecoImage) { OcrQuality = recoResult.ResultConfidence };
							}
						}

						results.Add(function, bobResult);
					}
					else if (function.Name == "InvoiceAmountBlock")
					{
						// wenn es keine AmBl gibt, ist die Invoice nicht vom China Tax System. Es sollte ursprünglich auch keine AmBl vorliegen
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						// Even without CDE data, the amount block result carries exactly one empty
						// tax block.
						var amBlResult = new BobAmountBlockResult(function.Name);
						var taxBlocks = new List<BobTaxBlock>();
						var taxBlock = new BobTaxBlock();
						taxBlocks.Add(taxBlock);
						amBlResult.TaxBlocks = taxBlocks.ToArray();

						if (recoResult != null && (recoResult.ResultValue != ""))
						{
							// The result is unwrapped once, and a second time only if the first
							// step did not reach an InvoiceTotalsGroupResult.
							recoResult = this.ChinaFormsGettingRealCDEField(recoResult);
							if (recoResult.ClassContext.Name != "InvoiceTotalsGroupResult")
							{
								recoResult = this.ChinaFormsGettingRealCDEField(recoResult);
							}

							// Annahme: es gibt immer nur einen Tax Block
							amBlResult = new BobAmountBlockResult(function.Name);
							taxBlocks = new List<BobTaxBlock>();
							taxBlock = new BobTaxBlock();
							taxBlocks.Add(taxBlock);

							foreach (var taxBlockField in recoResult.Children)
							{
								recoResult = (IRecoResult)taxBlockField;
								// Children of class ResultContext and children with empty values
								// are skipped, so they leave the corresponding amounts unset.
								if (!((recoResult.ClassContext.Name == "ResultContext") || (recoResult.ResultValue == "")))
								{
									decimal recoDecimal; // hilft auch bei Repräsentation der AMBl-Inhalte in NetAmount, VatAmount und TotalAmount
									BobAmountResult amount;
									switch (recoResult.Name)
									{
										case "Currency":
											// A recognised currency of JPY is stored as CNY; every
											// other currency value is stored unchanged.
											if (recoResult.ResultValue != "" && recoResult.ResultValue == "JPY")
											{
												recoResult.ResultValue = "CNY";
											}

											amBlResult.DocumentCurrency = new BobStringResult("DocumentCurrency", recoResult.ResultValue, pageNumber, recoResult.ResultZoneOnRecoImage) { OcrQuality = recoResult.ResultConfidence };

											break;
										case "NetAmount":
										case "TotalAmount":
										case "VatAmount":
											// The parse result is not checked. A value that cannot
											// be parsed becomes 0, because decimal.TryParse sets
											// its output to zero on failure.
											this.ParseDecimal(recoResult.ResultValue, out recoDecimal);
											amount = new BobAmountResult(recoResult.Name) { DecimalValue = recoDecimal, Zone = recoResult.ResultZoneOnRecoImage, RawResult = recoResult.ResultRawValue, Confidence = recoResult.ResultConfidence, PageNumber = pageNumber };

											if (recoResult.Name == "NetAmount")
											{
												amount.Name = "Net";
												// Net and Total are put on both the amount block and
												// the tax block as the same object. VatAmount goes
												// only onto the tax block.
												amBlResult.NetAmount = amount;
												taxBlock.NetAmount = amount;
											}
											else if (recoResult.Name == "TotalAmount")
											{
												amount.Name = "Total";
												amBlResult.TotalAmount = amount;
												taxBlock.TotalAmount = amount;
											}
											else if (recoResult.Name == "VatAmount")
											{
												amount.Name = "Vat";
												taxBlock.VatAmount = amount;
											}
											else if (recoResult.Name == "VatRate")
											{
												taxBlock.VatRate = amount;
											}

											break;
									}
								}
							}

							amBlResult.TaxBlocks = taxBlocks.ToArray();
						}

						results.Add(function, amBlResult);
					}
					else if (function.Name == "Items")
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						// The table is rebuilt from this page's CDE rows; a missing Items result
						// gives an empty table.
						results.Add(function, this.ChinaFormsFillTable(recoResult, function.Name, pageNumber));
					}
					else if (function.Name == "TaxInvoice")
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobStringResult bobResult = new BobStringResult(function.Name);
						// TaxInvoice holds the raw QR code string read from "!ChinaQRCode".
						// ChinaFormsPostProcess splits it into fields and then removes TaxInvoice
						// from the results.
						recoResult = (IRecoResult)drabetixResult.Index["!ChinaQRCode"];
						if (recoResult != null && (recoResult.ResultValue != ""))
						{
							bobResult = new BobStringResult(function.Name, recoResult.ResultValue, pageNumber, recoResult.ResultZoneOnRecoImage) { OcrQuality = recoResult.ResultConfidence };
						}

						results.Add(function, bobResult);
					}
					else
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobStringResult bobResult = new BobStringResult(function.Name);

						if (recoResult != null && (recoResult.ResultValue != ""))
						{
							recoResult = this.ChinaFormsGettingRealCDEField(recoResult);
							// Only the invoice code and the two secure tax numbers have separator
							// characters stripped. The other plain fields keep their recognised
							// text.
							if (function.Name == "InvoiceCode" || function.Name == "SecureRecipientTaxNumber" || function.Name == "SecureVendorTaxNumber")
							{
								recoResult.ResultValue = this.ChinaFormsRemoveDirt(recoResult.ResultValue);
							}

							bobResult = new BobStringResult(function.Name, recoResult.ResultValue, pageNumber, recoResult.ResultZoneOnRecoImage) { OcrQuality = recoResult.ResultConfidence };
						}

						results.Add(function, bobResult);
					}
				}
				else
				{
					// Outside the CDE field list, only InvoiceCategory and PONumber are reset to
					// empty results. InvoiceCategory is filled again from the invoice code during
					// post-processing.
					if (function.Name == "InvoiceCategory")
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobStringResult bobResult = new BobStringResult(function.Name);
						results.Add(function, bobResult);
					}

					if (function.Name == "PONumber")
					{
						if (results.ContainsKey(function))
						{
							results.Remove(function);
						}

						BobStringsResult bobResult = new BobStringsResult(function.Name);
						results.Add(function, bobResult);
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Entfernt den Schmutz aus den OCR-Ergebnissen
		/// </summary>
		/// <param name="oldValue">altes Result</param>
		/// <returns>bereinigtes Result</returns>
		private string ChinaFormsRemoveDirt(string oldValue)
		{
			// Every occurrence of each listed character is removed. Example: "3200-1713.20"
			// becomes "3200171320".
			var remainingStrings = new[] { "-", "\'", ".", ",", " ", "*", "·" };

			foreach (string remaining in remainingStrings)
			{
				oldValue = oldValue.Replace(remaining, "");
			}

			return oldValue;
		}

		/// <summary>
		/// Fie Felder der folgenden Seiten
		/// </summary>
		/// <param name="results">Ergebnisse</param>
		/// <param name="drabetixResult">CDE-Ergebnis</param>
		/// <param name="pageNumber">aktuelle Seite</param>
		/// <returns>überschriebene Ergebnisse</returns>
		private Dictionary<BobFunction, BobResult> ChinaFormsFollowingPages(Dictionary<BobFunction, BobResult> results, IDrabeTixResult drabetixResult, int pageNumber)
		{
			foreach (var function in this.BobFunctions)
			{
				// The Items table is replaced only if a result for it already exists and this
				// page's CDE table has at least one row.
				if (function.Name == "Items" && results.ContainsKey(function) && this.ChinaFormsDetermineCDERowCnt(drabetixResult) >= 1)
				{
					results.Remove(function);
					IRecoResult recoResult = (IRecoResult)drabetixResult.Index["!" + function.Name];
					results.Add(function, this.ChinaFormsFillTable(recoResult, function.Name, pageNumber));
				}
			}

			return results;
		}

		/// <summary>
		/// Fülle Tabelle mit CDE-Ergebnissen.
		/// </summary>
		/// <param name="recoResult">RecoResult der Tabelle</param>
		/// <param name="tableName">Tabellenname</param>
		/// <param name="pageNumber">aktuelle Pagenummer</param>
		/// <returns>gefüllte Tabelle</returns>
		private BobTableResult ChinaFormsFillTable(IRecoResult recoResult, string tableName, int pageNumber)
		{
			// A null table result gives an empty table. Otherwise cells are read row by row, in
			// the column order given by the "!Columns" child.
			recoResult = recoResult != null ? this.ChinaFormsGettingRealCDEField(recoResult) : null;
			var rows = new List<BobTableResult.BobTableRow>();
			if (recoResult != null)
			{
				IResultBase columns = (IResultBase)recoResult.Children["!Columns"];
				IResultBase cdeRows = (IResultBase)recoResult.Children["!Rows"];

				if (cdeRows.HasChildren)
				{
					foreach (IRecoResult cdeRow in cdeRows.Children)
					{
						var cellsList = new List<BobStringResult>();
						foreach (IRecoResult column in columns.Children)
						{
							// Each cell is looked up in the row by the column name prefixed with
							// '!'. Columns without a cell in this row are left out of that row.
							IRecoResult cdeCell = (IRecoResult)cdeRow.Children["!" + column.Name];

							if (cdeCell != null)
							{
								BobStringResult cell = new BobStringResult(cdeCell.Name, cdeCell.ResultValue, pageNumber, cdeCell.ResultZoneOnRecoImage) { OcrQuality = cdeCell.ResultConfidence };
								// CDE item names are renamed to the table's column names. Amount
								// is normalised as an amount, VatRate and Quantity as decimals;
								// UnitPrice, Unit and VatAmount keep their text. ItemDescription
								// keeps its name and value.
								switch (cdeCell.Name)
								{
									case "ItemAmount":
										cell.Name = "Amount";
										cell.Value = this.ChinaFormsNormAmount(cell.Value);
										break;
									case "ItemUnit":
										cell.Name = "Unit";
										break;
									case "ItemUnitPrice":
										cell.Name = "UnitPrice";
										break;
									case "ItemVatRate":
										cell.Name = "VatRate";
										cell.Value = this.ChinaFormsNormDecimal(cell.Value);
										break;
									case "ItemQuantity":
										cell.Name = "Quantity";
										cell.Value = this.ChinaFormsNormDecimal(cell.Value);
										break;
									case "ItemVatAmount":
										cell.Name = "VatAmount";
										break;
								}

								cellsList.Add(cell);
							}
						}

						// The first row without any cells stops reading, so later rows are
						// dropped, not skipped.
						if (!cellsList.Any())
						{
							break;
						}

						BobTableResult.BobTableRow row = new BobTableResult.BobTableRow
						{
							Cells = cellsList.ToArray()
						};
						rows.Add(row);
					}
				}
			}

			return new BobTableResult(tableName)
			{
				Items = rows.ToArray()
			};
		}

		/// <summary>
		/// Normalisiere Amount-Wert.
		/// </summary>
		/// <param name="normValue">Wert zum Normalisieren</param>
		/// <returns>Wert</returns>
		public string ChinaFormsNormAmount(string normValue)
		{
			// Each call builds a throwaway AmountFunction on a dummy document with an empty
			// decimal normalizer. The normalisation therefore depends only on the value and the
			// current culture order.
			var functionAmount = new AmountFunction(this.NormFieldManager, "Amount");
			var dummyDoc = new BobRuntimeDocument(new Document(new DataPool(), "doc")) { DecimalNormalizer = new DecimalNormalizer(new DecimalCandidate[0]) };
			functionAmount.InitDocument(null, dummyDoc, null);
			var bobResultTest = new BobStringResult(functionAmount.Name, normValue);
			var cultureList = string.Join(" ", this.Cultures);
			var ruleTransform = new DalmeVia.Common.BobFieldRuleTransform(this.NormFieldManager, cultureList);
			CultureInfo outCultureInfo;
			// The culture chosen by the normalisation is not used; only the normalised string is
			// returned.
			var normalizedResult = (BobStringResult)functionAmount.NormalizeResult(bobResultTest, ruleTransform, null, out outCultureInfo);
			return normalizedResult.Value;
		}

		/// <summary>
		/// Normalisiere Decimal-Wert.
		/// </summary>
		/// <param name="normValue">Wert zum Normalisieren</param>
		/// <returns>Wert</returns>
		private string ChinaFormsNormDecimal(string normValue)
		{
			// Same throwaway setup as ChinaFormsNormAmount, but with a DecimalFunction, so rates
			// and quantities are normalised as plain decimals.
			var functionAmount = new DecimalFunction(this.NormFieldManager, "Decimal", new DecimalParams());
			var dummyDoc = new BobRuntimeDocument(new Document(new DataPool(), "doc")) { DecimalNormalizer = new DecimalNormalizer(new DecimalCandidate[0]) };
			functionAmount.InitDocument(null, dummyDoc, null);
			var bobResultTest = new BobStringResult(functionAmount.Name, normValue);
			var cultureList = string.Join(" ", this.Cultures);
			var ruleTransform = new DalmeVia.Common.BobFieldRuleTransform(this.NormFieldManager, cultureList);
			CultureInfo outCultureInfo;
			var normalizedResult = (BobStringResult)functionAmount.NormalizeResult(bobResultTest, ruleTransform, null, out outCultureInfo);
			return normalizedResult.Value;
		}

		/// <summary>
		/// Nachbearbeitung der getrennten Ergebnisse.
		/// </summary>
		/// <param name="results">China-Forms-Results</param>
		/// <returns>normalisierte Results</returns>
		private Dictionary<BobFunction, BobResult> ChinaFormsPostProcess(Dictionary<BobFunction, BobResult> results)
		{  
			// Each function variable is set only if the function has a result. The steps below
			// skip any field that is missing.
			BobFunction taxInvFunc = null;
			BobFunction invCode = null;
			BobFunction invCategFunc = null;
			BobFunction invDateFunc = null;
			BobFunction invNumberFunc = null;
			BobFunction invAmBlFunc = null;
			BobFunction tableFunc = null;
			foreach (var bobFunction in this.BobFunctions)
			{  // functions required from spec
				if (bobFunction.Name == "TaxInvoice" && results.ContainsKey(bobFunction))
				{
					taxInvFunc = bobFunction;
				}
				else if (bobFunction.Name == "InvoiceCode" && results.ContainsKey(bobFunction))
				{
					invCode = bobFunction;
				}
				else if (bobFunction.Name == "InvoiceCategory" && results.ContainsKey(bobFunction))
				{
					invCategFunc = bobFunction;
				}
				else if (bobFunction.Name == "InvoiceDate" && results.ContainsKey(bobFunction))
				{
					invDateFunc = bobFunction;
				}
				else if (bobFunction.Name == "InvoiceNumber" && results.ContainsKey(bobFunction))
				{
					invNumberFunc = bobFunction;
				}
				else if (bobFunction.Name == "InvoiceAmountBlock" && results.ContainsKey(bobFunction))
				{
					invAmBlFunc = bobFunction;
				}
				else if (bobFunction.Name == "Items" && results.ContainsKey(bobFunction))
				{
					tableFunc = bobFunction;
				}
			}

			// Prüfung auf Datum: Austragung von Zahlen aus Suche
			if (invDateFunc != null)
			{
				var invDate = (BobDateResult)results[invDateFunc];
				// A default DateTime means the CDE gave no date, so the date is searched in the
				// first page's fulltext instead.
				if (invDate.DateTime == default(DateTime))
				{
					var newDateResult = this.ChinaFormsFindFulltextDate();
					if (newDateResult != null)
					{
						results.Remove(invDateFunc);
						results.Add(invDateFunc, newDateResult);
					}
				}
			}

			// The QR-based overrides need both the QR string and an InvoiceCode result.
			if (taxInvFunc != null && (invCode != null))
			{
				var taxInv = (BobStringResult)results[taxInvFunc];

				if (taxInv != null)
				{
					// The QR string is split on commas, and at least six fields are needed. Index
					// 2 is the code, 3 the number, 4 the net amount and 5 the date as yyyyMMdd.
					// Example: fields 2 to 5 of "x,y,3200171320,12345678,100.00,20131031" give
					// those four values.
					string[] taxInvValue = taxInv.Value.Split(',');

					if (taxInvValue.Length >= 6)
					{
						// InvoiceCode
						if (invCode != null)
						{
							// The code is only replaced when the QR field is all digits; a
							// non-numeric field keeps the recognised InvoiceCode result.
							if (taxInvValue[2].All(char.IsDigit))
							{
								results.Remove(invCode);
								var newInvCode = new BobStringResult("InvoiceCode")
								{
									Zone = taxInv.Zone,
									PageNumber = taxInv.PageNumber,
									OcrQuality = taxInv.OcrQuality,
									Confidence = taxInv.Confidence,
									Value = taxInvValue[2]
								};
								results.Add(invCode, newInvCode);
							}
						}

						// invoice number
						if (invNumberFunc != null)
						{
							// The invoice number is replaced without any format check, and it
							// takes the QR string's zone, page and confidence.
							results.Remove(invNumberFunc);
							var newInvNumber = new BobStringResult("InvoiceNumber")
							{
								Zone = taxInv.Zone,
								PageNumber = taxInv.PageNumber,
								OcrQuality = taxInv.OcrQuality,
								Confidence = taxInv.Confidence,
								Value = taxInvValue[3]
							};
							results.Add(invNumberFunc, newInvNumber);
						}

						// invoice date
						if (invDateFunc != null)
						{
							// The date field must have at least 8 digits in year, month, day
							// order. Otherwise Substring or int.Parse throws. Example: "20131031"
							// gives 31 October 2013.
							results.Remove(invDateFunc);
							var newInvDate = new BobDateResult("InvoiceDate")
							{
								Zone = taxInv.Zone,
								PageNumber = taxInv.PageNumber,
								OcrQuality = taxInv.OcrQuality,
								Confidence = taxInv.Confidence,
								DateTime = new DateTime(int.Parse(taxInvValue[5].Substring(0, 4)), int.Parse(taxInvValue[5].Substring(4, 2)), int.Parse(taxInvValue[5].Substring(6, 2)))
							};
							results.Add(invDateFunc, newInvDate);
						}

						// amBl
						if (invAmBlFunc != null)
						{
							var amBl = (BobAmountBlockResult)results[invAmBlFunc];
							decimal erg;
							// A QR net amount that cannot be parsed writes 0, because the parse
							// result is ignored.
							this.ParseDecimal(taxInvValue[4], out erg);

							// The existing amount objects are changed in place. When the CDE set
							// Net, the block and its first tax block share one object, so the
							// second update repeats the first.
							BobAmountResult newNet = amBl.NetAmount;
							newNet.Zone = taxInv.Zone;
							newNet.PageNumber = taxInv.PageNumber;
							newNet.OcrQuality = taxInv.OcrQuality;
							newNet.Confidence = taxInv.Confidence;
							newNet.DecimalValue = erg;

							if (amBl.TaxBlocks.Length != 0)
							{
								BobAmountResult newTaxNet = amBl.TaxBlocks[0].NetAmount;
								newTaxNet.Zone = taxInv.Zone;
								newTaxNet.PageNumber = taxInv.PageNumber;
								newTaxNet.OcrQuality = taxInv.OcrQuality;
								newTaxNet.Confidence = taxInv.Confidence;
								newTaxNet.DecimalValue = erg;
							}
						}
					}
				}
			}

			// invoice category
			if (invCategFunc != null && (invCode != null))
			{
				// The category is computed from the code after any QR replacement. Example: code
				// "3200171320" gives "20", and a 12-character code gives "22".
				var invCodeResult = (BobStringResult)results[invCode];
				if (invCodeResult != null && invCodeResult.Value != "")
				{
					results.Remove(invCategFunc);
					string invCategory = this.ChinaFormsGetInvCat(invCodeResult.Value);

					var newInvCateg = new BobStringResult("InvoiceCategory")
					{
						Zone = invCodeResult.Zone,
						PageNumber = invCodeResult.PageNumber,
						RawResult = invCodeResult.RawResult,
						OcrQuality = invCodeResult.OcrQuality,
						Confidence = invCodeResult.Confidence,
						Value = invCategory
					};
					results.Add(invCategFunc, newInvCateg);
				}
			}

			if (tableFunc != null)
			{
				BobTableResult res = (BobTableResult)results[tableFunc];
				// Only rows with an Amount cell are handled. Each such row loads its page's
				// fulltext again to fill or re-read its description and unit cells.
				foreach (var row in res.Items)
				{
					// check right table position
					var rowPage = this.ChinaFormsGetCellPageNum(row, "Amount");
					if (rowPage != -1)
					{
						var pageFulltext = this.applicationData.GetFulltextEngine().WorkPage(rowPage).DseFulltext;
						var ocrPage = new DrabeTixOcrPage(pageFulltext, Rectangle.Empty, true, false);
						this.ChinaFormsDeriveCell(ocrPage, row, "ItemDescription", rowPage);
						this.ChinaFormsDeriveCell(ocrPage, row, "Unit", rowPage);
					}
				}
			}

			if (taxInvFunc != null)
			{
				// Removing TaxInvoice keeps the raw QR string out of the returned results once its
				// fields have been used.
				results.Remove(taxInvFunc);
			}

			return results;
		}

		/// <summary>
		/// Fülle InvoiceDate-Feld aus typischer China-Rechnung mit Fulltext-Suche.
		/// </summary>
		/// <returns>InvoiceDate-Feld</returns>
		private BobDateResult ChinaFormsFindFulltextDate()
		{
			// The search covers page 0 only, within a fixed upright rectangle, and uses the
			// original OCR page.
			var pageFulltext = this.applicationData.GetFulltextEngine().WorkPage(0).DseFulltext;
			var ocrPage = new DrabeTixOcrPage(pageFulltext, Rectangle.Empty, true, true); // original OCR page
			var uprightSearchZone = new Rectangle(1536, 147, 1042, 249);
			var regexp = new RegExpSearch("InvoiceDate", uprightSearchZone, @"(\d{4} ?年 ?\d{2} ?月 ?\d{2} ?日?)"); // search for date in format (XXXX年XX月XX日-) - example - 2013 年 10 月 31
			var tempResult = regexp.search(ocrPage);
			// Only the first regex hit is used. With no hit the method returns null and the
			// existing date result stays.
			if (tempResult.Count > 0)
			{
				SearchResult result = tempResult[0];
				var invDateRes = new BobDateResult("InvoiceDate")
				{
					Zone = result.Zone,
					PageNumber = 0,
					OcrQuality = result.OcrQuality,
					Confidence = result.Confidence
				};
				if (!string.IsNullOrEmpty(result.Value))
				{
					result.Value = result.Value.Replace(" ", ""); // remove blanks
					// The markers are turned into dots so the value splits into three numbers.
					// Example: "2013年10月31日" becomes "2013.10.31".
					result.Value = result.Value.Replace("年", "."); // Example - 2013.10.31
					result.Value = result.Value.Replace("月", ".");
					result.Value = result.Value.Replace("日", ""); // day optional
					var dateArray = result.Value.Split('.');
					// If the split does not give three parts, the returned result keeps a default
					// DateTime, yet it still replaces the earlier date result.
					if (dateArray.Length == 3)
					{
						invDateRes.DateTime = new DateTime(int.Parse(dateArray[0]), int.Parse(dateArray[1]), int.Parse(dateArray[2]));
					}
				}

				return invDateRes;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Rechne Index der gesuchten Zelle für OcrPage aus.
		/// </summary>
		/// <param name="row">Zeile</param>
		/// <param name="cellName">Zellenname</param>
		/// <returns>Index der gesuchten Zelle für OcrPage</returns>
		private int ChinaFormsGetCellPageNum(BobTableResult.BobTableRow row, string cellName)
		{
			// Returns the page of the first cell with that name, or -1 when the row has no such
			// cell.
			for (var i = 0; i < row.Cells.Length; i++)
			{
				if (row.Cells[i].Name == cellName)
				{
					return row.Cells[i].PageNumber;
				}
			}

			return -1;
		}

		/// <summary>
		/// Rechne Index der gesuchten Zelle aus.
		/// </summary>
		/// <param name="row">Zeile</param>
		/// <param name="cellName">Zellenname</param>
		/// <returns>Index der gesuchten Zelle</returns>
		private int ChinaFormsGetCellIdx(BobTableResult.BobTableRow row, string cellName)
		{
			// Same scan as ChinaFormsGetCellPageNum, but it returns the position of the first
			// matching cell, or -1.
			for (var i = 0; i < row.Cells.Length; i++)
			{
				if (row.Cells[i].Name == cellName)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Konvertiert einen numersichen Wert in ein Dezimalwert.
		/// </summary>
		/// <param name="value">Dezimalwert als String oder Dezimal/String</param>
		/// <param name="erg">Dezimalwert als Ausgabe</param>
		/// <returns>true, wenn die Konvertierung erfolgreich war, sonst false.</returns>
		private bool ParseDecimal(object value, out decimal erg)
		{
			// The value must not be null. Decimal and int inputs are first formatted with the
			// invariant culture, and any other object goes through its ToString.
			string strVal = value.ToString();
			if (value is decimal)
			{
				erg = (decimal)value;
				strVal = erg.ToString(CultureInfo.InvariantCulture);
			}
			else if (value is int)
			{
				erg = (int)value;
				strVal = erg.ToString(CultureInfo.InvariantCulture);
			}

			// NumberStyles.Any with the invariant culture accepts thousands separators and signs.
			// Example: "1,234.50" gives 1234.50. On failure erg is 0, and every caller in this
			// class ignores the returned flag.
			return decimal.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out erg);
		}

		/// <summary>
		/// Ändere Zelleninhalt.
		/// </summary>
		/// <param name="ocrPage">OCR-Seite</param>
		/// <param name="cell">Zelle</param>
		/// <param name="uprightSearchZone">Suchzone / Suchbereich</param>
		private void ChinaFormsChangeCell(DrabeTixOcrPage ocrPage, BobStringResult cell, Rectangle uprightSearchZone)
		{
			// The TextField searcher is used.
			var searches = new TextField().search(ocrPage, uprightSearchZone, true);
			// Only the first hit in the zone is used. Line-break characters are trimmed at both
			// ends, and inner blanks are kept.
			cell.Value = searches[0].Value.Trim(Environment.NewLine.ToCharArray()); // cut off line breaks at beginning and end, but not blank in between
			cell.RawResult = searches[0].Value.Trim(Environment.NewLine.ToCharArray());
			if (cell.Value != "")
			{
				// Every re-read is marked as corrected manually. Only the confidence tells a
				// filled cell (100) apart from an empty one (0).
				cell.State = BobResultState.corrected_manually;
				cell.Confidence = 100;
			}
			else
			{
				cell.State = BobResultState.corrected_manually;
				cell.Confidence = 0;
			}

			cell.Zone = searches[0].Zone; // use not derived zone of corresponding position in amount column
		}

		/// <summary>
		/// Leiten Zone von 'Amount'-Zelle der Zeile mit der übergebenen Zelle.
		/// </summary>
		/// <param name="ocrPage">OCR-Seite</param>
		/// <param name="row">gesuchte Zeile</param>
		/// <param name="cellName">gesuchte Zelle</param>
		/// <param name="pageNum">Seitenzahl</param>
		private void ChinaFormsDeriveCell(DrabeTixOcrPage ocrPage, BobTableResult.BobTableRow row, string cellName, int pageNum)
		{
			// The Amount index is taken before any cell is added. Callers only pass rows that have
			// an Amount cell, so it is not -1.
			var cellIdx = this.ChinaFormsGetCellIdx(row, cellName);
			var amountIdx = this.ChinaFormsGetCellIdx(row, "Amount");
			if (cellIdx == -1) // add missing cell
			{
				BobStringResult cell;
				cell = new BobStringResult(cellName) { PageNumber = pageNum };
				row.AddCell(cell);
				cellIdx = this.ChinaFormsGetCellIdx(row, cellName);
			}

			if (cellIdx == -1)
			{
				return;
			}

			var innerCell = (BobStringResult)row.Cells[cellIdx];
			// A cell that already has text is read again inside its own zone, and no zone is
			// derived from the Amount cell.
			if (innerCell.Value != "") // if inner result is filled, use it
			{
				this.ChinaFormsChangeCell(ocrPage, innerCell, innerCell.Zone);
				return;
			}

			// compute differently for different cells
			int width, offset;
			var amountCell = (BobStringResult)row.Cells[amountIdx];
			if (amountCell == null || amountCell.Value == "")
			{
				return;
			}

			// Only Unit and ItemDescription have offsets. Any other cell name returns without
			// changes.
			if (cellName == "Unit")
			{
				offset = -820; // move left beginning of cell
				width = 130;
			}
			else if (cellName == "ItemDescription")
			{
				offset = -1600;
				width = 500;
			}
			else
			{
				return; 
			}

			var amountZone = amountCell.Zone;
			// The search zone starts at a fixed offset from the Amount cell's right edge and is a
			// one-pixel-high line at the Amount cell's vertical middle. Example: Amount X=2000,
			// W=200, Y=500, H=40 gives a Unit zone at X=1380, Y=520, 130 wide.
			var seaZon = new Rectangle(amountZone.X + amountZone.Width + offset, amountZone.Y + amountZone.Height / 2, width, 1);
			this.ChinaFormsChangeCell(ocrPage, innerCell, seaZon);
		}

		protected override void BobResultPostProcessing(BobRuntimeDocument bobDoc)
		{
			// SingleOrDefault requires at most one InvoiceAmountBlock result; with none, both sign
			// checks are skipped.
			BobAmountBlockResult invoiceTotals = (BobAmountBlockResult)bobDoc.BobResultDict.Values.Where(x => x.Name == "InvoiceAmountBlock").SingleOrDefault();
			bool noNegativItemAmounts = false;

			// The sign vote runs only for a valid negative total that has not already been
			// toggled. It counts only the non-empty Amount cells of the Items table.
			if (invoiceTotals != null && !invoiceTotals.SignToggled && invoiceTotals.TotalAmount.IsValid && invoiceTotals.TotalAmount.DecimalValue < 0)
			{
				// Zähle negative vs. positive Vorzeichen
				int negAmountCount = 0;
				int posAmountCount = 0;

				// Single requires exactly one Items result, otherwise it throws.
				foreach (var tableRow in ((BobTableResult)bobDoc.BobResultDict.Values.Single(x => x.Name == "Items")).Items)
				{
					foreach (var cell in tableRow.Cells.Where(x => x.Name == "Amount"))
					{
						var amountValue = ((BobStringResult)cell).Value;
						if (!String.IsNullOrEmpty(amountValue))
						{
							if (amountValue.StartsWith("-"))
							{
								negAmountCount++;
							}
							else
							{
								posAmountCount++;
							}
						}
					}
				}

				// A tie keeps the signs. Example: total -100 with item amounts "50" and "50" gives
				// 2 positive against 0 negative, so the item signs are flipped.
				if (posAmountCount > negAmountCount)
				{
					noNegativItemAmounts = true;
				}
			}

			if (invoiceTotals != null && (invoiceTotals.SignToggled || noNegativItemAmounts))
			{

				// negative Amounts were recognized and toggled to POSITIVE values...
				InvoiceTableFunction invoiceTableFunction = (InvoiceTableFunction)this.BobFunctions.Single(x => x.Name == "Items");

				// First search the amount columns for all values which must not be negative
				var amountColumns = invoiceTableFunction.ColumnParams.Where(x => x.Type == TableItemType.Amount | x.Type == TableItemType.UnitAmount).Select(y => y.ColumnName).ToArray();

				// The flip covers every column of type Amount or UnitAmount. Each non-empty value
				// loses a leading '-' or gains one, for example "12.00" becomes "-12.00" and "-3"
				// becomes "3"; empty cells stay empty.
				foreach (var tableRow in ((BobTableResult)bobDoc.BobResultDict.Values.Single(x => x.Name == "Items")).Items)
				{
					foreach (var cell in tableRow.Cells.Where(x => amountColumns.Contains(x.Name)))
					{
						var amountValue = ((BobStringResult)cell).Value;
						if (!String.IsNullOrEmpty(amountValue))
						{
							if (amountValue.StartsWith("-"))
							{
								amountValue = amountValue.Substring(1); // remove - numeral
							}
							else
							{
								amountValue = @"-" + amountValue; // add - numeral
							}

							((BobStringResult)cell).Value = amountValue;
						}
					}
				}
			}

			// Base post-processing runs after the sign changes, so it sees the flipped item
			// amounts.
			base.BobResultPostProcessing(bobDoc);
		}
	}
}
