/*
 * Assigns expense qualifiers to invoice item rows and adds footer expense rows, using phrase
 * searches over the OCR full-text page that sits beside each row's source image.
 * qualifyInvoiceItems fills empty qualifier cells from phrases found inside each row, and
 * addFooterExpenses searches below the first inserted amount for phrase/amount pairs and appends
 * them as new rows. filterByQualifier then prunes rows by the configured filter list, item type
 * and state. Both search methods split one phrase list into search and exclusion phrases, map a
 * found phrase back to its qualifier through qualifierFromPhrase, and load pages through the same
 * image-to-full-text file lookup.
 */
#region Using Directives

using Table = DrabeTix.Data.Xml.Table;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;

using Diagnostic = System.Diagnostics;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.USE;

using InvoiceCENTER.Data;

using DalmeVia.Common;

using Common = DrabeTix.Data.Xml;
#endregion

namespace InvoiceCENTER.Modules.Transformers
{
	public partial class IcVerification : BaseTransformer, IConfigurable, IDisposable
	{
		#region Construktor, Destructor, Dispose()
		/// <summary>
		/// Tells whether a qualifier is one of the summary kinds, which qualifyInvoiceItems accepts
		/// only when the phrase sits on the same line as the amount; the Indian tax cell name
		/// switches to a separate list. The test is a substring search in a comma-joined string, so
		/// any qualifier contained in the list matches, including the empty string that
		/// qualifierFromPhrase returns when no key is found.
		/// </summary>
		private bool isSystemQualifier(string qualifier, string qualifierCellName)
		{
			if (qualifierCellName == TaxSearchKV.IndianTaxQualifierCell)
			{
				if ("AddVAT,Assessable,Cess,CST,ExciseDuty,NetAmount,SHECess,TaxAmount,TotalAmount,VATAmount".IndexOf(qualifier) >= 0)
				{
					return true;
				}
			}
			else if ("Discount,AdditionalCosts,NetAmount,TaxAmount,TotalAmount,CarryOver,SubTotal".IndexOf(qualifier) >= 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rows whose qualifier cell already has a value are left alone; a missing qualifier cell
		/// is created empty and added to the row first. Rows without ItemText, ItemAmount or a
		/// loadable OCR page are skipped. A phrase found within the row is kept as the qualifier
		/// and ItemText's first source is copied to it, so ItemText must carry at least one source.
		/// </summary>
		public void qualifyInvoiceItems(Common.Table InvoiceItems, KeyValueList expensePhrases, string qualifierCellName)
		{
			if (InvoiceItems == null)
			{
				return;
			}

			PhraseSearch phraseSearch = null;
			List<string> expensePhraseList, exclusionsPhraseList;
			splitExpensePhrases(expensePhrases, out expensePhraseList, out exclusionsPhraseList);
			phraseSearch = new PhraseSearch("qualifyPhraseSearch", Rectangle.Empty, expensePhraseList, exclusionsPhraseList);
			((SearchField)phraseSearch).CaseSensivity = SearchField.CS.IgnoreCase;

			// Cache shared with qualifyOcrPage, so rows from the same image reuse one loaded page
			// instead of reparsing the XML for each row.
			string lastImgFileName = "";
			DrabeTixOcrPage ocrPage = null;

			for (int iRow = 0; iRow < InvoiceItems.Rows.Count; iRow++)
			{
				TableRow row = (TableRow)(InvoiceItems.Rows[iRow]);
				Common.Field qualifier = (Common.Field)row.Columns[qualifierCellName];
				if (qualifier == null)
				{
					qualifier = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, qualifierCellName, "");
					((Common.Field)row).Fields.Add(qualifier);
				}
				if (!string.IsNullOrEmpty(((DataNode)qualifier).Value))
				{
					continue;
				}

				Common.Field cellText = (Common.Field)row.Columns["ItemText"];
				if (cellText == null)
				{
					continue;
				}

				Common.Field cellAmount = (Common.Field)row.Columns["ItemAmount"];
				if (cellAmount == null)
				{
					continue;
				}

				qualifyOcrPage(row, ref lastImgFileName, ref ocrPage);
				if (ocrPage == null)
				{
					continue;
				}
				
				// Choice rule: a phrase on the amount's line beats any phrase off it, and within
				// the same group the smaller rectDist wins. For example, an off-line hit at
				// distance 40 is replaced by an on-line hit at 200, and after that only on-line
				// hits nearer than 200 can replace it.
				SearchResult bestResult = null;
				var bestDist = Int32.MaxValue;
				var isOnRow = false;

				foreach (SearchResult searchResult in ((SearchField)phraseSearch).search((OcrPage)ocrPage, ((Common.Field)row).Zone, false))
				{
					if (searchResult.Value == "")
					{
						continue;
					}
					// Zones are turned upright before comparing, so the X and line-overlap tests
					// hold on rotated pages.
					Rectangle searchZone = ((OcrPage)ocrPage).transOrg2Upright.transformZone(searchResult.Zone);
					Rectangle amountZone = ((OcrPage)ocrPage).transOrg2Upright.transformZone(cellAmount.Zone);
					Rectangle itemZone = ((OcrPage)ocrPage).transOrg2Upright.transformZone(((Common.Field)row).Zone);
					// The 10-pixel margin lets phrases whose box slightly overhangs the row zone
					// still count as inside it.
					itemZone.Inflate(10, 10);
					if (itemZone.Contains(searchZone))
					{
						// Only phrases that start left of the amount's right edge are candidates.
						if (searchZone.X <= (amountZone.X + amountZone.Width))
						{
							bool onRow = ((double)InvoiceCENTER.Data.InvoiceItems.ZoneYOverlap(searchZone, amountZone) > 0.0);
							var qualifierString = qualifierFromPhrase(searchResult.Value, expensePhrases);
							if (isSystemQualifier(qualifierString, qualifierCellName) && !onRow)
							{
								continue;
							}
							// Once an on-line hit is held, off-line hits are no longer considered
							// at all.
							if (!isOnRow || onRow)
							{
								int distance = rectDist(searchZone, amountZone);
								if (onRow && !isOnRow || distance < bestDist)
								{
									bestResult = searchResult;
									bestDist = distance;
									if (onRow)
									{
										isOnRow = true;
									}
								}
							}
						}
					}
				}

				if (bestResult != null)
				{
					((DataNode)qualifier).Value = qualifierFromPhrase(bestResult.Value, expensePhrases);
					qualifier.Zone = bestResult.Zone;
					qualifier.Sources.Add((DrabeTix.Data.Xml.Source)((DataNode)cellText.Sources[0]).Clone());
				}
			}
		}

		/// <summary>
		/// Linear scan returning the value of the first entry whose key equals the phrase exactly,
		/// case included, or an empty string if none does.
		/// </summary>
		public string qualifierFromPhrase(string phrase, KeyValueList expensePhrases)
		{
			var qualifier = "";
			foreach (KeyValue keyvalue in (List<KeyValue>)expensePhrases)
			{
				if (keyvalue.Key == phrase)
				{
					qualifier = keyvalue.Value;
					return qualifier;
				}
			}
			return qualifier;
		}

		/// <summary>
		/// Walks the rows by index and steps the index back after each RemoveAt so the next row is
		/// not skipped. Every row that has the qualifier cell must also have ItemType and ItemState
		/// fields, since their values are read without a null check. Rows without the qualifier
		/// cell are never touched.
		/// </summary>
		public void filterByQualifier(Common.Table InvoiceItems, KeyValueList expenseFilter, bool creditMemo, string qualifierCellName, bool deleteUnqualified)
		{
			if (InvoiceItems == null)
			{
				return;
			}
			for (int i = 0; i < InvoiceItems.Rows.Count; i++)
			{
				TableRow row = (TableRow)InvoiceItems.Rows[i];
				Common.Field qualifier = (Common.Field)row.Columns[qualifierCellName];

				if (qualifier != null)
				{
					Common.Field amount = (Common.Field)row.Columns["ItemAmount"];
					var itemType = ((Common.Field)row.Columns["ItemType"]).Value;
					var itemState = ((Common.Field)row.Columns["ItemState"]).Value;

					KeyValue item = null;
					if (!string.IsNullOrEmpty(((DataNode)qualifier).Value))
					{
						item = expenseFilter.GetValue(((DataNode)qualifier).Value);
					}
					// Rows whose amount was read from the page (any state other than New) are
					// always removed, as are header and uncertain rows; only inserted amounts stay
					// up for qualifier filtering. A row with no ItemAmount field skips this amount
					// test.
					if (amount != null && amount.State != DataState.New || (itemType.Length > 0 && "header".IndexOf(itemType) >= 0) || (itemState.Length > 0 && "uncertain".IndexOf(itemState) >= 0))
					{
						((DataNodeCollection)InvoiceItems.Rows).RemoveAt(i--);
					}
					else if(item == null || item.Value.ToLower().CompareTo("delete") == 0)
					{
						// Reached only when the qualifier is not in the filter list or maps to
						// "delete"; rows whose qualifier maps to any other filter value are kept.
						// Type and state checks are substring tests against the comma-joined
						// lists.
						if (item != null && item.Value.ToLower().CompareTo("delete") == 0)
						{
							((DataNodeCollection)InvoiceItems.Rows).RemoveAt(i--);
						}
						else if (deleteUnqualified && string.IsNullOrEmpty(((DataNode)qualifier).Value))
						{
							((DataNodeCollection)InvoiceItems.Rows).RemoveAt(i--);
						}
						else if ((itemType.Length > 0 && "net,vat,total,subtotal,carryOver,belowEot,header".IndexOf(itemType) >= 0) || (itemState.Length > 0 && "uncertain,deleted".IndexOf(itemState) >= 0))
						{
							((DataNodeCollection)InvoiceItems.Rows).RemoveAt(i--);
						}
					}

				}
			}
		}

		public bool getFulltextFilenames(IField field, out string imageFile, out string fulltextFile)
		{
			fulltextFile = null;
			imageFile = null;
			if (field == null)
			{
				return false;
			}

			return true;
		}

		// returns given field if the field exists and has a non-empty value, returns null otherwise
		public IField isFound(IField fld)
		{
			return ((fld != null) && (fld.Value != "")) ? fld : null;
		}

		// InvoiceTotalAmount, InvoiceNetAmount, InvoiceVatAmount, LastInvoiceItem
		public ImageSource expenseSearchImageSource(Common.Field doc)
		{
			IField topFld = null;
			ImageSource srcImg = null;
			if ((topFld = isFound(doc.Fields["InvoiceTotalAmount"])) == null)
			{
				if ((topFld = isFound(doc.Fields["InvoiceNetAmount"])) == null)
				{
					if ((topFld = isFound(doc.Fields["InvoiceVatAmount"])) == null)
					{
						Common.Table invTbl = (Common.Table)doc.Fields["InvoiceItems"];
						if ((invTbl != null) && (invTbl.Rows.Count > 0))
						{
							topFld = invTbl.Rows[invTbl.Rows.Count - 1];
						}
					}
				}
			}
			if (topFld == null || topFld.Sources.Count == 0)
			{
				return null;
			}
			if ((srcImg = topFld.Sources[0] as ImageSource) == null)
			{
				return null;
			}
			return srcImg;
		}

		/// <summary>
		/// The full-text file is the image path with its extension changed; both the image and that
		/// file must exist, otherwise null is returned. Only the full-text XML is parsed.
		/// </summary>
		public DrabeTixOcrPage expenseSearchOcrPage(Common.Field doc, ImageSource imgSrc)
		{
			if (imgSrc == null)
			{
				return null;
			}

			var ocrFile = imgSrc.Url;
			var txtFile = System.IO.Path.ChangeExtension(ocrFile, RDA_Names.fullTextFileExtension);
			if (!File.Exists(ocrFile) || !File.Exists(txtFile))
			{
				return null;
			}
			XmlDocument ocrDoc = new XmlDocument();
			ocrDoc.Load(txtFile);
			return new DrabeTixOcrPage(ocrDoc, Rectangle.Empty, true, true);
		}

		// lastImgFileName must be the last used image path and persist between calls!
		// will be updated if ocrPage is overwritten
		public void qualifyOcrPage(IField row, ref string lastImgFileName, ref DrabeTixOcrPage ocrPage)
		{
			if (row.Sources.Count == 0)
			{
				// there should always be a source!
				ocrPage = null;
				return;
			}

			ImageSource srcImg = row.Sources[0] as ImageSource;
			if (srcImg == null)
			{
				ocrPage = null;
				return;
			}

			// Same image as the cached page: ocrPage is left as it is and nothing is reloaded.
			if (srcImg.Url == lastImgFileName)
			{
				return;
			}

			var ocrFile = srcImg.Url;
			var txtFile = System.IO.Path.ChangeExtension(ocrFile, RDA_Names.fullTextFileExtension);
			if (!File.Exists(ocrFile) || !File.Exists(txtFile))
			{
				ocrPage = null;
				return;
			}
			XmlDocument ocrDoc = new XmlDocument();
			ocrDoc.Load(txtFile);

			ocrPage = new DrabeTixOcrPage(ocrDoc, Rectangle.Empty, true, true);
			// Updated only after a successful load, so a failed lookup leaves the previous path in
			// place.
			lastImgFileName = ocrFile;
		}

		/// <summary>
		/// Normalises an OCR amount to a dot decimal: commas become dots, spaces and newlines are
		/// removed, and when two dots remain the first is dropped. For example "1.234,56" becomes
		/// "1.234.56" and then "1234.56", while "150" gains ".00" to become "150.00". The position
		/// of the first dot is taken before removal, so any string that had a dot keeps no suffix.
		/// </summary>
		private string formatAmount(string rawAmount)
		{
			string temp = rawAmount.Replace(",", ".");
			temp = temp.Replace(" ", "");         // empty spaces will lead to errors!
			temp = temp.Replace("\n", "");

			int posDecimal = temp.IndexOf('.');
			int posDecimalLast = temp.LastIndexOf('.');
			if (posDecimal != posDecimalLast)
			{
				// merge both groups
				temp = temp.Remove(posDecimal, 1);
			}
			if (posDecimal < 0)
			{
				temp += ".00";
			}
			return temp;
		}

		/// <summary>
		/// Entries whose value is "ExclusionPhrases" supply exclusion phrases and all other keys
		/// are search phrases. An exclusion that also appears as a search phrase is dropped from
		/// the exclusions, with the index stepped back after each removal.
		/// </summary>
		private void splitExpensePhrases(KeyValueList expensePhrases, out List<string> expensePhraseList, out List<string> exclusionList)
		{
			expensePhraseList = new List<string>();
			exclusionList = new List<string>();
			foreach (KeyValue kv in (List<KeyValue>)expensePhrases)
			{
				if (kv.Value == "ExclusionPhrases")
				{
					exclusionList.Add(kv.Key);
				}
				else
				{
					expensePhraseList.Add(kv.Key);
				}
			}
			for (int i = 0; i < exclusionList.Count; i++)
			{
				if (expensePhraseList.Contains(exclusionList[i]))
				{
					exclusionList.RemoveAt(i--);
				}
			}
		}

		/// <summary>
		/// Needs a page with a full-text file; without an image source the Indian tax variant falls
		/// back to the document's last source. Rows whose amount came from that same image are
		/// collected as existing rows for de-duplication. Each found amount not already covered
		/// becomes a new row with amount, qualifier, description, text, type and state fields.
		/// </summary>
		public void addFooterExpenses(Common.Field doc, Common.Table InvoiceItems, KeyValueList expensePhrases, string qualifierCellName)
		{
			if (InvoiceItems == null)
			{
				return;
			}

			ImageSource allItemsImage = expenseSearchImageSource(doc);
			if ((allItemsImage == null) && (qualifierCellName == TaxSearchKV.IndianTaxQualifierCell) && (doc.Sources.Count > 0))
			{
				allItemsImage = doc.Sources[doc.Sources.Count - 1] as ImageSource;
			}
			DrabeTixOcrPage ocrPage = expenseSearchOcrPage(doc, allItemsImage);
			if (ocrPage == null)
			{
				return;
			}


			var footerRect = Rectangle.Empty;
			var existingRows = new List<TableRow>();
			foreach (TableRow row in InvoiceItems.Rows)
			{
				var fld = row.Fields["ItemAmount"];
				// test if both values are equal!
				if ((fld != null) && (fld.Sources.Count > 0) && (fld.Sources[0].Url == allItemsImage.Url))
				{
					existingRows.Add(row);
					// The first inserted (New), non-empty, non-header amount sets the footer top;
					// the region then runs 5000 units down and across from that upright Y. A row
					// with no ItemType field does not set it.
					if ((footerRect.IsEmpty) && (fld.State == DataState.New) && (!string.IsNullOrEmpty(fld.Value)))
					{
						var fldType = row.Fields["ItemType"];
						if ((fldType != null) && (fldType.Value.ToLower() != "header"))
						{
							footerRect.Y = ocrPage.transOrg2Upright.transformZone(fld.Zone).Y;
							footerRect.X = 0;
							footerRect.Height = 5000;
							footerRect.Width = 5000;
						}
					}
				}
			}

			var isIndianTax = qualifierCellName == TaxSearchKV.IndianTaxQualifierCell;

			// Indian tax searches the whole page; otherwise, with no anchor amount there is no
			// footer and nothing is added, and the upright rectangle is turned back into page
			// orientation for the search.
			if (isIndianTax)
			{
				footerRect = new Rectangle(0, 0, 5000, 5000);
			}
			else
			{
				if (footerRect.IsEmpty)
				{
					return;
				}
				footerRect = ocrPage.transUpright2Org.transformZone(footerRect);
			}

			List<string> expensePhraseList, exclusionsPhraseList;
			splitExpensePhrases(expensePhrases, out expensePhraseList, out exclusionsPhraseList);
			PhraseSearch phraseSearch;
			phraseSearch = new PhraseSearch("expensePhraseSearch", footerRect, expensePhraseList, exclusionsPhraseList);
			((SearchField)phraseSearch).CaseSensivity = SearchField.CS.IgnoreCase;

			// Two decimals with an optional single thousands group, such as "1.234,56" or "87.50".
			// The Indian pattern also allows lakh grouping: "12,34,567.89" matches as "12", ",34",
			// ",567", ".89".
			string amountRegEx = "([1-9][0-9]{0,2}[.,][0-9]{3}|[1-9][0-9]*|0)[.,][0-9]{2}";
			if (qualifierCellName == TaxSearchKV.IndianTaxQualifierCell)
			{
				amountRegEx = "([1-9][0-9]{0,1}[.,][0-9]{2}[.,][0-9]{3}|[1-9][0-9]{0,1}[.,][0-9]{3}|[1-9][0-9]*|0)[.,][0-9]{2}";
			}

			// Requires the amount to be bounded by a space, a newline or the end of the text, so
			// digits embedded in longer tokens are not taken.
			string amountRegEx2 = string.Format("( {0} | {0}\n| {0}$|\n{0} |\n{0}\n|\n{0}$ )", amountRegEx);
			Rectangle amountZone1 = new Rectangle(-50, 0, 350, 300);
			RegExpSearch amountSearchRightUnder = new RegExpSearch("amountSearchRightUnder", amountZone1, amountRegEx2);
			((SearchField)amountSearchRightUnder).Occurrences = SearchField.OCC.MostCharacters;
			KeyValueSearch amountRightUnder = new KeyValueSearch("amountSearchKVRightUnder", (SearchField)phraseSearch, (SearchField)amountSearchRightUnder);

			var expenseSearchFields = new List<SearchField>();
			expenseSearchFields.Add(amountRightUnder);

			// For Indian tax two more phrase/value searches are added: a decimal amount in a wide
			// band on the phrase's line, and a whole number tried as space-grouped lakh ("12 34
			// 567"), space-grouped thousands ("12 345") or plain digits up to eight long.
			if (qualifierCellName == TaxSearchKV.IndianTaxQualifierCell)
			{
				// name, rect, string regexp
				Rectangle integerZone1 = new Rectangle(0, -10, 5000, 50);
				RegExpSearch amountWithKVGap = new RegExpSearch("amountSearchRight", integerZone1, amountRegEx2);
				((SearchField)amountWithKVGap).Occurrences = SearchField.OCC.MostCharacters;

				string integerRegEx3 = "([1-9][0-9]{0,1}[ ][0-9]{2}[ ][0-9]{3})";
				string integerRegEx32 = string.Format("( {0}\n| {0}$|\n{0}\n|\n{0}$ |\n{0} | {0} )", integerRegEx3);

				string integerRegEx2 = "([1-9][0-9]{0,1}[ ][0-9]{3})";
				string integerRegEx22 = string.Format("( {0}\n| {0}$|\n{0}\n|\n{0}$ |\n{0} | {0} )", integerRegEx2);

				string integerRegEx = "([1-9][0-9]{0,7})";
				string integerRegEx12 = string.Format("( {0}\n| {0}$|\n{0}\n|\n{0}$ |\n{0} | {0} )", integerRegEx);
				RegExpSearch integerSearchRight1 = new RegExpSearch("integerSearchRight1", integerZone1, integerRegEx32);
				((SearchField)integerSearchRight1).Occurrences = SearchField.OCC.MostCharacters;
				RegExpSearch integerSearchRight2 = new RegExpSearch("integerSearchRight2", integerZone1, integerRegEx22);
				((SearchField)integerSearchRight2).Occurrences = SearchField.OCC.MostCharacters;
				RegExpSearch integerSearchRight3 = new RegExpSearch("integerSearchRight3", integerZone1, integerRegEx12);
				((SearchField)integerSearchRight3).Occurrences = SearchField.OCC.MostCharacters;
				List<SearchField> fieldsInner = new List<SearchField>();
				fieldsInner.Add(integerSearchRight1);
				fieldsInner.Add(integerSearchRight2);
				fieldsInner.Add(integerSearchRight3);

				FirstOfSearch integerValueFO = new FirstOfSearch("integerValueFO", fieldsInner);
				((SearchField)integerValueFO).SearchZone = integerZone1;

				// name, keypart, valuepart
				KeyValueSearch amountSearchKVRight = new KeyValueSearch("amountSearchKVRight", (SearchField)phraseSearch, (SearchField)amountWithKVGap);
				KeyValueSearch integerSearchKVRight = new KeyValueSearch("integerSearchKVRight", (SearchField)phraseSearch, (SearchField)integerValueFO);

				expenseSearchFields.Add(amountSearchKVRight);
				expenseSearchFields.Add(integerSearchKVRight);
			}

			// create container and execute
			FirstOfSearch expenseSearch = new FirstOfSearch("expenseSearch", expenseSearchFields);
			var expenseSearchResults = ((SearchField)expenseSearch).search((OcrPage)ocrPage);
			foreach (SearchResult expenseResult in expenseSearchResults)
			{
				if (expenseResult.Value == "")
				{
					continue;
				}

				// Whole numbers gain ".00" here, so "12 34 567" turns into "1234567.00"; results
				// reading as zero are dropped.
				expenseResult.Value = formatAmount(expenseResult.Value);
				if (expenseResult.Value == "0.00")
				{
					continue;
				}

				// check if the amount was already detected
				bool rowItemFound = false;
				// A result is taken as already present when its amount zone overlaps an existing
				// amount, or its phrase zone overlaps an existing qualifier cell. Rows added in
				// this loop are not in existingRows, so they are not compared.
				foreach (TableRow row in existingRows)
				{
					IField fld = row.Fields["ItemAmount"];
					if (fld != null)
					{
						if (fld.Zone.IntersectsWith(expenseResult.Zone))
						{
							rowItemFound = true;
							break;
						}
					}
					IField costType = row.Fields[qualifierCellName];
					if ((expenseResult.key != null) && (costType != null))
					{
						if (costType.Zone.IntersectsWith(expenseResult.key.Zone))
						{
							rowItemFound = true;
							break;
						}
					}
				}

				if (!rowItemFound)
				{
					// create Fields
					Common.Field rowItemAmount = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, "ItemAmount", (string)expenseResult.Value, expenseResult.Zone);
					// Each new field gets its own clone of the image source, so the fields do not
					// share one source node.
					rowItemAmount.Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());
					TableRow rowItem = new TableRow(((DataNode)InvoiceItems).OwnerDataPool);
					((Common.Field)rowItem).Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());

					InvoiceItems.Rows.Add(rowItem);
					((Common.Field)rowItem).Fields.Add(rowItemAmount);
					((Common.Field)rowItem).Zone = rowItemAmount.Zone;

					// Without a key the row holds only ItemAmount, with its zone as the row zone.
					if (expenseResult.key != null)
					{
						var qualifierText = qualifierFromPhrase(expenseResult.key.Value, expensePhrases);

						Common.Field rowItemText = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, qualifierCellName, qualifierText, expenseResult.key.Zone);
						rowItemText.Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());
						((Common.Field)rowItem).Fields.Add(rowItemText);

						// The description keeps the raw phrase text, while ItemText is a copy of
						// the qualifier cell renamed, so both carry the mapped qualifier value.
						Common.Field rowItemDescription = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, "ItemDescription", expenseResult.key.Value, expenseResult.key.Zone);
						rowItemDescription.Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());
						((Common.Field)rowItem).Fields.Add(rowItemDescription);

						Common.Field rowItemText2 = (Common.Field)((DataNode)rowItemText).Clone();
						((DataNode)rowItemText2).Rename("ItemText");
						((Common.Field)rowItem).Fields.Add(rowItemText2);

						// The row zone is widened to cover both the amount and the phrase.
						if (expenseResult.key.Zone != Rectangle.Empty)
						{
							if (((Common.Field)rowItem).Zone != Rectangle.Empty)
							{
								((Common.Field)rowItem).Zone = Rectangle.Union(((Common.Field)rowItem).Zone, expenseResult.key.Zone);
							}
							else
							{
								((Common.Field)rowItem).Zone = expenseResult.key.Zone;
							}
						}

						Common.Field rowItemType = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, "ItemType", "simple");
						rowItemType.Zone = expenseResult.key.Zone;
						rowItemType.Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());
						((Common.Field)rowItem).Fields.Add(rowItemType);

						// New rows are typed "simple" and marked "unconfirmed"; filterByQualifier
						// does not remove either value.
						Common.Field rowItemState = new Common.Field(((DataNode)InvoiceItems).OwnerDataPool, "ItemState", "unconfirmed");
						rowItemState.Zone = expenseResult.key.Zone;
						rowItemState.Sources.Add((Common.Source)(Common.ImageSource)((DataNode)allItemsImage).Clone());
						((Common.Field)rowItem).Fields.Add(rowItemState);
					}
				}
			}
		}

		/// <summary>
		/// Only drops the references held by this instance; none of the objects is closed or
		/// disposed here.
		/// </summary>
		public void Dispose()
		{
			configuration = null;
			RDA_project = null;
			VendorsTable = null;
			RecipientsTable = null;
			PositionsTable = null;
			PositionDetailsTable = null;
			DBconnection = null;
			ArchiveDocumentType_to_CompanyCode = null;
			ArchiveDocumentType_to_SapSystem = null;
			invoiceParameter = null;
			Country2CultureName = null;
			DB_SingleSystem = null;
			DB_CCs = null;
			jobClass = null;
			VendorDate = null;
		}

		#endregion

		#region private variables

		/// <summary>
		/// One tracer for the class, shared by all instances.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcVerification));

		static string[] rupeeArray = { "Rs", "RS", "INR" };
		/// <summary>
		/// Currency markers copied into a list once, when the class is initialised.
		/// </summary>
		static List<string> rupeePhrases = new List<string>(rupeeArray);

		/// <summary>
		/// Both lookup tables start empty here and are shared by all instances, being static.
		/// </summary>
		private static Dictionary<string, string> chineseSecretCodeReplaces = new Dictionary<string, string>();
		private static Dictionary<string, string> chineseNumberReplaces = new Dictionary<string, string>();
		#endregion
	}
}
