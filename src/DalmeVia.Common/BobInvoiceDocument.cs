/*
 * Sets up the invoice document for a Bob output channel. After the base class creates the
 * channel's fields, a single pass hides every field whose name ends in 3 or 4 and gives each field
 * a tab order and a display label. Sub-fields of the Items group get labels equal to their own
 * names. The class also lists the function types allowed on the document and opens the settings
 * dialog for the current project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bob;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
	public class BobInvoiceDocument : BobDocument
	{
		private ITrace trace = TraceManager.GetTracer(typeof(BobInvoiceDocument));
		public BobInvoiceDocument()
		{ }

		public override string Name
		{
			get
			{
				return "Invoice";
			}
		}

		/// <summary>
		/// CreateFields must run first because the loop reads channel.OutputFields. The two
		/// assignments after the switch run for every field, so each field ends with both TabOrder
		/// and Label set, whether or not its name matched.
		/// </summary>
		public override void Execute(OutputChannel channel)
		{
			base.CreateFields(channel);

			foreach (var field in channel.OutputFields)
			{
				// The test checks any field name, not only amount-block names. For example,
				// InvoiceAmountBlockVat3 is hidden but still gets tab order 230 and the label VAT
				// Amount 3 below.
				if (field.Name.EndsWith("3") || field.Name.EndsWith("4"))
				{
					field.PresentationProperties.Visible = false;
				}

				// These are the defaults for names that match no case. Tab order 500 places such
				// fields after every listed amount field (120 to 300), and the label stays the raw
				// field name.
				int tabOrder = 500;
				string label = field.Name;
				switch (field.Name)
				{
					// amount block
					case "InvoiceAmountBlockDocumentCurrency":
						label = "Currency";
						tabOrder = 120;
						break;
					case "InvoiceAmountBlockNet":
						tabOrder = 130;
						label = "Net Amount";
						break;
					case "InvoiceAmountBlockTotal":
						tabOrder = 140;
						label = "Total Amount";
						break;
					case "InvoiceAmountBlockNet1":
						tabOrder = 150;
						label = "Net Amount 1";
						break;
					case "InvoiceAmountBlockNet2":
						tabOrder = 160;
						label = "Net Amount 2";
						break;
					case "InvoiceAmountBlockVat1":
						tabOrder = 170;
						label = "VAT Amount 1";
						break;
					case "InvoiceAmountBlockVat2":
						tabOrder = 180;
						label = "VAT Amount 2";
						break;
					case "InvoiceAmountBlockVatRate1":
						tabOrder = 190;
						label = "VAT Rate 1";
						break;
					case "InvoiceAmountBlockVatRate2":
						tabOrder = 200;
						label = "VAT Rate 2";
						break;
					case "InvoiceAmountBlockTotal1":
						tabOrder = 210;
						label = "Total Amount 1";
						break;
					case "InvoiceAmountBlockTotal2":
						tabOrder = 220;
						label = "Total Amount 2";
						break;
					// In the third and fourth series the order is VAT amounts (230, 240), VAT
					// rates (250, 260), net (270, 280), then totals (290, 300). In the first two
					// series net comes first.
					case "InvoiceAmountBlockNet3":
						tabOrder = 270;
						label = "Net Amount 3";
						break;
					case "InvoiceAmountBlockNet4":
						tabOrder = 280;
						label = "Net Amount 4";
						break;
					case "InvoiceAmountBlockVat3":
						tabOrder = 230;
						label = "VAT Amount 3";
						break;
					case "InvoiceAmountBlockVat4":
						tabOrder = 240;
						label = "VAT Amount 4";
						break;
					case "InvoiceAmountBlockVatRate3":
						tabOrder = 250;
						label = "VAT Rate 3";
						break;
					case "InvoiceAmountBlockVatRate4":
						tabOrder = 260;
						label = "VAT Rate 4";
						break;
					case "InvoiceAmountBlockTotal3":
						tabOrder = 290;
						label = "Total Amount 3";
						break;
					case "InvoiceAmountBlockTotal4":
						tabOrder = 300;
						label = "Total Amount 4";
						break;

					// items section
					case "Items":
						// Items must be an OutputGroup; otherwise the as-cast yields null and the
						// loop throws. The Items field itself keeps tab order 500 and the label
						// Items.
						foreach (var item in (field as OutputGroup).Fields)
						{
							var tax = item.Name;
							// Each listed case assigns the name it matched, so every item's label
							// equals its own name; for example, CA_GST_Rate stays CA_GST_Rate.
							switch (item.Name)
							{
								case "CA_GST_Rate":
									tax = "CA_GST_Rate";
									break;
								case "CA_GST":
									tax = "CA_GST";
									break;
								case "CA_PST_Rate":
									tax = "CA_PST_Rate";
									break;
								case "CA_PST":
									tax = "CA_PST";
									break;
								case "CA_HST_Rate":
									tax = "CA_HST_Rate";
									break;
								case "CA_HST":
									tax = "CA_HST";
									break;
								case "IN_CGST_Rate":
									tax = "IN_CGST_Rate";
									break;
								case "IN_CGST":
									tax = "IN_CGST";
									break;
								case "IN_IGST_Rate":
									tax = "IN_IGST_Rate";
									break;
								case "IN_IGST":
									tax = "IN_IGST";
									break;
								case "IN_SGST_Rate":
									tax = "IN_SGST_Rate";
									break;
								case "IN_SGST":
									tax = "IN_SGST";
									break;

							}
							item.PresentationProperties.Label = tax;
						}
						break;
				}

				field.PresentationProperties.TabOrder = tabOrder;
				field.PresentationProperties.Label = label;
			}
		}

		/// <summary>
		/// A new list is built on each call. Subclasses that do not override this method inherit
		/// the same list.
		/// </summary>
		public override List<Type> GetLegalFunctions()
		{
			return new List<Type>() {
				typeof(UserPlainFieldFunction)
				, typeof(DSEFunction)
				, typeof(UserPlainListFunction)
				, typeof(PONumberFunction)
				, typeof(AmountFunction)
				, typeof(DateFunction)
				, typeof(DecimalFunction)
				, typeof(PartnerFunction)
				, typeof(InvoiceTableFunction)
				, typeof(LookupListFunction)
				, typeof(ClassificationFunction)
				, typeof(KIDNumberFunction)

				, typeof(TaxInvoiceFunction)
				, typeof(SplitPaymentFunction)
				, typeof(InvoiceAmountBlockFunction)

				, typeof(TableFunction)

				, typeof(SwissQRCodeFunction)
				, typeof(IndiaQRCodeFunction)
				, typeof(PortugueseQRCodeFunction)
				, typeof(RegExpFunction)
			};
		}


		public override System.Windows.Forms.DialogResult OpenPropertiesDialog(OutputChannel channel)
		{
			// The channel argument is not used. The dialog is built for the project that is
			// currently open in the ProjectManager singleton.
			return Bob.SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
		}
	}


}
