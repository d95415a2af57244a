/*
 * Sets up the invoice-partners solution. The application pairs a Bob.BobInvoicePartnersApplication
 * with a BobInvoicePartnersDocument on the BobInvoicePartners output channel and adds hot spots
 * after the base environment setup. It assigns validation properties to fields using a key built
 * from the parent and child names. The document inherits the invoice document's function list and
 * settings dialog but only creates fields.
 */
using System;
using Bob;
using System.Xml.Serialization;
using IXRARIX.Base;


namespace DalmeVia.Common
{
	[Serializable()]
	[XmlInclude(typeof(BobInvoicePartnersApplication))]
	public class BobInvoicePartnersApplication : BCCApplication
	{
		private static string outputChannelName = "BobInvoicePartners";

		/// <summary>
		/// Property for the Application Display Name
		/// </summary>
		public static String SolutionDisplayName
		{
			get
			{
				return "BobInvoice Partners";
			}
		}

		public BobInvoicePartnersApplication()
			: base(new Bob.BobInvoicePartnersApplication(),
				new BobInvoicePartnersDocument(),
				outputChannelName,
				false)
		{
		}

		/// <summary>
		/// The parameterless constructor passes false to the base. This one instead forwards the
		/// language and cloud flags and builds the Bob application with
		/// MemberParams.formatInterpretationList.
		/// </summary>
		public BobInvoicePartnersApplication(RsoApi.Language lang, Boolean cloud)
			: base(new Bob.BobInvoicePartnersApplication(MemberParams.formatInterpretationList),
					new BobInvoicePartnersDocument(),
					outputChannelName,
					lang, cloud)
		{
		}

		public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
		{
			// The base setup runs before CreateHotSpots reads project.Descriptor.
			base.ConfigureEnvironment(project);
			CreateHotSpots(project.Descriptor);
		}

		protected override void SetFieldProperties(OutputField bf)
		{
			// A child field is matched by its parent's name followed by its own name, so
			// CompanyCode under InvoicePartners becomes InvoicePartnersCompanyCode. A parent that
			// is not an OutputField makes the as-cast null and throws. Names not listed get no
			// properties.
			string name = bf.Name;
			if (bf.Parent != null)
			{
				name = (bf.Parent as OutputField).Name + bf.Name;
			}
			switch (name)
			{
				case "InvoicePartners":
					SetValidationProperties(bf, true, 10, true, ControlType.SystemLabel);
					break;
				case "InvoicePartnersCompanyCode":
					SetValidationProperties(bf, false, 20, true, ControlType.TextBox);
					ConfigureLookup(bf, "BUKRS", "COMPANY");
					break;
				case "InvoicePartnersSupplier":
					SetValidationProperties(bf, false, 30, true, ControlType.TextBox);
					ConfigureLookup(bf, "LIFNR", "VENDOR");
					break;
				// The partner fields reuse the lookup arguments and numeric values of CompanyCode
				// (20) and Supplier (30).
				case "InvoicePartnersPrimaryPartner":
					SetValidationProperties(bf, false, 20, true, ControlType.TextBox);
					ConfigureLookup(bf, "BUKRS", "COMPANY");
					break;
				case "InvoicePartnersSecondaryPartner":
					SetValidationProperties(bf, false, 30, true, ControlType.TextBox);
					ConfigureLookup(bf, "LIFNR", "VENDOR");
					break;
				// These names match only fields without a parent; every table and label case
				// passes false, 0, false.
				case "TaxNumberCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.Table);
					break;
				case "IBANCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.Table);
					break;
				case "MailAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.Table);
					break;
				case "POCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.Table);
					break;
				case "URLAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.Table);
					break;
				case "RecipientAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.SystemLabel);
					break;
				case "SupplierAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.SystemLabel);
					break;
				case "RecipientAttributes":
					SetValidationProperties(bf, false, 0, false, ControlType.SystemLabel);
					break;
				case "SupplierAttributes":
					SetValidationProperties(bf, false, 0, false, ControlType.SystemLabel);
					break;
			}
		}
	}

	public class BobInvoicePartnersDocument : BobInvoiceDocument
	{
		public BobInvoicePartnersDocument()
		{ }
		public override string Name
		{
			get
			{
				return "InvoicePartners";
			}
		}
		/// <summary>
		/// Skips the hiding, labelling and tab-order pass of BobInvoiceDocument.Execute.
		/// </summary>
		public override void Execute(OutputChannel channel)
		{
			base.CreateFields(channel);
		}
	}
}
