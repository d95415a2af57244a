/*
 * Validates the invoice properties dialog and writes its values into the channel strategy, the
 * project colors and the project descriptor. The OK handler checks one condition after another. On
 * the first failure it opens the offending page in the menu tree, shows a warning and returns, and
 * only a full pass ends in ProjectManager.Instance.Save, DialogResult.OK and Close. Two helpers
 * scan the six script editors in a fixed order and report the first one whose label matches. The
 * other handlers edit the list boxes for emails, order number ranges, regular expressions and VAT
 * rates through small modal dialogs, sharing VatRateListBox to reach the active VAT list. The
 * toggle methods keep dependent controls enabled in step with their parent check boxes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.Globalization;
using System.Xml;
using System.Resources;


using DrabeTix.Data.Xml.Design;
using DalmeVia.Common;
using DrabeTix.Runtime.Design;

namespace DalmeVia.Common
{
	public partial class InvoicePropertiesDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each early return leaves the dialog open for correction, but values copied into
		/// channelStrategy or Channel.Strategy before that return stay there.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// When bobStrategy is set, each output field's AutomationProperties.Practice is cast
			// to BobParams and checked, and any exception is treated as a validation failure for
			// that field.
			if (bobStrategy != null)
			{
				OutputField field = null;
				try
				{
					foreach (OutputField outputField in Channel.OutputFields)
					{
						// Assigning field inside the expression records the current field before
						// CheckParameters can throw, so the catch navigates to the field that
						// failed.
						BobParams param = (BobParams)(field = outputField).AutomationProperties.Practice;
						param.CheckParameters();
					}
				}
				catch (Exception exc)
				{
					// Custom and predefined fields sit under different branches of the menu tree,
					// so IsCustomField picks the path to open.
					if (field.DataSourceField.IsCustomField)
						MenuTreeNodeSelect("Fields\\Custom Fields\\" + field.Name);
					else 
						MenuTreeNodeSelect("Fields\\Predefined Fields\\" + field.Name);
					Helper.ShowWarning(exc.Message);
					return;
				}
			}

			// OkActions runs before any of the VAT and later checks, so it has run even when one
			// of them then returns.
			outputChannelDialog.OkActions();
			// Only the first output channel is inspected, and the as-cast gives null for other
			// strategy types, which switches off the single-list VAT check below.
			InvoiceDocumentTypeStrategy accountsPayableStrategy = project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;

			if (regionalVatRates)
			{
				// Each regional list is required only up to the number of sets in
				// VatRatesRegional. For example, with three sets, lists 1 to 3 must be non-empty
				// and lists 4 and 5 are ignored.
				if (channelStrategy.VatRatesRegional.Count > 0 && lbVatRates1.Items.Count == 0 ||
					channelStrategy.VatRatesRegional.Count > 1 && lbVatRates2.Items.Count == 0 ||
					channelStrategy.VatRatesRegional.Count > 2 && lbVatRates3.Items.Count == 0 ||
					channelStrategy.VatRatesRegional.Count > 3 && lbVatRates4.Items.Count == 0 ||
					channelStrategy.VatRatesRegional.Count > 4 && lbVatRates5.Items.Count == 0)
				{
					MenuTreeNodeSelect("Fields\\Predefined Fields\\Amounts\\VAT Rates");
					// The first empty list by position decides which tab is shown, and tabPage12
					// is the fallback once lists 1 to 4 all hold rates.
					if (lbVatRates1.Items.Count == 0)
						tabControl2.SelectedTab = tabPage8;
					else if (lbVatRates2.Items.Count == 0)
						tabControl2.SelectedTab = tabPage9;
					else if (lbVatRates3.Items.Count == 0)
						tabControl2.SelectedTab = tabPage10;
					else if (lbVatRates4.Items.Count == 0)
						tabControl2.SelectedTab = tabPage11;
					else
						tabControl2.SelectedTab = tabPage12;
					Helper.ShowWarning(Common.Properties.Resources.PleaseEnterAValidVatRate);
					return;
				}
			}
			else
			{
				// With a single list, an empty list blocks saving only for an
				// InvoiceDocumentTypeStrategy channel whose country culture is not en-US.
				if (accountsPayableStrategy != null && lbVatRates.Items.Count == 0 && Channel.Strategy.Country.CountryCulture != "en-US" && !regionalVatRates)
				{
					MenuTreeNodeSelect("Fields\\Predefined Fields\\Amounts\\VAT Rates");
					Helper.ShowWarning(Common.Properties.Resources.PleaseEnterAValidVatRate);
					return;
				}
			}


			// Check supplies its own message through Message, and a null control skips this check.
			if (companyCodesControl != null && !companyCodesControl.Check())
			{
				Helper.ShowWarning(companyCodesControl.Message);
				return;
			}

			if (channelStrategy != null)
			{
                if (cbBarcodeContent.Checked && tbBarcodeContent.Text.Length == 0)
                {
                    Helper.ShowWarning("Please enter the barcode content or clear the check box.");
                    return;
                }
                if (cbSeparationPhrase.Checked && channelStrategy.SeparationPhraseList.Count == 0)
                {
                    Helper.ShowWarning("Please enter a phrase or clear the check box.");
                    return;
                }
                // This runs whether or not cbBarcodeContent is ticked, so text left in the box
                // must pass even when the option is off.
                if (!BarcodeContentIsLegal(tbBarcodeContent.Text))
                {
                    Helper.ShowWarning("Symbols of barcode content must be either alphanumeric, \"-\" or \"_\". The wildcard symbol \".*\" is also possible at the end. No other syntax is allowed.");
                    return;
                }
                channelStrategy.SeparatorBarCodeContent = tbBarcodeContent.Text;
                channelStrategy.SeparatorBarCodeContentEnabled = cbBarcodeContent.Checked;
                channelStrategy.SeparationPhraseEnabled = cbSeparationPhrase.Checked;

				channelStrategy.AllowTrainingForUsers = cbTrainingForUsers.Checked;
				channelStrategy.AllowRejectForUsers = cbAllowRejectForUsers.Checked;
				// NumericUpDown.Value is decimal, so the int cast drops any fractional part.
				channelStrategy.MaxPages = (int) numericUpDown1.Value;
				channelStrategy.MaxARTSampleCount = (int) numericUpDown2.Value;

				// The combo box's selected text is matched against each type's DisplayName. If
				// nothing matches, SeparatorBarCode keeps its previous value.
				foreach (SeparatorBarcodeType type in SeparatorBarcodeType.GetAll())
				{
					if (type.DisplayName == (string) cbSeparatorBarCode.SelectedItem)
					{
						channelStrategy.SeparatorBarCode = type;
						break;
					}
				}

				// Clearing and refilling from the list box makes removals made in the dialog reach
				// the strategy.
				channelStrategy.RequestorEmails.Clear();

				foreach (string email in lbEmails.Items)
					channelStrategy.RequestorEmails.Add(email);

				channelStrategy.ExtractTable = cbEnableExtractTableData.Checked;
				channelStrategy.LineItemExpenses = cbLineItemExpenses.Checked;			
				channelStrategy.LineItemVatAmount = cbLineItemVatAmount.Checked;		
				channelStrategy.CustomizedQualifying = cbLineItemsQualifier.Checked;
				channelStrategy.CheckTableAgainstDownload = cbCheckLineItemsAgainstDownload.Checked;
				channelStrategy.ItemNumSecureNumCheck = cbItemNumSecureNumCheck.Checked;
				channelStrategy.SecKeyword = cbSecureKey.Checked;
				channelStrategy.SecKeyText = txtSecKey.Text;

				// The stored flag is the inverse of the check box state.
				channelStrategy.MappingOnlyWithReadPONumbers = !cbMapOnlyWithReadPONumbers.Checked;
				// The single tolerance value and the single percent radio button are written to
				// all three tolerances: amount, unit price and quantity.
				channelStrategy.MappingAmountTolerance = numMappingTolerance.Value;
				channelStrategy.MappingUnitPriceTolerance = numMappingTolerance.Value;
				channelStrategy.MappingQuantityTolerance = numMappingTolerance.Value;
				channelStrategy.MappingAmountTolerancePercent = rbAmountPercent.Checked;
				channelStrategy.MappingUnitPriceTolerancePercent = rbAmountPercent.Checked;
				channelStrategy.MappingQuantityTolerancePercent = rbAmountPercent.Checked;
				
				channelStrategy.CheckOrderNumberAgainstDownload = cbCheckOrderNumberAgainstDownload.Checked;
				channelStrategy.UsePO4VendID = cbUsePO4VendID.Checked;
				channelStrategy.UseRegExp = cbUseRegularExpression.Checked;

				// Regex mode needs at least one entry in lbOrderRegExp, and range mode needs at
				// least one range. Only after this check are both collections rebuilt.
				if (cbUseRegularExpression.Checked && lbOrderRegExp.Items.Count == 0)
				{
					MenuTreeNodeSelect("Fields\\Predefined Fields\\PONumbers");
					Helper.ShowWarning(Common.Properties.Resources.NoRegExpForPO);
					return;
				}
				else if (!cbUseRegularExpression.Checked && lbOrderNumbers.Items.Count == 0)
				{
					MenuTreeNodeSelect("Fields\\Predefined Fields\\PONumbers");
					Helper.ShowWarning(Common.Properties.Resources.NoRangeForPO);
					return;
				}
				else
				{
					#region regular expression
					// Both collections are refilled from both list boxes, so the entries of the
					// inactive mode are kept too.
					channelStrategy.OrderNumberRanges.Clear();
					channelStrategy.OrderNumberRegExp.Clear();
					foreach (string regExp in lbOrderRegExp.Items)
						channelStrategy.OrderNumberRegExp.Add(regExp.Replace(Environment.NewLine, "USER_NEWLINE"));
					foreach (NumberRange range in lbOrderNumbers.Items)
						channelStrategy.OrderNumberRanges.Add(range);
					#endregion
				}

				channelStrategy.VatRates.Clear();
				foreach (decimal vatRate in lbVatRates.Items)
					channelStrategy.VatRates.Add(vatRate);

				// Regional sets are filled by position: set i takes the rates of lbVatRates(i+1),
				// and its tab caption is reset from VatRatesNames[i]. Any set past the fifth is
				// cleared by the Clear above and, since no case matches it, stays empty.
				if (channelStrategy.HasRegionalVatRates)
				{
					int i = 0;
					foreach (List<decimal> listOfDecimals in channelStrategy.VatRatesRegional)
					{
						listOfDecimals.Clear();
						switch (i)
						{
							case 0:
								tabPage8.Text = channelStrategy.VatRatesNames[i];
								foreach (decimal vatRate in lbVatRates1.Items)
									listOfDecimals.Add(vatRate);
								break;
							case 1:
								tabPage9.Text = channelStrategy.VatRatesNames[i];
								foreach (decimal vatRate in lbVatRates2.Items)
									listOfDecimals.Add(vatRate);
								break;
							case 2:
								tabPage10.Text = channelStrategy.VatRatesNames[i];
								foreach (decimal vatRate in lbVatRates3.Items)
									listOfDecimals.Add(vatRate);
								break;
							case 3:
								tabPage11.Text = channelStrategy.VatRatesNames[i];
								foreach (decimal vatRate in lbVatRates4.Items)
									listOfDecimals.Add(vatRate);
								break;
							case 4:
								tabPage12.Text = channelStrategy.VatRatesNames[i];
								foreach (decimal vatRate in lbVatRates5.Items)
									listOfDecimals.Add(vatRate);
								break;
						}
						++i;
					}
				}

				// The security protocol chosen in the archive document types control is stored on
				// baseAppStrategy, not on channelStrategy.
				baseAppStrategy.SecurityProtocolType = archiveDocumentTypesControl.SecurityProtocolType;
				
				// The combined choice automaticInclPO is stored as two settings, automatic
				// detection plus UsePO4CC = true. Every other choice is stored unchanged with
				// UsePO4CC = false.
				if (companyCodesControl.CompanyCodeDetection == CompanyCodeDetectionType.automaticInclPO)
				{
					channelStrategy.UsePO4CC = true;
					channelStrategy.CompanyCodeDetection = CompanyCodeDetectionType.automatic;
				}
				else
				{	
					channelStrategy.UsePO4CC = false;
					channelStrategy.CompanyCodeDetection = companyCodesControl.CompanyCodeDetection;
				}
				channelStrategy.DefaultCompanyCode = companyCodesControl.DefaultCompanyCode;
				channelStrategy.DefaultSAPSystem = companyCodesControl.DefaultSapSystem;
				channelStrategy.IgnoreCCAtVendor = cbIgnoreCCAtVendor.Checked;

				// An empty credit memo phrase list blocks saving, and phrases and exclusions are
				// copied only once it is non-empty.
				if (creditPhraseList.PhrasesEmpty)
				{
					Helper.ShowWarning(Common.Properties.Resources.CreditMemoListEmpty);
					return;
				}
				channelStrategy.PhraseList = creditPhraseList.ViewToModel_Phrases();
				channelStrategy.ExclusionList = creditPhraseList.ViewToModel_ExclusionPhrases();
			}

			// index is the position in lstParseCultureList where the display culture must stand: 0
			// normally, 1 for pl-PL, sv-SE and hu-HU.
			int index = 0;

			// A negative SelectedIndex means no display culture has been chosen.
			if (cmbDisplayCulture.SelectedIndex < 0)
			{
				MessageBox.Show("You have not set the display culture\nYou have to set a valid culture",
					Common.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				MenuTreeNodeSelect("Fields\\Display Culture");
				cmbDisplayCulture.Focus();
				return;
			}
			if (DisplayCulture == "pl-PL" || DisplayCulture == "sv-SE" || DisplayCulture == "hu-HU")
				index = 1;
			// When the entry at index is not the display culture, the user decides what happens.
			// Cancel aborts, Yes moves or inserts the culture at index, and No continues with the
			// list unchanged.
			if (DisplayCulture != ((CountryDisplayItem) lstParseCultureList.Items[index]).CountryCulture)
			{
				MenuTreeNodeSelect("Fields\\Sending Countries");
				lstParseCultureList.Focus();
				switch (MessageBox.Show(Common.Properties.Resources.CultureListInvalid,
					Common.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
				{
					case DialogResult.Cancel: return;
					case DialogResult.Yes:
                        // Example: display culture sv-SE gives index 1. With the list [de-DE,
                        // en-GB, sv-SE], the loop finds sv-SE at 2, removes it and inserts it at
                        // 1, giving [de-DE, sv-SE, en-GB].
                        int i = 0;
                        for (; i < lstParseCultureList.Items.Count; ++i)
                        {
                            if (DisplayCulture == ((CountryDisplayItem)lstParseCultureList.Items[i]).CountryCulture)
                            {
                                CountryDisplayItem displayItem = (CountryDisplayItem)lstParseCultureList.Items[i];
                                lstParseCultureList.Items.RemoveAt(i);
                                lstParseCultureList.Items.Insert(index, displayItem);
                                break;
                            }
                        }
                        // i equals Count only if the loop ended without a break, that is, the
                        // culture is not in the list. A new entry named from
                        // CultureInfo.EnglishName is then inserted at index.
                        if (i == lstParseCultureList.Items.Count)
						{
							CountryDisplayItem displayItem = new CountryDisplayItem(
								new CultureInfo(DisplayCulture).EnglishName,
								DisplayCulture);
							lstParseCultureList.Items.Insert(index, displayItem);
						}
						break;
				}
			}

			Channel.Strategy.DisplayCulture = DisplayCulture;
			Channel.Strategy.Country.Windows = DisplayCulture;
			// Cultures becomes the list's cultures joined by single spaces. With the list above it
			// reads "de-DE sv-SE en-GB" after Substring drops the trailing space, which requires
			// the list to hold at least one entry.
			Channel.Strategy.Cultures = "";
			foreach (CountryDisplayItem displayItem in lstParseCultureList.Items)
				Channel.Strategy.Cultures += displayItem.CountryCulture + " ";
			Channel.Strategy.Cultures =
				Channel.Strategy.Cultures.Substring(0, Channel.Strategy.Cultures.Length - 1);

			if (channelStrategy != null)
			{
				channelStrategy.DeliverZugferd = checkBox4.Checked;
				channelStrategy.DeliverSignatures = checkBox1.Checked;
				channelStrategy.SkipPage = checkBox_SkipPage.Checked;
				channelStrategy.ShowImagesAfterStop = checkBoxImagesAfterStop.Checked;
				channelStrategy.AutomaticAttachmentSeparation = checkBoxStopAttachment.Checked;
				channelStrategy.MinSkipPageChars1 = (int) numericUpDown_MinSkipPageChars1.Value;
				channelStrategy.MinSkipPageChars2 = (int) numericUpDown_MinSkipPageChars2.Value;
				channelStrategy.MinAlphaCharsPercent = (int) numericUpDown_MinAlphaCharsPercent.Value;

				// A non-empty error text opens the InvoiceItems page. It then climbs the parent
				// chain from expenses to the nearest TabControl, remembers the child just below it
				// and selects that page. OK continues and Cancel aborts.
				string errorText = expenses.savePhraseList(channelStrategy.ExpensePhrases, channelStrategy.ExpenseFilter);
				if (!string.IsNullOrEmpty(errorText))
				{
					MenuTreeNodeSelect("Fields\\Predefined Fields\\InvoiceItems");
					Control control = expenses, subtab = null;
					while (!(control is TabControl))
					{
						subtab = control;
						control = control.Parent;
					}
					if (subtab != null && control != null)
						((TabControl) control).SelectedTab = (TabPage)subtab;
					if(MessageBox.Show("There is a empty expense phrase key.\nThis key will automatically removed.", "Invoice items expense phrases",
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
						return;
				}

				amountphrases.savePhraseList(channelStrategy.AmountPhrases, channelStrategy.AmountFilter);

				// Each translation control saves its table under its dictionary key.
				foreach(KeyValuePair<string, WordTranslationControl> element in wtclist)
				{
					element.Value.saveTable(element.Key, channelStrategy);
				}

				// Currencies are rebuilt only from rows marked Used, and ISO codes for which
				// Currency.GetCurrency returns null are skipped.
				channelStrategy.Country.Currencies.Clear();
				foreach (WordTranslation item in currencies.WordTranslationCollection.Collection)
				{
					if (item.Used)
					{
						Currency currency = Currency.GetCurrency(item.ISO);
						if (currency != null)
							channelStrategy.Country.Currencies.Add(currency);
					}
				}

				// Norm fields are saved here with ParseCultureList, and again below with the
				// Cultures string when bobStrategy is null.
				normFields.saveConfigurationXml(ParseCultureList);

				channelStrategy.CustomForms = cbCustomForms.Checked;
				channelStrategy.CustomFreeForms = cbCustomFreeForms.Checked;

				channelStrategy.DependenciesCC(Channel);
			}

			// The dictionary read from GroupColors is assigned back, so the updated colors pass
			// through the GroupColors setter.
			Dictionary<BusinessFieldGroup, Color> colors = project.GroupColors;
			colors[BusinessFieldGroup.Vendor] = cfgc1.VendorGroupColor;
			colors[BusinessFieldGroup.Table] = cfgc1.TableGroupColor;
			colors[BusinessFieldGroup.Standard] = cfgc1.StandardGroupColor;
			colors[BusinessFieldGroup.Shipto] = cfgc1.ShipToGroupColor;
			colors[BusinessFieldGroup.SelectedRow] = cfgc1.SelectedTableRowColor;
			colors[BusinessFieldGroup.SelectedOk] = cfgc1.SelectedFieldOkColor;
			colors[BusinessFieldGroup.SelectedError] = cfgc1.SelectedFieldErrorColor;
			colors[BusinessFieldGroup.Remitto] = cfgc1.RemitToGroupColor;
			colors[BusinessFieldGroup.Recipient] = cfgc1.CompanyCodeGroupColor;
			colors[BusinessFieldGroup.Amount] = cfgc1.AmountGroupColor;
			project.GroupColors = colors;

			project.Descriptor.Name = txtName.Text;
			project.Descriptor.Description = txtDescription.Text;
			// Stamps the descriptor with the Windows user name, the local short date and time, and
			// the machine name.
			project.Descriptor.Modification = string.Format(
				"Modified by {0} at {1} {2} on {3}.",
				Environment.UserName, DateTime.Now.ToShortDateString(),
				DateTime.Now.ToShortTimeString(), Environment.MachineName);

			// The script checks run after the fields above have been written, so a failed check
			// leaves those changes in memory while Save is not reached.
			string tabPageScriptName = CheckCompileErrorsOfAllScripts();
			if (tabPageScriptName != null)
			{
				MenuTreeNodeSelect("Advanced\\Scripting\\" + tabPageScriptName);
				MessageBox.Show("The Script " + tabPageScriptName + " has a compile error.\nPlease fix it first.",
					Common.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Pending compile requests are checked only once no script has a compile error, so an
			// error is reported first.
			tabPageScriptName = CheckCompileRequestsOfAllScripts();
			if (tabPageScriptName != null)
			{
				MenuTreeNodeSelect("Advanced\\Scripting\\" + tabPageScriptName);
				MessageBox.Show("There are modifications at the Script " + tabPageScriptName + ".\nPlease compile it.",
					Common.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Without bobStrategy the norm fields are saved as configuration XML. With it,
			// Channel.NormFieldComponents is reset to an empty components document and rebuilt
			// field by field.
			if (bobStrategy == null)
				normFields.saveConfigurationXml(Channel.Strategy.Cultures);
			else
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><components></components>");
				Channel.NormFieldComponents = document;
				foreach (NormField dataSourceField in normFields.NormFieldList)
				{
					// Each name of a norm field is looked up in the channel's data source. A found
					// field updates the norm field through a new OutputField, and a name with no
					// data source field is removed from the norm field.
					if (dataSourceField.FieldCount > 0)
						foreach (string name in dataSourceField.FieldNames)
						{
							DataSourceField field = Channel.DataSource.GetField(name);
							if (field != null)
								new OutputField(field).UpdateNormfield(normFields, dataSourceField);
							else
								dataSourceField.Remove(name);
						}
				}

				// Norm fields that hold no field names are passed to the channel as a whole.
				foreach (NormField dataSourceField in normFields.NormFieldList)
				{
					if (dataSourceField.FieldCount == 0)
						Channel.UpdateNormfield(dataSourceField);
				}
			}

			// The cast expects ApplicationStrategy to be an InvoiceApplicationStrategy whenever
			// needPWCompatibility is set.
			if (project.needPWCompatibility)
				((InvoiceApplicationStrategy) project.ApplicationStrategy).UpdatePasswdInHotSpot(project.Descriptor);

			// Saving comes before setting DialogResult and closing, so the caller sees OK only
			// after Save has returned.
			ProjectManager.Instance.Save();

			DialogResult = DialogResult.OK;

			Close();
		}

		/// <summary>
		/// Prüft, ob Scripts nicht-compilierbar sind und gibt den Namen des entsprechenden TabPages zurück.
		/// </summary>
		/// <returns>Name des TabPages mit dem nicht-compilierbaren Script - oder null wenn alle Scripts compilierbar sind.</returns>
		private string CheckCompileErrorsOfAllScripts()
		{
			string tabPageScriptName = null;

			// The order decides which tab is reported when several scripts fail: custom extraction
			// is checked first and pool loaded last.
			if (sccCustomExtraction.CompileError)
				tabPageScriptName = sccCustomExtraction.ScriptHost.Label;
			else if (sccDataExtraction.CompileError)
				tabPageScriptName = sccDataExtraction.ScriptHost.Label;
			else if (sccValidationFieldChanged.CompileError)
				tabPageScriptName = sccValidationFieldChanged.ScriptHost.Label;
			else if (sccValidationFieldDeactivated.CompileError)
				tabPageScriptName = sccValidationFieldDeactivated.ScriptHost.Label;
			else if (sccValidationPoolClosing.CompileError)
				tabPageScriptName = sccValidationPoolClosing.ScriptHost.Label;
			else if (sccValidationPoolLoaded.CompileError)
				tabPageScriptName = sccValidationPoolLoaded.ScriptHost.Label;
			return tabPageScriptName;
		}

		private string CheckCompileRequestsOfAllScripts()
		{
			string tabPageScriptName = null;

			// Uses the same order as CheckCompileErrorsOfAllScripts, but tests RequestToCompile
			// and returns null when no script asks to be compiled.
			if (sccCustomExtraction.RequestToCompile)
				tabPageScriptName = sccCustomExtraction.ScriptHost.Label;
			else if (sccDataExtraction.RequestToCompile)
				tabPageScriptName = sccDataExtraction.ScriptHost.Label;
			else if (sccValidationFieldChanged.RequestToCompile)
				tabPageScriptName = sccValidationFieldChanged.ScriptHost.Label;
			else if (sccValidationFieldDeactivated.RequestToCompile)
				tabPageScriptName = sccValidationFieldDeactivated.ScriptHost.Label;
			else if (sccValidationPoolClosing.RequestToCompile)
				tabPageScriptName = sccValidationPoolClosing.ScriptHost.Label;
			else if (sccValidationPoolLoaded.RequestToCompile)
				tabPageScriptName = sccValidationPoolLoaded.ScriptHost.Label;
			return tabPageScriptName;
		}

		/// <summary>
		/// Adds whatever EmailDialog returns, with no check for duplicates here.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			EmailDialog dialog = new EmailDialog();
			if (dialog.ShowDialog() == DialogResult.OK)
				lbEmails.Items.Add(dialog.Email);
		}

		/// <summary>
		/// Only the first selected email is edited, and the result is written back at
		/// SelectedIndex.
		/// </summary>
		private void btnEditEmail_Click(object sender, EventArgs e)
		{
			if (lbEmails.SelectedItems.Count == 0)
				return;
			EmailDialog dialog = new EmailDialog();
			dialog.Email = (string) lbEmails.SelectedItems[0];
			if (dialog.ShowDialog() == DialogResult.OK)
				lbEmails.Items[lbEmails.SelectedIndex] = dialog.Email;
		}

		private void btnRemoveEmail_Click(object sender, EventArgs e)
		{
			if (lbEmails.SelectedItems.Count == 0)
				return;
			lbEmails.Items.Remove(lbEmails.SelectedItems[0]);
		}

		/// <summary>
		/// After adding a range, showListView refreshes the view for the current regex mode.
		/// </summary>
		private void btnAddOrderNumber_Click(object sender, EventArgs e)
		{
				NumberRangeDialog dialog = new NumberRangeDialog();
				if (dialog.ShowDialog() == DialogResult.OK)
					lbOrderNumbers.Items.Add(dialog.NumberRange);
			showListView(cbUseRegularExpression.Checked);
		}

		/// <summary>
		/// In regional mode the list is chosen by the Name of the selected tab, and null is
		/// returned if that name matches none of the five tabs.
		/// </summary>
		private ListBox VatRateListBox
		{
			get
			{
				ListBox listBox = null;
				if (regionalVatRates)
				{
					switch (tabControl2.SelectedTab.Name)
					{
						case "tabPage8": listBox = lbVatRates1; break;
						case "tabPage9": listBox = lbVatRates2; break;
						case "tabPage10": listBox = lbVatRates3; break;
						case "tabPage11": listBox = lbVatRates4; break;
						case "tabPage12": listBox = lbVatRates5; break;
					}
				}
				else
					listBox = lbVatRates;
				return listBox;
			}
		}

		private void btnAddVatRate_Click(object sender, EventArgs e)
		{
			// dialogState is 2 by default and 3 when the selected tab caption is QST or TCS. It is
			// passed with the country culture to VatRateDialog.
			int dialogState = 2;
			if(tabControl2.SelectedTab != null)
			{
				if(tabControl2.SelectedTab.Text == "QST" || tabControl2.SelectedTab.Text == "TCS")
					dialogState = 3;
			}
			VatRateDialog dialog = new VatRateDialog(channelStrategy.Country.CountryCulture, dialogState);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// A rate equal to one already in the active list is rejected with a warning, so
				// the list does not receive it twice.
				if(doubledVatRate(dialog.VatRate,VatRateListBox))
				{
					MessageBox.Show(Common.Properties.Resources.DoubleDefinedVatRate, Common.Properties.Resources.VatRate, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				VatRateListBox.Items.Add(dialog.VatRate);
			}
		}

		/// <summary>
		/// In regex mode lbOrderRegExp holds three entries by position: 0 the expression, 1 the
		/// output groups, 2 the test text. lbOrderRegExpView shows only the expression.
		/// </summary>
		private void btnEditOrderNumber_Click(object sender, EventArgs e)
		{
			if (cbUseRegularExpression.Checked)
			{
				RegularExpressionDialog dialog = new RegularExpressionDialog();
				if (lbOrderRegExp.Items.Count != 0)
				{
					dialog.txtRegularExpression.Text = lbOrderRegExp.Items[0].ToString();
					dialog.txtOutputGroups.Text = lbOrderRegExp.Items[1].ToString();
					dialog.txtTextToTest.Text = lbOrderRegExp.Items[2].ToString();
				}
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					if (lbOrderRegExp.Items.Count != 0)
					{
						lbOrderRegExp.Items[0] = dialog.txtRegularExpression.Text;
						lbOrderRegExpView.Items[0] = dialog.txtRegularExpression.Text;
						lbOrderRegExp.Items[1] = dialog.txtOutputGroups.Text;
						lbOrderRegExp.Items[2] = dialog.txtTextToTest.Text;
					}
					else
					{
						// Adding in this order builds the three-slot layout that the edit branch
						// above reads by index.
						lbOrderRegExp.Items.Add(dialog.txtRegularExpression.Text);
						lbOrderRegExpView.Items.Add(dialog.txtRegularExpression.Text);
						lbOrderRegExp.Items.Add(dialog.txtOutputGroups.Text);
						lbOrderRegExp.Items.Add(dialog.txtTextToTest.Text);
					}
				}
			}
			else
			{
				// In range mode only the first selected range is edited, and it is written back at
				// SelectedIndex.
				if (lbOrderNumbers.SelectedItems.Count == 0)
					return;
				NumberRangeDialog dialog = new NumberRangeDialog();
				dialog.NumberRange = (NumberRange)lbOrderNumbers.SelectedItems[0];
				if (dialog.ShowDialog() == DialogResult.OK)
					lbOrderNumbers.Items[lbOrderNumbers.SelectedIndex] = dialog.NumberRange;
			}
		}

		/// <summary>
		/// Each item is unboxed as decimal and compared with ==, which ignores scale, so 7.0 and
		/// 7.00 count as the same rate.
		/// </summary>
		private bool doubledVatRate(decimal checkVal, ListBox list)
		{
			foreach (object item in VatRateListBox.Items)
			{
				if ((decimal)item == checkVal)
				{
					return true;
				}
			}
			return false;
		}

		private void btnEditVatRate_Click(object sender, EventArgs e)
		{
			ListBox list = VatRateListBox;
			if (list.SelectedItems.Count > 0)
			{
				int dialogState = 2;
				if(tabControl2.SelectedTab != null)
				{
					if(tabControl2.SelectedTab.Text == "QST" || tabControl2.SelectedTab.Text == "TCS")
						dialogState = 3;
				}
				// The index is captured before the dialog opens so the result replaces the same
				// slot.
				int itemIndex = list.SelectedIndex;
				VatRateDialog dialog = new VatRateDialog(channelStrategy.Country.CountryCulture,dialogState);
				dialog.VatRate = (decimal)list.SelectedItems[0];
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					if(doubledVatRate(dialog.VatRate,list))
					{
						MessageBox.Show(Common.Properties.Resources.DoubleDefinedVatRate, Common.Properties.Resources.VatRate, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
					list.Items[itemIndex] = dialog.VatRate;
				}
			}
		}

		/// <summary>
		/// Removes the first selected range and refreshes the view for the current mode.
		/// </summary>
		private void btnRemoveOrderNumber_Click(object sender, EventArgs e)
		{
			if (lbOrderNumbers.SelectedItems.Count == 0)
				return;
			lbOrderNumbers.Items.Remove(lbOrderNumbers.SelectedItems[0]);
			showListView(cbUseRegularExpression.Checked);
			}

		private void btnRemoveVatRate_Click(object sender, EventArgs e)
		{
			// Removes from whichever VAT list VatRateListBox reports for the current tab.
			ListBox list = VatRateListBox;
			if (list.SelectedItems.Count == 0)
				return;
			list.Items.RemoveAt(list.SelectedIndex);
		}

		/// <summary>
		/// The company code list is refilled each time tabPage3 is selected.
		/// </summary>
		private void tabControl1_Selected(object sender, TabControlEventArgs e)
		{
			if (e.TabPage.Name == "tabPage3")
				companyCodesControl.FillListBoxCC();
		}

		/// <summary>
		/// Switches between the single VAT list and the tabbed regional lists. For base culture
		/// en-CA or en-IN, tabPage12 is removed from tabControl2 rather than hidden.
		/// </summary>
		private void selectVatRates()
		{
			if (regionalVatRates)
			{
				lbVatRates.Visible = false;
				tabControl2.Visible = true;
				tabPage8.Visible = true;
				tabPage9.Visible = true;
				tabPage10.Visible = true;
				tabPage11.Visible = true;
				if (Channel.Strategy.Country.BaseCulture == "en-CA" || Channel.Strategy.Country.BaseCulture == "en-IN")
					tabControl2.Controls.Remove(tabPage12);
				else
					tabPage12.Visible = true;
			}	
			else
			{
				lbVatRates.Visible = true;
				tabControl2.Visible = false;
				tabPage8.Visible = false;
				tabPage9.Visible = false;
				tabPage10.Visible = false;
				tabPage11.Visible = false;
				tabPage12.Visible = false;
			}
		}


		private void cbEnableExtractTableData_CheckedChanged(object sender, EventArgs e)
		{
			ToggleLineItemCheckBoxes();
		}

		/// <summary>
		/// Turning table extraction off unchecks and disables both dependent boxes, then runs their
		/// toggles so the change cascades. The order matters: toggleItemNumSecureNumCheck may
		/// uncheck cbSecureKey, which toggleSeckey then reads.
		/// </summary>
		private void ToggleLineItemCheckBoxes()
		{
			if (cbEnableExtractTableData.Checked)
			{
				cbCheckLineItemsAgainstDownload.Enabled = true;
				toggleCheckLineItemsAgainstDownload();

				cbItemNumSecureNumCheck.Enabled = true;
				toggleItemNumSecureNumCheck();
				toggleSeckey();
			}
			else
			{
				cbCheckLineItemsAgainstDownload.Enabled = false;
				cbCheckLineItemsAgainstDownload.Checked = false;
				toggleCheckLineItemsAgainstDownload();

				cbItemNumSecureNumCheck.Enabled = false;
				cbItemNumSecureNumCheck.Checked = false;
				toggleItemNumSecureNumCheck();
				toggleSeckey();
			}
		}

		/// <summary>
		/// The three skip-page inputs and their labels follow checkBox_SkipPage.
		/// </summary>
		private void ToggleCheckBox_SkipPage()
		{
			if (checkBox_SkipPage.Checked)
			{
				numericUpDown_MinSkipPageChars1.Enabled = true;
				numericUpDown_MinSkipPageChars2.Enabled = true;
				numericUpDown_MinAlphaCharsPercent.Enabled = true;
				label13.Enabled = true;
				label15.Enabled = true;
				label16.Enabled = true;
			}
			else
			{
				numericUpDown_MinSkipPageChars1.Enabled = false;
				numericUpDown_MinSkipPageChars2.Enabled = false;
				numericUpDown_MinAlphaCharsPercent.Enabled = false;
				label13.Enabled = false;
				label15.Enabled = false;
				label16.Enabled = false;
			}
		}

		/// <summary>
		/// The key text field is enabled only while both the secure key box and the item number
		/// check box are ticked.
		/// </summary>
		private void toggleSeckey()
		{
			if (cbSecureKey.Checked && cbItemNumSecureNumCheck.Checked)
			{
				txtSecKey.Enabled = true;
			}
			else
			{
				txtSecKey.Enabled = false;
			}
		}

		/// <summary>
		/// Unchecking cbSecureKey as it is disabled keeps a hidden true out of SecKeyword when OK
		/// is pressed.
		/// </summary>
		private void toggleItemNumSecureNumCheck()
		{
			if (cbItemNumSecureNumCheck.Checked && cbEnableExtractTableData.Checked)
			{
				cbSecureKey.Enabled = true;
			}
			else
			{
				cbSecureKey.Checked = false;
				cbSecureKey.Enabled = false;
			}
		}

		/// <summary>
		/// The mapping controls are usable only while both line-item checking and table extraction
		/// are on. groupBox3 and groupBox4 are hidden in both branches.
		/// </summary>
		private void toggleCheckLineItemsAgainstDownload()
		{
			if (cbCheckLineItemsAgainstDownload.Checked && cbEnableExtractTableData.Checked)
			{
				cbMapOnlyWithReadPONumbers.Enabled = true;
				cbLineItemExpenses.Enabled = true;
				cbLineItemVatAmount.Enabled = true;
				groupBox2.Enabled = true;
				numMappingTolerance.Enabled = true;
				rbAmountAbsolut.Enabled = true;
				rbAmountAbsolut.Enabled = true;
				groupBox3.Visible = false;
				numMappingUnitPriceTolerance.Enabled = true;
				rbUnitPriceAbsolut.Enabled = true;
				rbUnitPricePercent.Enabled = true;
				groupBox4.Visible = false;
				numMappingQuantityTolerance.Enabled = true;
				rbQuantityAbsolut.Enabled = true;
				rbQuantityPercent.Enabled = true;
			}
			else
			{
				// Unchecking before disabling keeps a disabled map-only box from carrying a
				// checked state into the saved setting.
				cbMapOnlyWithReadPONumbers.Checked = false;
				cbMapOnlyWithReadPONumbers.Enabled = false;
				cbLineItemExpenses.Enabled = false;
				cbLineItemVatAmount.Enabled = false;
				groupBox2.Enabled = false;
				numMappingTolerance.Enabled = false;
				rbAmountAbsolut.Enabled = false;
				rbAmountAbsolut.Enabled = false;
				groupBox3.Visible = false;
				numMappingUnitPriceTolerance.Enabled = false;
				rbUnitPriceAbsolut.Enabled = false;
				rbUnitPricePercent.Enabled = false;
				groupBox4.Visible = false;
				numMappingQuantityTolerance.Enabled = false;
				rbQuantityAbsolut.Enabled = false;
				rbQuantityPercent.Enabled = false;
			}
		}

		/// <summary>
		/// Changing the regex mode refreshes the list view for that mode.
		/// </summary>
		private void cbUseRegularExpression_CheckedChanged(object sender, EventArgs e)
		{
			showListView(cbUseRegularExpression.Checked);
		}
	}
}
