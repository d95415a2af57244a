/*
 * Builds the export document for one invoice from the extracted data. The input is wrapped in a
 * schema-bound data pool, and IcDocument splits its root into the DST, ART, VOT, PRE and EXP
 * parts. When the DST part has changes, the code works out company code and system, votes a
 * vendor, interprets amounts and line items, collects order numbers and delivery notes, runs line
 * matching and saves the results into EXP. Afterwards it always attaches company code, system,
 * auxiliary tables and country-specific fields to EXP, renames the parts, clears flagged item
 * cells and translates the category. It then returns the XmlDocument it was given, which the data
 * pool was built on.
 */
using Table = DrabeTix.Data.Xml.Table;
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Resources;
using System.Linq;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.USE;
using InvoiceCENTER.Data;
using System.Drawing;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;
using DalmeVia.Common;

namespace InvoiceCENTER.Modules.Transformers
{
	/// <summary>
	/// Transforms a given document to the ART structure with DBTab
	/// </summary>
	public partial class IcVerification : DrabeTix.Runtime.Processor.BaseTransformer, IConfigurable, IDisposable
	{
		/// <summary>
		/// Everything runs in one pass over the five parts returned by IcDocument. The order
		/// matters: company code and system are known before the vendor vote, the vendor number
		/// before order and delivery-note lookups, and those before line matching. Most of the work
		/// sits inside the branch taken when DSTdoc.State is Changed; the code after that branch
		/// runs for every document.
		/// </summary>
		public override XmlDocument transform(XmlDocument data, DrabeTix.Runtime.Sitemap.IParameters parameters)
		{
			trace.WriteFine("@mes@ in IcVerification");

			// These tables and the matcher are assigned only inside the DST-changed branch. The
			// tail attaches each table to EXP's InvoiceItems only when it is non-null, so a
			// document whose DST part is unchanged gets none of them.
			LineMatch lMatch = null;
			Table unmappedItems = null;
			Table unfilteredInvoiceItems = null;
			Table invoiceOrderNumbers = null;
			Table invoiceDeliveryNotes = null;
			DrabeTix.Data.Xml.Schema.DataSchema schema;
			DataPool datapool;
			// companyCode and system stay empty when the changed branch is skipped or
			// determineCompanyCode leaves them unset. The tail still writes them into EXP's
			// CompanyCode and System fields and filters recipients and vendors by them.
			string companyCode = "";
			string system = "";
			string vendorLoopCountry = "";
			// The schema is loaded from BasePath/Invoice/__PreconfiguredInvoicePipe.xsd on every
			// call. The same schema later completes the item tables, the VOT part and the export
			// part.
			schema = new DataSchema(Path.Combine(processor.Sitemap.BasePath, Path.Combine("Invoice", "__PreconfiguredInvoicePipe.xsd")));
			datapool = new DataPool(data);
			datapool.DataSchema = schema;

            // The server name is tested through DatabaseConnectionNoCheck before
            // DatabaseConnection is touched. DBconnection is a class field, so when the server
            // name is empty it keeps whatever value it already held.
            if (ProjectManager.Instance.DatabaseConnectionNoCheck.Server != string.Empty)
            {
                DBconnection = ProjectManager.Instance.DatabaseConnection.SqlConnection;
            }

			// This call comes before the first read of invoiceParameter, IcList or the
			// configuration in this method.
			lazyInit(datapool);
			// For these five base cultures IcList is emptied. checkBuildSourceList further down
			// then starts from an empty list.
			if (invoiceParameter.Country.BaseCulture == "ja-JP" || invoiceParameter.Country.BaseCulture == "th-TH" || invoiceParameter.Country.BaseCulture == "ko-KR" || invoiceParameter.Country.BaseCulture == "zh-CHT" || invoiceParameter.Country.BaseCulture == "vi-VN")
			{
				IcList.Clear();
			}

			Field masterField = (Field)datapool.RootNode;

			// For zh-CN with database access, the vendor and recipient candidate lists in the root
			// are filtered, using the two DSE fields named here.
			if (invoiceParameter.Country.BaseCulture == "zh-CN" && WorkWithoutDB == false)
			{
				// filter invoice vendor List to match companyCode
				FilterVendors4China1("SM_InvoiceVendor", "InvoiceVendorDSE", masterField);
				FilterVendors4China1("SM_InvoiceRecipient", "InvoiceRecipientDSE", masterField);
			}

			trace.WriteFine("@mes@ in prepareCCVendor");
			// The CC vendor preparation runs only when the root holds at least one child document,
			// and it works with the processor's cache directory.
			if (masterField.Documents.Count > 0)
			{
				new CCVendorPreparer(processor.Cache.CacheDirectory).work(datapool);
			}
			trace.WriteFine("@mes@ out prepareCCVendor");

			IcDocument docStructure;

			// IcDocument exposes the five parts as fields of the same data pool, so changes made
			// through DSTdoc, ARTdoc, VOTdoc, PREdoc or EXPdoc all land in one tree.
			docStructure = new IcDocument((Document)masterField, schema);
			Field DSTdoc = docStructure.DSTdoc;
			Field ARTdoc = docStructure.ARTdoc;
			Field VOTdoc = docStructure.VOTdoc;
			Field PREdoc = docStructure.PREdoc;
			Field EXPdoc = docStructure.EXPdoc;

			// EXP receives clones of the DST sources and of every root annotation, added before
			// any field is saved into EXP.
			foreach (Source s in DSTdoc.Sources)
			{
				EXPdoc.Sources.Add((Source)s.Clone());
			}
			for (int ia = 0; ia < masterField.Annotations.Count; ia++)
			{
				Annotation ansrc = (Annotation)masterField.Annotations[ia].Clone();
				EXPdoc.Annotations.Add(ansrc);
			}

			// The snapshot of DST's vendor table is taken before filterCC_SYS and the vote modify
			// it. If the changed branch runs, it is replaced by a clone of EXP's saved vendor
			// table; the tail then attaches it under InvoiceVendorNumber.
			Table invoice_vendor = (Table)(DSTdoc.Fields["InvoiceVendor"]).Clone();
			// Every ART field gets the IcART annotation. A VOT field gets it only when it has an
			// ART child node, which marks its value as coming from ART.
			foreach (Field f in ARTdoc.Fields)
			{
				f.Annotations.Add(new Annotation(datapool, "IcART"));
			}
			foreach (Field f in VOTdoc.Fields)
			{
				if (f.SelectSingleNode("ART") != null)
				{
					f.Annotations.Add(new Annotation(datapool, "IcART"));
				}
			}

			// The main branch runs only when the DST part carries changes. Without it, EXP gets
			// only the fields set in the tail.
			if (DSTdoc.State == DataState.Changed)
			{
				/* Hint: this function uses the "IcTmpSourceField" field which is set during plugin check at IcPlugin verify! */
				IcList.checkBuildSourceList((Document)VOTdoc);

				// The credit-memo flag is worked out from two VOT fields. If InvoiceType is empty,
				// or the ESR number is in state Changed, the flag is cleared; otherwise it becomes
				// "X". Either way it is saved as InvoiceCreditMemo. The ESR number is saved as
				// ESRReferenceNumber first.
				IcFld invoiceType = new IcFld(VOTdoc, "InvoiceType");
				IcFld esrNumber = new IcFld(VOTdoc, "ESR_Number");

				esrNumber.saveData(VOTdoc, "ESRReferenceNumber");

				if (invoiceType == "" || esrNumber.State == DataState.Changed)
				{
					invoiceType.String = "";
				}
				else
				{
					invoiceType.String = "X";
				}
				invoiceType.saveData(VOTdoc, "InvoiceCreditMemo");

				// The country's Windows culture name is recorded on EXP as the CountryLegal
				// annotation.
				string countryLegal = invoiceParameter.Country.Windows;
				EXPdoc.Annotations.Add(new Annotation(datapool, "CountryLegal", countryLegal));

				// The configuration XML is loaded once here. It is reused for candidate
				// extraction, order-number extraction from ART, amount handling and the ItemsRead
				// and CurrencyDefault settings near the end of the branch.
				XmlDocument xmlConfiguration = new XmlDocument();
				xmlConfiguration.Load(configuration);

				// creates lists with vendor cantidates for all stream lines and their respective avarage
				ExtractCandidatesFromRawData(xmlConfiguration, datapool);

				trace.WriteFine("@mes@ in determineCompanyCode");
				// determineCompanyCode fills companyCode and system through ref and returns the
				// recipient it found. That recipient is saved to EXP under both the normal and the
				// Export form.
				IcRecipient recipientCompCode = determineCompanyCode(ref companyCode, ref system, masterField, DSTdoc, PREdoc);
				trace.WriteFine("@mes@ out determineCompanyCode");

				// A database lookup of the recipient runs only when database work is allowed, the
				// returned recipient converts to false, and both codes are non-empty. A successful
				// lookup is saved to VOT and EXP; in every other case the recipient from
				// determineCompanyCode is saved to EXP.
				IcCompanyCode recippiMatch;
				/* lookup name/address of recipient */
				if (!WorkWithoutDB && !recipientCompCode && (companyCode != "" && system != ""))
				{
					if ((recippiMatch = new IcCompanyCode(datapool, companyCode, system, DBconnection, RecipientsTable)))
					{
						((IcFuzzyDB)recippiMatch).saveData(VOTdoc, "InvoiceRecipient");
						((IcFuzzyDB)recippiMatch).saveData(EXPdoc, "InvoiceRecipient");
					}
					else
					{
						((IcFuzzyDB)recipientCompCode).saveData(EXPdoc, "InvoiceRecipient");
					}
				}
				else
				{
					((IcFuzzyDB)recipientCompCode).saveData(EXPdoc, "InvoiceRecipient");
				}
				// This is the default order-number list; it is replaced by a pre-list when PREdoc
				// carries PreListPO. GetAllPOs later reads from whichever list ends up here.
				IcPOlist orderNumberList = new IcPOlist(datapool);

                // purchase_order stays empty unless UsePO4VendID is on and one of the database
                // lookups below returns orders. An empty array is what the vendor vote then
                // receives.
                Field[] purchase_order = new Field[0];
				// A vendor number from PRE overwrites ART's vendor number and is marked Changed,
				// so the vote below sees it as read.
				if (PREdoc.Fields["InvoiceVendorNumber"] != null)
				{
					string preVendorNumber = PREdoc.Fields["InvoiceVendorNumber"].Value;
					ARTdoc.Fields["InvoiceVendorNumber"].Value = preVendorNumber;
					ARTdoc.Fields["InvoiceVendorNumber"].State = DataState.Changed;
				}
				// When order numbers help identify the vendor, a PreListPO field takes precedence
				// and only replaces the list. In that case purchase_order is left empty.
				if (invoiceParameter.UsePO4VendID == true)
				{
					if (PREdoc.Fields["PreListPO"] != null)
					{
						orderNumberList = new IcPrePOlist(DSTdoc.OwnerDataPool);
						((IcFldListBase)orderNumberList).AddFieldWithAlt((Field)PREdoc.Fields["PreListPO"]);
					}
					else
					{

						// Each row is a column name and a filter value. ORDERID and VENDORID are
						// left empty because neither is known yet; company code and system
						// restrict the search.
						string[,] arrCols = new string[,]{
							{"ORDERID",""},
							{"VENDORID",""},
							{"COMPANYCODE",companyCode},
							{"SYSTEM",system}
						};

						// If VOT's order number is Changed and comes from ART, only the first PO
						// taken from ART is looked up. A result is used only when the lookup put
						// at least one field into aSourceFieldQ. Otherwise order numbers are
						// looked up from annotations.
						if (VOTdoc.Fields["InvoiceOrderNumber"].State == DataState.Changed && VOTdoc.Fields["InvoiceOrderNumber"].SelectSingleNode("./ART") != null)
						{
							ArrayList POList = new ArrayList();

							POList = POfromART(datapool, VOTdoc, xmlConfiguration, POList, arrCols);
							if (POList.Count > 0)
							{
								ArrayList aSourceFieldQ = new ArrayList();
								orderNumberList.lookUpSingleVal(DBconnection,
								  PositionsTable,
								  arrCols,
								  "InvoiceOrderNumber",
								  aSourceFieldQ,
								  new CompactField((Field)POList[0]),
								  true
								); //! setting the parameter to false will cause ArtMerge to produce an output even without input

								// if we are not able to get an output, we fall back to a blank on PO Number
								if (aSourceFieldQ.Count > 0)
								{
									purchase_order = new Field[] { (Field)aSourceFieldQ[0] };
								}
							}
						}
						else
						{
							purchase_order = orderNumberList.lookUpPOnumbersAnnot(DBconnection,
								PositionsTable,
								arrCols);
						}
					}
				}

				// vTab collects the vendor candidate rows for the export vendor table. vTabFields
				// is VENDORID followed by the fuzzy-match column names, with duplicates removed.
				List<Vrow> vTab = new List<Vrow>();
				//! collection of needed attributes for Extract/VendorTable
				IEnumerable<String> vTabFields = Enumerable.Distinct(Enumerable.Concat(new string[] { "VENDORID" }, IcFuzzyDB.getColNames()));

				// emptyRows lists VENDORID and then the field names of the first DST vendor row,
				// without duplicates; for a first row with COMPANY and STREET it is VENDORID,
				// COMPANY, STREET. The list stays empty when DST has no vendor rows, and
				// PrepareEmptyVtab uses it when filtering leaves no candidate.
				List<string> emptyRows = new List<string>();
				
				if (((Table)DSTdoc.Fields["InvoiceVendor"]).Rows.Count > 0)
				{
					emptyRows = new string[] { "VENDORID" }.Concat(((Field)(((Table)DSTdoc.Fields["InvoiceVendor"]).Rows[0])).Fields.Cast<Field>().Select(f => f.Name)).Distinct().ToList();
				}
                // vTab is filled before filterCC_SYS replaces DST's vendor table, so it holds the
                // candidates before any company-code filtering.
                PrepareVtab(DSTdoc, vTab, vTabFields);
				trace.WriteFine("@mes@ in IcVendors.vote");
				IcVendor vote = null;
				// Unless company code is ignored at vendor level, DST's vendor table is first
				// replaced by its version filtered on company code and system, and the vote runs
				// on that. Both vote variants also take ART's vendor number and the order numbers
				// found above.
				if (invoiceParameter.IgnoreCCAtVendor == false)
				{
                    DSTdoc.Fields.Replace(IcFuzzyDB.filterCC_SYS("VENDORID", (Table)DSTdoc.Fields["InvoiceVendor"],
                            companyCode, system),
                        DSTdoc.Fields["InvoiceVendor"]
                    );
                    vote = IcVendors.vote((Table)DSTdoc.Fields["InvoiceVendor"],
                        (Field)ARTdoc.Fields["InvoiceVendorNumber"],
                        purchase_order,
                        DBconnection,
                        VendorsTable,
                        companyCode,
                        system
                    );
                }
				else
				{
					vote = IcVendors.voteIgnoreCCAtVendor((Table)DSTdoc.Fields["InvoiceVendor"],
						(Field)ARTdoc.Fields["InvoiceVendorNumber"],
						purchase_order,
						DBconnection,
						VendorsTable,
						companyCode,
						system
					);
				}
				trace.WriteFine("@mes@ out IcVendors.vote");
				// The named group Vendor of VendorNumberSyntax is kept from each match in the
				// voted VENDORID. If the pattern does not match, Regex.Replace returns the
				// VENDORID unchanged.
				string exportVendorNumber = Regex.Replace(((IcFld)vote["VENDORID"]).String, IcVendor.VendorNumberSyntax, "${Vendor}");
				// Characters 3 and 4 of the Windows culture name are the country part; for "de-CH"
				// this gives "CH". A non-blank COUNTRY on the voted vendor replaces it.
				vendorLoopCountry = invoiceParameter.Country.Windows.Substring(3, 2); // fallback to 2 digits

				// if database Vendor has country defined take this, otherwise use the Country Settingof the product active
				if (((IcFld)vote["COUNTRY"]).String.Trim() != "")
				{
					vendorLoopCountry = ((IcFld)vote["COUNTRY"]).String.Trim();
				}

				// The export vendor table is built only when candidates exist. If filtering by
				// company code, system and the voted number leaves none, a single row with the
				// emptyRows columns is prepared, so EXP still gets a vendor table.
				if (vTab.Count > 0)
				{
					List<Vrow> vTabExp = FilterAndSortVtab(companyCode, system, vTab, vTabFields, exportVendorNumber);
					if (vTabExp.Count == 0)
					{
						PrepareEmptyVtab(datapool, emptyRows, vTabExp);
					}
                    Table vendorTable = CreateExportTab(datapool, vTabExp);
					EXPdoc.Fields.Add(vendorTable);
				} // if vtab not empty	

				// Country2CultureName maps the vendor country to a culture name. A missing or
				// non-string entry yields null through "as", and the country's Windows culture is
				// used instead.
				string cultureName = Country2CultureName[vendorLoopCountry] as string;

				if (cultureName == null)
				{
					cultureName = invoiceParameter.Country.Windows;
				}

				// The list starts with the vendor culture, followed by each configured culture.
				// For "de-CH" and Cultures "en-US fr-FR" it becomes "de-CH en-US fr-FR"; an empty
				// Cultures string adds one trailing space. The list is passed only to the item
				// transformation below.
				string parseCultList = cultureName;

				foreach (string culture in invoiceParameter.Cultures.Split(' '))
				{
					parseCultList += " " + culture; // list of cultures used to read decimal points and thousand seperators
				}
				string sample = "";
				// The Sample attribute is read from an element next to ART's XML node and is used
				// only in the info trace.
				if (ARTdoc.InnerXmlNode.SelectSingleNode("../*/@Sample") != null)
				{
					sample = ARTdoc.InnerXmlNode.SelectSingleNode("../*/@Sample").Value;
				}
				condWriteInfo(true, " ART-ID " + sample);

				Data.IcAmount icAmount = new Data.IcAmount(datapool, VOTdoc, DSTdoc, ARTdoc, xmlConfiguration);

				IcTable groups = null;
				// Tax groups are computed only when DST's InvoiceTotals changed. Otherwise groups
				// stays null and is passed that way to CombineResults and saveVatData.
				// taxgroupCount counts the rows named taxgroup.
				if (((Field)DSTdoc.Fields["InvoiceTotals"]).State == DataState.Changed)
				{
					Data.IcRawAmount nonSpecificGroups = icAmount.GetGroups(ref groups);
					icAmount.nonSpecificCurrencies();
					SpecificCountries(datapool, DSTdoc, VOTdoc, EXPdoc, nonSpecificGroups);
					taxgroupCount = ((Table)DSTdoc.Fields["InvoiceTotals"]).Rows.Cast<Field>().Where(r => r.Name == "taxgroup").Count();
				}

				// saveItems is reassigned only inside the DSTdoc != null block. It decides whether
				// EXP receives the interpreted items or an emptied item table.
				bool saveItems = true;

				icAmount.CombineResults(groups, invoiceParameter.Country.BaseCulture, EXPdoc);

				if (DSTdoc != null)
				{
					// Items are interpreted from the raw read unless VOT's first item row already
					// comes from ART, or, for zh-CN only, ART's first item row does. In those
					// cases the ART items are used instead.
					if (!(((Document)VOTdoc).SelectSingleNode("InvoiceItems/row[1]/ART[1]") != null ||
						(invoiceParameter.Country.BaseCulture == "zh-CN" && ARTdoc.SelectSingleNode("InvoiceItems/row[1]/ART[1]") != null)))
					{
						InvoiceItems InvItems = new InvoiceItems();
						if (invoiceParameter.Country.BaseCulture == "zh-CN")
						{

							// For zh-CN the category decides the item source. Category other
							// empties VOT's item rows; any other category loads items from the OCR
							// result file.
							string category = getCategory(DSTdoc);
							if (category != RDA_Names.cat_other)
							{
								InvItems.getOcrFromRecostar((Table)VOTdoc.Fields["InvoiceItems"],
																RDA_Names.recostarResultFileExtension);
							}
							else
							{
								((Table)VOTdoc.Fields["InvoiceItems"]).Rows.Clear();
							}
						}

						// For ru-RU, items from both the TORG12 goods and VAT invoice goods
						// categories cause the TORG12 ones to be removed and the category renamed.
						// Only when that pair is absent is the same done for the acceptance act
						// and VAT invoice services pair.
						if (invoiceParameter.Country.BaseCulture == "ru-RU")
						{
							// When List of on Item have both 'TORG 12' and 'VAT Invoice', tag the 'TORG 12'itma as not use.
							Dictionary<string, string> founddata = multipleRUInvCat((Document)VOTdoc, "TORG12 (goods)", "VAT invoice goods");
							if (founddata != null)
							{
								delRUCat((Document)VOTdoc, founddata, "TORG12 (goods)");
								Field invCate = (Field)VOTdoc.Fields["InvoiceCategory"];
								if (invCate != null)
								{
									invCate.Value = "Combination of VAT invoice goods + TORG 12";
									invCate.State = DataState.Changed;
								}
							}

							if (founddata == null)
							{
								founddata = multipleRUInvCat((Document)VOTdoc, "Acceptance ACT (services)", "VAT invoice services");
								if (founddata != null)
								{
									delRUCat((Document)VOTdoc, founddata, "Acceptance ACT (services)");
									Field invCate = (Field)VOTdoc.Fields["InvoiceCategory"];
									if (invCate != null)
									{
										invCate.Value = "Combination of VAT invoice services + AccACT";
										invCate.State = DataState.Changed;
									}
								}
							}
						}

						trace.WriteFine("@mes@ in InterpretInvoiceItems");
						// Deleted items are kept only under customized qualifying, where the
						// qualifier step below classifies them.
						if (invoiceParameter.CustomizedQualifying == true)
						{
							InvItems.KeepDeletedItems = true;
						}
						else
						{
							InvItems.KeepDeletedItems = false;
						}
						// The item table is interpreted together with the header totals, VAT, net
						// amount and expenses.
						InvItems.InterpretInvoiceItems((Table)VOTdoc.Fields["InvoiceItems"],
															(Field)VOTdoc.Fields["InvoiceTotalAmount"],
															(Field)VOTdoc.Fields["InvoiceVatAmount"],
															(Field)VOTdoc.Fields["InvoiceVatRate"],
															(Field)VOTdoc.Fields["InvoiceNetAmount"],
															(Field)VOTdoc.Fields["InvoiceExpenses"]);
						trace.WriteFine("@mes@ out InterpretInvoiceItems");

						// Quantities are checked against the full-text file. The separator passed
						// is '.' except for ru-RU, where a space is used.
						Char DecimalSpecificChar = '.';
						if (invoiceParameter.Country.BaseCulture == "ru-RU")
						{
							DecimalSpecificChar = ' ';
						}
						InvItems.checkItemQuantityByRawValues((Table)VOTdoc.Fields["InvoiceItems"], RDA_Names.fullTextFileExtension, DecimalSpecificChar);
						cleanUncertainItems((Table)VOTdoc.Fields["InvoiceItems"]);

						// Under customized qualifying, items are qualified by expense phrases into
						// ItemQualifier. Footer expenses are added when the item table is not
						// Changed or the header carries an expenses value. In both paths the
						// unfiltered copy is taken after signItems, and in the other path before
						// cleanInvoiceItems, so it still holds every item including expenses.
						if (invoiceParameter.CustomizedQualifying == true)
						{
							if (invoiceParameter.CustomizedQualifying == true)
							{
								this.qualifyInvoiceItems((Table)VOTdoc.Fields["InvoiceItems"],
															invoiceParameter.ExpensePhrases,
															"ItemQualifier");

								bool header_expenses = false;
								Field expenses = (Field)VOTdoc.Fields["InvoiceExpenses"];
								if (expenses != null)
								{
									if (!string.IsNullOrEmpty(expenses.Value))
									{
										header_expenses = true;
									}

								}

								if (((Field)VOTdoc.Fields["InvoiceItems"]).State != DataState.Changed || header_expenses == true)
								{
									this.addFooterExpenses(VOTdoc,
																(Table)VOTdoc.Fields["InvoiceItems"],
																invoiceParameter.ExpensePhrases,
																"ItemQualifier");
								}
							}
							schema.CompleteData((DataNode)VOTdoc.Fields["InvoiceItems"], "InvoiceItemsType", DataState.Original);

							signItems(VOTdoc, invoiceType);

							unfilteredInvoiceItems = createUnfilteredItems(VOTdoc); // copy all items (also expenses) 
						}
						else
						{
							schema.CompleteData((DataNode)VOTdoc.Fields["InvoiceItems"], "InvoiceItemsType", DataState.Original);

							signItems(VOTdoc, invoiceType);

							unfilteredInvoiceItems = createUnfilteredItems(VOTdoc); // copy all items (also expenses) 

							cleanInvoiceItems((Table)VOTdoc.Fields["InvoiceItems"], invoiceType != ""); // unmark all items, border case do nothing
						}


					}
					else
					{
						// When ART has item rows they replace VOT's items as a clone. The
						// rule-based transformation then runs with this step name and the culture
						// list, and extra items are removed except in ICC52SP1 compatibility mode.
						if (ARTdoc.SelectSingleNode("InvoiceItems/row[1]/ART[1]") != null)
						{
							VOTdoc.Fields["InvoiceItems"] = (Field)((Field)ARTdoc.Fields["InvoiceItems"]).Clone();
						}
						System.Collections.Specialized.ListDictionary param = new System.Collections.Specialized.ListDictionary();
						param["step"] = "IcVerification";
						param["parseCultList"] = parseCultList;
						bft.Transform(VOTdoc.Fields["InvoiceItems"], "InvoiceItems", NormActionPoint.IcVerification, param);
						schema.CompleteData((DataNode)VOTdoc.Fields["InvoiceItems"], "InvoiceItemsType", DataState.Original);
						if (this.invoiceParameter.ItemsCompatibility != "ICC52SP1")
						{
							InvoiceItemsProcessor.RemoveAdditionalItems(VOTdoc as Document);
						}

					}

					/* initialization */
					unmappedItems = (Table)((Field)VOTdoc.Fields["InvoiceItems"]).Clone();
					((DataNode)unmappedItems).Rename("UnmappedItems");
					// unmappedItems is cloned from VOT's items before line matching and renamed
					// UnmappedItems. allItems wraps the same VOT items, is passed to the matcher
					// and is saved back into VOT afterwards.
					IcItems allItems = new IcItems((Field)VOTdoc.Fields["InvoiceItems"]);
					trace.WriteFine("@mes@ in determine order numbers");
					ArrayList orderNumbers = new ArrayList();
					// The filter now carries the voted vendor number together with company code
					// and system.
					string[,] arrCols = new string[,]{
						{"ORDERID",""},
						{"VENDORID",exportVendorNumber},
						{"VENDORID",exportVendorNumber},
						{"COMPANYCODE",companyCode},
						{"SYSTEM",system}
					};

					/* obtain order numbers */
					orderNumbers = POfromART(datapool, VOTdoc, xmlConfiguration, orderNumbers, arrCols);
					// Order numbers from the database list are added unless VOT's order number is
					// Changed and comes from ART.
					if ((VOTdoc.Fields["InvoiceOrderNumber"].State != DataState.Changed) || (VOTdoc.Fields["InvoiceOrderNumber"].SelectSingleNode("./ART") == null))
						orderNumbers = GetAllPOs(orderNumberList, orderNumbers, arrCols);

					// Items are exported when table extraction is on and the item mode fits the
					// order situation, or whenever customized qualifying is on. With ExtractTable
					// on, LineItemOrderRelated on and two orders found, the result is true; with
					// both ExtractTable and CustomizedQualifying off, it is false.
					saveItems = ((invoiceParameter.ExtractTable == true) && ((invoiceParameter.LineItemOrderRelated == true && orderNumbers.Count > 0) || (invoiceParameter.LineItemNotOrderRelated == true && orderNumbers.Count == 0))) || (invoiceParameter.CustomizedQualifying == true);
					trace.WriteFine("@mes@ out determine order numbers");

					// The OrderNumbers table holds clones of the orders as collected. It is built
					// before RemoveDoublePOs runs on the list.
					invoiceOrderNumbers = new Table(datapool, "OrderNumbers");
					foreach (Field order in orderNumbers)
					{
						TableRow row = new TableRow(datapool, "row");
						row.Fields.Add((Field)order.Clone());
						invoiceOrderNumbers.Rows.Add(row);
					}

					RemoveDoublePOs(VOTdoc, ref orderNumbers);

					string[,] arrCols0 = new string[,]{
						{"DELIVERY",""},
						{"VENDORID",exportVendorNumber},
						{"COMPANYCODE",companyCode},
						{"SYSTEM",system}
					};

					IcDNlist deliveryNotes;
					// A PreListDN field in PRE replaces the database delivery-note list, just as
					// PreListPO does for orders.
					if (PREdoc.Fields["PreListDN"] != null)
					{
						deliveryNotes = new IcPreDNlist(DSTdoc.OwnerDataPool);
						((IcFldListBase)deliveryNotes).AddFieldWithAlt((Field)PREdoc.Fields["PreListDN"]);
					}
					else
					{
						deliveryNotes = new IcDNlist(datapool);
					}
					ArrayList dlvNotes = new ArrayList();
					// Delivery notes are looked up only with database access, driven by the first
					// ListDN output field of the first output channel. Without a ListDN practice,
					// or with NoPOCheck off, the lookup uses the order numbers; with NoPOCheck on,
					// it filters by vendor, company code and system alone. With no ListDN field,
					// dlvNotes stays empty.
					if (!WorkWithoutDB)
					{
						foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
						{
							if (of.Name == "ListDN")
							{
								ListDNPractice practice = of.AutomationProperties.Practice as ListDNPractice;
								if (practice == null)
								{
									dlvNotes = deliveryNotes.lookUpWithPO(DBconnection, PositionsTable, exportVendorNumber, companyCode, system, orderNumbers);
									break;
								}
								else
								{
									if (practice.NoPOCheck == true)
									{
										dlvNotes = deliveryNotes.lookUp(DBconnection, PositionsTable, arrCols0,"");
										break;
									}
									else
									{
										dlvNotes = deliveryNotes.lookUpWithPO(DBconnection, PositionsTable, exportVendorNumber, companyCode, system, orderNumbers);
										break;
									}
								}
							}
						}
					}

					// Line matching gets the order numbers as they stand after RemoveDoublePOs.
					Field[] purchaseOrderNumbers = (Field[])orderNumbers.ToArray(typeof(Field));

					// Matching against downloaded positions runs when enabled, unless the items
					// are order-related and no order number was found. The ICC52SP1 compatibility
					// mode uses AssignMatch instead of Match.
					if (invoiceParameter.CheckTableAgainstDownload == true)
					{
						if ((invoiceParameter.LineItemOrderRelated == true && orderNumbers.Count > 0) || (invoiceParameter.LineItemOrderRelated == false))
						{
							trace.WriteFine("@mes@ in LineMatch");
							lMatch = new LineMatch(DBconnection, PositionsTable, PositionDetailsTable,
												invoiceParameter.MappingAmountTolerance,
												invoiceParameter.MappingAmountTolerancePercent,
												invoiceParameter.MappingQuantityTolerance,
                                                invoiceParameter.MappingQuantityTolerancePercent,
                                                invoiceParameter.MappingUnitPriceTolerance,
                                                invoiceParameter.MappingUnitPriceTolerancePercent,
                                                invoiceParameter.MappingOnlyWithReadPONumbers
                            );
							if (this.invoiceParameter.ItemsCompatibility != "ICC52SP1")
							{
								lMatch.Match(exportVendorNumber, companyCode, system, VOTdoc as Document,
													purchaseOrderNumbers,
													(Field[])dlvNotes.ToArray(typeof(Field)),
													(Table)(Field)allItems);
							}
							else
							{
								lMatch.AssignMatch(exportVendorNumber, companyCode, system, VOTdoc as Document,
													purchaseOrderNumbers,
													(Field[])dlvNotes.ToArray(typeof(Field)),
													(Table)(Field)allItems);
							}

							trace.WriteFine("@mes@ out LineMatch");
						}
					}
                    // The DeliveryNotes table has one row per delivery note; each note field is
                    // added directly rather than as a clone.
                    invoiceDeliveryNotes = new Table(datapool, "DeliveryNotes");

					foreach (Field dn in dlvNotes)
					{
						TableRow row = new TableRow(datapool, "row");
						row.Fields.Add(dn);
						invoiceDeliveryNotes.Rows.Add(row);
					}

					// ListPO and ListDN are built by genNumList from the deduplicated orders and
					// the delivery notes, and are added to EXP as Changed fields.
					Field ListPOsFld = new Field(datapool, "ListPO", "", DataState.Changed);
					genNumList(orderNumbers, ListPOsFld);
					EXPdoc.Fields.Add(ListPOsFld);

					Field ListDNsFld = new Field(datapool, "ListDN", "", DataState.Changed);
					genNumList(dlvNotes, ListDNsFld);
					EXPdoc.Fields.Add(ListDNsFld);

					IcItems invItemsD = new IcItems((Field)DSTdoc.Fields["InvoiceItems"]);    //d
					IcItems invItemsA = new IcItems((Field)ARTdoc.Fields["InvoiceItems"]);    //a
					// The info trace reports the DST and ART item row counts; the first argument
					// is true only when that count is above zero.
					if (((IcTable)invItemsD).Rows.Length > 0)
                        condWriteInfo(true, " D* ItemRows " + ((IcTable)invItemsD).Rows.Length);
					else
                        condWriteInfo(false, " D* ItemRows " + ((IcTable)invItemsD).Rows.Length);
					if (((IcTable)invItemsA).Rows.Length > 0)
                        condWriteInfo(true, " A ItemRows " + ((IcTable)invItemsA).Rows.Length);
					else
                        condWriteInfo(false, " A ItemRows " + ((IcTable)invItemsA).Rows.Length);

					((IcFld)allItems).saveData(VOTdoc);
					// After the matched items are saved into VOT, every row of an ART-backed item
					// table is completed against the schema and set to state unconfirmed and type
					// simple.
					if (((Document)VOTdoc).SelectSingleNode("InvoiceItems/row[1]/ART[1]") != null)
					{
						schema.CompleteData((DataNode)VOTdoc.Fields["InvoiceItems"], "InvoiceItemsType", DataState.Original);
						foreach (TableRow row in ((Table)VOTdoc.Fields["InvoiceItems"]).Rows)
						{
							Field itemSelected = (Field)row;
							itemSelected.Fields["ItemState"].Value = "unconfirmed";
							itemSelected.Fields["ItemState"].State = DataState.Changed;
							itemSelected.Fields["ItemType"].Value = "simple";
							itemSelected.Fields["ItemType"].State = DataState.Changed;
						}
					}
				} // if (DSTdoc != null)

				// For zh-CN, category other ensures an InvoiceCategory field exists and stores the
				// category in it; any other category has the Chinese fields interpreted.
				if (invoiceParameter.Country.BaseCulture == "zh-CN")
				{
					string category = getCategory(VOTdoc);
					if (category != RDA_Names.cat_other)
					{
						interpretChineseFields(VOTdoc, datapool);
					}
					else
					{
						IField catName = VOTdoc.Fields["InvoiceCategory"];
						if (catName == null)
						{
							catName = new Field(VOTdoc.OwnerDataPool, "InvoiceCategory");
							VOTdoc.Fields.Add(catName);
						}
						catName.Value = category;
					}

				}
				// Mark all amounts with negative sign where necessary
				foreach (Field f in VOTdoc.Fields.Cast<Field>().Where(candidate => candidate.Name.Contains("Amount") && candidate.Annotations["Sign"] == null && candidate.State == DataState.Changed && candidate.Value != "" && candidate.Zone != Rectangle.Empty))
					signField(datapool, f);
				{
					// When saveItems is false, EXP keeps its item table but every field and
					// document in it is emptied and set back to Original.
					IcItems itemsQual = new IcItems((Field)VOTdoc.Fields["InvoiceItems"]);
					if (saveItems == true)
					{
						((IcFld)itemsQual).saveData(EXPdoc);
					}
					else
					{
						Table invItems = (Table)EXPdoc.Fields["InvoiceItems"];
						foreach (Field entry in invItems.FieldsAndDocuments)
						{
							entry.Value = "";
							entry.State = DataState.Original;
						}
					}
					saveVatData(ARTdoc, EXPdoc, groups);
					recipientCompCode.saveData(EXPdoc, "InvoiceRecipient", "Export");

					// For en-US, InvoiceTotalTaxAmount is replaced by a renamed clone of
					// InvoiceVatAmount and the VAT amount is emptied. Every other culture empties
					// InvoiceTotalTaxAmount instead.
					if (invoiceParameter.Country.BaseCulture == "en-US")
					{
						VOTdoc.Fields.Remove((Field)VOTdoc.Fields["InvoiceTotalTaxAmount"]);
						Field TotalTaxAmount = (Field)((Field)VOTdoc.Fields["InvoiceVatAmount"]).Clone();
						TotalTaxAmount.Rename("InvoiceTotalTaxAmount");
						VOTdoc.Fields.Add(TotalTaxAmount);
						((Field)VOTdoc.Fields["InvoiceVatAmount"]).Value = "";
					}
					else
					{
						((Field)VOTdoc.Fields["InvoiceTotalTaxAmount"]).Value = "";
					}

					// Each simple-typed child of the ExportType schema type that also exists in
					// DST is copied from VOT into EXP.
					foreach (SchemaItem t in schema.TypeItems["ExportType"].Children)
					{
						if (t.BaseType == "fieldType" && DSTdoc.Fields[t.Name] != null)
						{
							IcFld f = new IcFld(VOTdoc, t.Name);
							f.saveData(EXPdoc);
						}
					}

					string TypeFlag;
					TypeFlag = "Remit";
					// Remit-to and ship-to addresses are generated from DST, one call per flag.
					genAdr(datapool, DSTdoc, EXPdoc, TypeFlag);
					TypeFlag = "Ship";
					genAdr(datapool, DSTdoc, EXPdoc, TypeFlag);


					((IcFuzzyDB)vote).saveData(EXPdoc, "InvoiceVendor");
					// The voted vendor is saved both as a fuzzy match and in the Export form. If
					// that creates InvoiceVendor_2, it takes the name InvoiceVendor and the
					// earlier table is kept as InvoiceVendor_old.
					vote.saveData(EXPdoc, "InvoiceVendor", "Export");

					if (EXPdoc.Fields["InvoiceVendor_2"] != null)
					{
						((Field)EXPdoc.Fields["InvoiceVendor"]).Rename("InvoiceVendor_old");
						((Field)EXPdoc.Fields["InvoiceVendor_2"]).Rename("InvoiceVendor");
					}

					// If no vendor number reached EXP, the extracted number is used with a warning
					// that the vendor database has no entry for it. When that number is empty too,
					// the field is set to Original.
					if (((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Value == "")
					{
						if (exportVendorNumber != "")
						{
							((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Value = exportVendorNumber;
							((Field)EXPdoc.Fields["InvoiceVendorNumber"]).State = DataState.Changed;
							trace.WriteWarning ("No entry in vendor DB for " + exportVendorNumber);
						}
						else
						{
							((Field)EXPdoc.Fields["InvoiceVendorNumber"]).State = DataState.Original;
						}
					}

					// When the exported number equals the voted VENDORID, each of the four name
					// and address fields whose revert value is Changed is added to the vendor
					// number as an alternative.
					if (((Field)EXPdoc.Fields["InvoiceVendorNumber"]).State == DataState.Changed)
					{
						if (((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Value == (string)((IcFld)vote["VENDORID"]))
						{
							foreach (string fieldName in new string[] { "COMPANY", "COMPANY1", "STREET", "CITYNAME" })
							{
								if (((IcFuzzyDB)vote).getRevert(fieldName).State == DataState.Changed)
									((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Alternatives.Add(((IcFuzzyDB)vote).getRevert(fieldName));
							}
						}
					}

					// The snapshot is refreshed from EXP's saved vendor table, so the tail
					// attaches the voted result rather than the raw DST candidates.
					invoice_vendor = (Table)((Field)EXPdoc.Fields["InvoiceVendor"]).Clone();

					// The recipient rows are cleared when the first row has a CompanyCode field,
					// or failing that a Buchungskreis field, with an empty value. This reads
					// Rows[0], so the table needs at least one row here.
					Table exportInvoiceRecipient = (Table)EXPdoc.Fields["InvoiceRecipient"];
					Field companyCodeF = (Field)exportInvoiceRecipient.Rows[0].Fields["CompanyCode"];
					if (companyCodeF == null)
					{
						companyCodeF = (Field)exportInvoiceRecipient.Rows[0].Fields["Buchungskreis"];
					}
					if (companyCodeF != null && companyCodeF.Value.Length == 0)
					{
						exportInvoiceRecipient.Rows.Clear();
					}

					// Vendor rows are cleared when the first row's VENDORID is empty.
					Table exportInvoiceVendor = (Table)EXPdoc.Fields["InvoiceVendor"];
					if (exportInvoiceVendor.Rows[0].Fields["VENDORID"].Value.Length == 0)
					{
						exportInvoiceVendor.Rows.Clear();
					}

					XmlNode node = xmlConfiguration.SelectSingleNode("//setting[@name='ItemsRead']/text()");
					Annotation itemsD = new Annotation(datapool, "ItemsDisabled");
					// ItemsDisabled is the inverse of the ItemsRead setting: "true" gives "false",
					// while a missing setting or any other value gives "true".
					itemsD.Value = node != null && node.Value == "true" ? "false" : "true";
					EXPdoc.Annotations.Add(itemsD);
					// A non-empty CurrencyDefault setting overrides EXP's currency when that
					// currency is blank or not in state Changed.
					node = xmlConfiguration.SelectSingleNode("//setting[@name='CurrencyDefault']/text()");

					Field currency = (Field)EXPdoc.Fields["InvoiceCurrency"];
					if (node != null && node.Value != "")
					{
						if (currency.Value.Trim() == "" || currency.State != DataState.Changed)
						{
							currency.Value = node.Value;
                            currency.State = DataState.Changed;
						}
					}

					// For these Nordic cultures, as base or receiving culture, a Changed payment
					// reference from ART is saved. Otherwise a KID reference is searched from
					// DST's invoice number.
					string[] addInvCult = { "da-DK", "fi-FI", "nb-NO", "sv-SE" };

					if (addInvCult.Contains(invoiceParameter.Country.BaseCulture) || addInvCult.Intersect(invoiceParameter.Country.ReceivingCultures.Split(' ')).Count() > 0)
					{
						IcFld InvPayRef = new IcFld((Field)ARTdoc.Fields["InvoicePaymentReference"]);
						if (InvPayRef != null && InvPayRef.State == DataState.Changed)
							InvPayRef.saveData(EXPdoc, "InvoicePaymentReference");
						else
						{
							IcPaymentRef paymentRefID = new IcPaymentRef((Field)DSTdoc.Fields["InvoiceNumber"], datapool);
							EXPdoc.Fields["InvoicePaymentReference"] = paymentRefID.searchKID();
						}
					}
				}
			} // if ( DSTdoc.State == DataState.Changed ) condition

			// at this point, the EXPdoc schema should be complete
			((Field)EXPdoc.Fields["CompanyCode"]).Value = companyCode;
			((Field)EXPdoc.Fields["CompanyCode"]).State = DataState.Changed;
			((Field)EXPdoc.Fields["System"]).Value = system;
			((Field)EXPdoc.Fields["System"]).State = DataState.Changed;

			// The recipient table is cloned from VOT, filtered on company code and system, and
			// nested under EXP's CompanyCode field.
			Table exportInvoiceRecipient2 = (Table)((Field)VOTdoc.Fields["InvoiceRecipient"]).Clone();
			((Field)EXPdoc.Fields["CompanyCode"]).Fields.Add(IcFuzzyDB.filterCC_SYS("COMPANYCODE", exportInvoiceRecipient2, companyCode, system));
			// The vendor table goes under InvoiceVendorNumber, filtered on company code and system
			// unless company code is ignored at vendor level.
			if (!invoiceParameter.IgnoreCCAtVendor)
			{
				((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Fields.Add(IcFuzzyDB.filterCC_SYS("VENDORID", invoice_vendor, companyCode, system));
			}
			else
			{
				((Field)EXPdoc.Fields["InvoiceVendorNumber"]).Fields.Add(invoice_vendor);
			}
			// Each auxiliary table is nested under EXP's InvoiceItems field only when the changed
			// branch built it; JobClass is always added.
			if (unmappedItems != null)
			{
				((Field)EXPdoc.Fields["InvoiceItems"]).Fields.Add(unmappedItems);
			}
			if (unfilteredInvoiceItems != null)
			{
				((Field)EXPdoc.Fields["InvoiceItems"]).Fields.Add(unfilteredInvoiceItems);
			}
			if (invoiceOrderNumbers != null)
			{
				((Field)EXPdoc.Fields["InvoiceItems"]).Fields.Add(invoiceOrderNumbers);
			}
			if (invoiceDeliveryNotes != null)
			{
				((Field)EXPdoc.Fields["InvoiceItems"]).Fields.Add(invoiceDeliveryNotes);
			}
			((Field)EXPdoc.Fields["InvoiceItems"]).Fields.Add(new Field(datapool, "JobClass", jobClass, DataState.Changed));

			// EXP is completed against ExportType and VOT against InvoiceType, with Original
			// state.
			schema.CompleteData((DataNode)EXPdoc, "ExportType", DataState.Original);

			schema.CompleteData((DataNode)docStructure.VOTdoc, "InvoiceType", DataState.Original);

			// For en-CA the item VAT rate and amount columns are renamed with a GST suffix and
			// saved back into EXP.
			if (invoiceParameter.Country.BaseCulture == "en-CA")
			{
				IcTable tmpdata = new IcTable((Field)EXPdoc.Fields["InvoiceItems"]);
				tmpdata.renameColumns("ItemVatRate", "ItemVatRateGST");
				tmpdata.renameColumns("ItemVatAmount", "ItemVatAmountGST");
				((IcFld)tmpdata).saveData(EXPdoc);
			}

			// TaxInvoice and SplitPayment are copied to EXP only when non-empty, each as a clone
			// whose value is "X".
			Field taxField = (Field)VOTdoc.Fields["TaxInvoice"];
			if (taxField != null && taxField.Value != "")
			{
				Field f = (Field)taxField.Clone();
				f.Value = "X";
				EXPdoc.Fields.Add(f);
			}

			Field SplitPaymentField = (Field)VOTdoc.Fields["SplitPayment"];
			if (SplitPaymentField != null && SplitPaymentField.Value != "")
			{
				Field f = (Field)SplitPaymentField.Clone();
				f.Value = "X";
				EXPdoc.Fields.Add(f);
			}

			// When the main QR value is not found in EXP, its alternatives are tried in order
			// until one is found. Each country check applies when the culture is the base culture
			// or appears among the receiving cultures.
			if (invoiceParameter.Country.BaseCulture == "en-IN" || invoiceParameter.Country.ReceivingCultures.Contains("en-IN"))
			{
				Field IndiaQR = (Field)VOTdoc.Fields["IndiaQRCode"];
				if (IndiaQR != null && IndiaQR.Value != "" && !IndiaQRCodeFound (EXPdoc,IndiaQR) && IndiaQR.Alternatives.Count > 0)
				{
					foreach (Field qrAlt in IndiaQR.Alternatives)
					{
						if (IndiaQRCodeFound(EXPdoc, qrAlt))
						{
							break;
						}
					}
				}
			}
			if (invoiceParameter.Country.BaseCulture == "de-CH" || invoiceParameter.Country.ReceivingCultures.Contains("de-CH"))
			{
				Field SwissQR = (Field)VOTdoc.Fields["SwissQRCode"];
				if (SwissQR != null && SwissQR.Value != "" && !SwissQRCodeFound(EXPdoc, SwissQR) && SwissQR.Alternatives.Count > 0)
				{
					foreach (Field qrAlt in SwissQR.Alternatives)
					{
						if (SwissQRCodeFound(EXPdoc, qrAlt))
						{
							break;
						}
					}
				}
			}
			if (invoiceParameter.Country.BaseCulture == "pt-PT" || invoiceParameter.Country.ReceivingCultures.Contains("pt-PT"))
			{
				Field portugueseQR = (Field)VOTdoc.Fields["PortugueseQRCode"];
				if (portugueseQR != null && portugueseQR.Value != "" && !portugueseQRCodeFound(EXPdoc, portugueseQR) && portugueseQR.Alternatives.Count > 0)
				{
					foreach (Field qrAlt in portugueseQR.Alternatives)
					{
						if (portugueseQRCodeFound(EXPdoc, qrAlt))
						{
							break;
						}
					}
				}
			}
			// For zh-CN the vendor and recipient DSE fields read from the document are copied into
			// EXP as clones when present.
			if (invoiceParameter.Country.BaseCulture == "zh-CN")
			{
				//Vendor Name extracted from Automatic Recostar
				Field VendorChineseName = (Field)VOTdoc.Fields["InvoiceVendorDSE"];
				if (VendorChineseName != null)
				{
					EXPdoc.Fields.Add((Field)VendorChineseName.Clone());
				}
				//Recipient Name extracted from Automatic Recostar
				VendorChineseName = (Field)VOTdoc.Fields["InvoiceRecipientDSE"];
				if (VendorChineseName != null)
				{
					EXPdoc.Fields.Add((Field)VendorChineseName.Clone());
				}
			}

			// The final element names are DS, Invoice, ART and VOTER.
			DSTdoc.Rename("DS");
			EXPdoc.Rename("Invoice");
			docStructure.ARTdoc.Rename("ART");
			docStructure.VOTdoc.Rename("VOTER");

			// Unit prices still in Original state are marked Checked here. The clearing
			// loop further down empties every Checked cell, so this marking must stay
			// ahead of that loop and only applies to prices that hold a value.
			foreach (Field field in EXPdoc.Fields)
			{
				// Every export field gets the IcVer annotation. The row check applies only to
				// fields whose runtime type is exactly Table.
				field.Annotations.Add(new Annotation(datapool, "IcVer"));

				if(field.GetType().Name == "Table" ) 
				{
					Table fieldTable = (Table)field;
					foreach ( TableRow row in fieldTable.Rows) 
					{
						if (row.Fields["ItemUnitPrice"] != null && row.Fields["ItemUnitPrice"].Value.Length > 0) 
						{
							if ( row.Fields["ItemUnitPrice"].State == DataState.Original )
							{
								row.Fields["ItemUnitPrice"].State = DataState.Checked;
							}
						}
					}
				}
				
			}
            // Under customized qualifying, export items are filtered by ItemQualifier using the
            // expense filter, whether the exported invoice type is non-empty, and whether table
            // extraction is off.
            if (invoiceParameter.CustomizedQualifying == true)
            {
                this.filterByQualifier((Table)EXPdoc.Fields["InvoiceItems"],
                                            invoiceParameter.ExpenseFilter,
                                            new IcFld(EXPdoc, "InvoiceType") != "",
                                            "ItemQualifier",
                                            !invoiceParameter.ExtractTable);
            }

			// BrazilNotaFiscalHandling runs for every culture and receives DST and EXP.
			BrazilNotaFiscalHandling((Document)DSTdoc, (Document)EXPdoc);

			// For these cultures the VAT rate and amount are also copied into the suffixed 1
			// fields. ru-RU is included here but not in the jaFlag set below.
			if (invoiceParameter.Country.BaseCulture == "ja-JP" || invoiceParameter.Country.BaseCulture == "th-TH" || invoiceParameter.Country.BaseCulture == "ko-KR" || invoiceParameter.Country.BaseCulture == "zh-CHT" || invoiceParameter.Country.BaseCulture == "zh-CN" || invoiceParameter.Country.BaseCulture == "ru-RU" || invoiceParameter.Country.BaseCulture == "vi-VN")
			{
				copyField(EXPdoc, "InvoiceVatRate", "InvoiceVatRate1");
				copyField(EXPdoc, "InvoiceVatAmount", "InvoiceVatAmount1");
			}
			bool jaFlag = false;
			if (invoiceParameter.Country.BaseCulture == "ja-JP" || invoiceParameter.Country.BaseCulture == "th-TH" || invoiceParameter.Country.BaseCulture == "ko-KR" || invoiceParameter.Country.BaseCulture == "zh-CHT" || invoiceParameter.Country.BaseCulture == "zh-CN" || invoiceParameter.Country.BaseCulture == "vi-VN")
			{
				jaFlag = true;
			}
			// Outside the jaFlag cultures, with the secure line-number check, keyword search and a
			// non-blank keyword all set, the ItemNumber column is cleared when a secure PO line
			// number or a header PO line number is found.
			if (jaFlag == false && invoiceParameter.ItemNumSecureNumCheck == true && invoiceParameter.SecKeyword == true && invoiceParameter.SecKeyText.Trim() != string.Empty)
			{
				if (findSecurePOLineNumber((Document)EXPdoc, datapool) > 0)
				{
					clearTabCell((Document)EXPdoc, "ItemNumber"); //fewer is always better!
				}
				else
				{
					if (findHeaderPOLineNumber((Document)EXPdoc, datapool) > 0)
					{
						clearTabCell((Document)EXPdoc, "ItemNumber"); //fewer is always better!
					}
				}

			}
			if ((Document)EXPdoc != null)
			{
				Table invItems = (Table)((Document)EXPdoc).Fields["InvoiceItems"];
				if (invItems != null)
				{
					foreach (TableRow row in invItems.Rows)
					{
						foreach (Field aField in row.Fields)
						{
							// && binds tighter than ||, so every Checked cell is cleared.
							// ItemNumber and ItemSecurePOLineNumber are cleared as well when the
							// secure check is off or jaFlag is set. A cleared cell gets an empty
							// value, an empty zone, no sources and state Changed.
							if (aField.State == DataState.Checked || (invoiceParameter.ItemNumSecureNumCheck == false || jaFlag == true) && (aField.Name == "ItemNumber" || aField.Name == "ItemSecurePOLineNumber"))
							{
								aField.Value = "";
								aField.Zone = new System.Drawing.Rectangle(0, 0, 0, 0);
								aField.Sources.Clear();
								aField.State = DataState.Changed;
							}
						}
					}
				}
			}

			// An empty category becomes "Other", and the value is then translated for the base
			// culture.
			Field invCategoryField = (Field)EXPdoc.Fields["InvoiceCategory"];
			if (invCategoryField != null)
			{
				if (invCategoryField.Value == "")
				{
					invCategoryField.Value = "Other";
				}

				if (invCategoryField.Value != "")
				{
					string tmpWord = invCategoryField.Value;
					TranslateStrings translateFun = new TranslateStrings();
					invCategoryField.Value = translateFun.TranslateInvCat(invoiceParameter.Country.BaseCulture, tmpWord);

				}
			}
			trace.WriteFine("@mes@ out IcVerification");
			// The input document is returned; the changes were made through the data pool built on
			// it.
			return data;
		}

	} // of class
} // of ns
