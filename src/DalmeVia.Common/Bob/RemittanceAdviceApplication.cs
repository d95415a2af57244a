/*
 * Extends the invoice partner engine for remittance advices. The constructor appends payment
 * functions to the inherited list, renames the inherited recipient and supplier address and
 * attribute functions to receiver and payer, and removes two functions. Configure forwards
 * parameters under the new names. GetTemplate turns MICR text read from the document into a GUID
 * layout id; with no usable id it falls back to base templating, otherwise it asks the repository
 * to set that layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

using DalmeVia.Common;

using IXRARIX.Base;
using Repository;
using ProjectBaseIEE;
using ZENRATOR.Table;

namespace Bob
	{
	public class RemittanceAdviceApplication : BobInvoicePartnersApplication	
		{
		/// <summary>
		/// Messages go through the tracer obtained for BobApplication, not for this class.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobApplication));
		
		public RemittanceAdviceApplication() : this(MemberParams.formatInterpretationList) { }

		public RemittanceAdviceApplication(string[] cultures) : base(cultures)
			{
			//add fields
			BobFunction[] payments = new BobFunction[]
				{
				//payments fields and tables
				new UserPlainFieldFunction("PaymentRefNumber"),
				new DateFunction(NormFieldManager, "PaymentDate"),
				new AmountFunction(NormFieldManager, "PaymentAmount"),
				new CurrencyFunction(NormFieldManager, "DocumentCurrency", false),

				new UserPlainFieldFunction("PaymentMethod"),

				new PartnerFunction("Payer", new PartnerParams(), "KUNNR", "CUSTOMER"),
				new PartnerFunction("Receiver", new PartnerParams(), "BUKRS", "COMPANY"),

				new TableFunction(NormFieldManager, "Items",
					new TableParams { CreateItemText = true}, new TableItemParams[] {
					new TableItemParams("TransactionType", TableItemType.Generic),
					new TableItemParams("TransactionDate", TableItemType.Date),
					new TableItemParams("PayerRefNumber", TableItemType.Generic),
					new TableItemParams("ReceiverRefNumber", TableItemType.Generic),
					new TableItemParams("AmountDeduction", TableItemType.Amount),
					new TableItemParams("DeductionReason", TableItemType.Generic),
					new TableItemParams("AmountNet", TableItemType.Amount),
					new TableItemParams("AmountDiscount", TableItemType.Amount),
					new TableItemParams("AmountGross", TableItemType.Amount) }),
				};

			// The inherited functions keep their positions ahead of the appended payment
			// functions.
			this.BobFunctions = this.BobFunctions.Concat(payments).ToArray();

			//Vertauschen von Rechnungsempfängeradresse u. Zahlungsemfägeradresse
			var rec = this.BobFunctions.Single(x=> x.Name == "RecipientAddresses");
			rec.Name = "ReceiverAddresses";
			var pay = this.BobFunctions.Single(x=> x.Name == "SupplierAddresses");
			pay.Name = "PayerAddresses";

			var reca = (EntityAttributesFunction) this.BobFunctions.Single(x=> x.Name == "RecipientAttributes");
			var paya = (EntityAttributesFunction) this.BobFunctions.Single(x=> x.Name == "SupplierAttributes");
			reca.Name = "ReceiverAttributes";
			paya.Name = "PayerAttributes";

			// Both attribute functions get ProfileCategory "none", the value the Step2 matchers
			// also use.
			reca.ProfileCategory = "none";
			paya.ProfileCategory = "none";
			
			//vertauschen Ende + anpassen
			var f = this.BobFunctions.ToList();
			f.Remove(this.BobFunctions.Single(x=> x.Name == "POCandidates"));
			f.Remove(this.BobFunctions.Single(x=> x.Name == "InvoicePartners"));
			this.BobFunctions = f.ToArray();
			}

		public override void Configure(System.Xml.XmlDocument parameters)
			{
			base.Configure(parameters);
			this.transferScenarioParam(parameters, "ReceiverAddresses", "ReceiverAddresses");
			this.transferScenarioParam(parameters, "PayerAddresses", "PayerAddresses");
			this.transferScenarioParam(parameters, "ReceiverAttributes", "ReceiverAttributes");
			this.transferScenarioParam(parameters, "PayerAttributes", "PayerAttributes");
			}

		protected override void GetTemplate(BobRuntimeDocument runtimeDoc, string profileID, string requestID, bool learn, Repository.IRepo repo)
			{
			trace.WriteFine("GetTemplate, learnFlag = " + learn);

			BobStringResult micrRes;
			using (UsChecksMICREngine micr = new UsChecksMICREngine("MICR"))
				micrRes = (BobStringResult)micr.Work(runtimeDoc, new UsedPages(1, 0, false), false);

			// An empty id means the MICR text gave no usable account and number; the empty string
			// is still stored as Template before the base call.
			string id = TranslateMicrToTemplateId(micrRes.Value);
			runtimeDoc.Template = id;
			if (id == "")
				{
				trace.WriteFine("RA  base templating algorithm");
				base.GetTemplate(runtimeDoc, profileID, requestID, learn, repo);
				}
			else
				{
				try
					{
					trace.WriteFine("RA calling SetLayoutID for " + id);
					// If SetLayoutID fails, the failure is only logged as a warning, and the
					// Template id set above stays in place.
					repo.SetLayoutID(id, profileID, requestID, 0, new ulong[0]);
					trace.WriteFine("RA successfull SetLayoutID for " + id);
					}
				catch (Exception e)
					{
					trace.WriteWarning("RA expected unsuccessful SetLayoutID for " + id);
					trace.WriteWarning(e);
					}
				}
			}

		// create template id from MICR-text
		private string TranslateMicrToTemplateId(string micr)
			{
			// Group 1 takes the digits and spaces between two colons; group 2 takes the digits,
			// spaces and '=' up to a '<', after an optional leading '<'.
			Regex reg = new Regex(":([\\d\\s]*):\\s*<?([\\d\\s=]*)<");
			Match m = reg.Match(micr);
			string acountTxt = m.Groups[1].Value.Replace(" ", "");
			string micrTxt = m.Groups[2].Value.Replace(" ", "").Replace("=", "");

			// With no match both groups are empty and "" is returned. Example: ":12345678 9:
			// 1234=567<" gives account "123456789" and number "1234567", which pass these checks.
			if (acountTxt.Length != 9 || micrTxt.Length == 0 || micrTxt.Length > 18)
				return "";
			acountTxt = acountTxt.Substring(0, 8); // skip Check digit
			micrTxt = new string('0', 18 - micrTxt.Length) + micrTxt;
			// Continuing the example, the number is padded to "000000000001234567". The eight
			// account digits, the first 8 padded digits, six zeros and the last 10 digits make 32
			// digits, which Guid reads as hex: "12345678-0000-0000-0000-000001234567".
			string str = acountTxt + micrTxt.Substring(0, 8) + "000000" + micrTxt.Substring(8);
			Guid p = new Guid(str);
			return p.ToString();
			}
		}
	}
