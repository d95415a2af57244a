/*
 * Configures the delivery note application on top of BCCApplication. Both constructors give the
 * base class a Bob.DeliveryApplication, a new DeliveryDocument and the "DeliveryNote" output
 * channel name. ConfigureEnvironment runs the base setup and then builds hot spots from the
 * project descriptor. SetFieldProperties looks up each output field by a name key and assigns its
 * validation settings and control type; the vendor and ship-to fields also get lookups.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.Base;
using RsoApi;

namespace DalmeVia.Common
{
	[Serializable()]
	[XmlInclude(typeof(DeliveryApplication))]
	public class DeliveryApplication : BCCApplication
	{
		static string outputChannelName = @"DeliveryNote";

		public static string SolutionDisplayName
		{
			get { return @"Delivery note"; }
		}

		/// <summary>
		/// Public parameterless constructor, which XmlSerializer needs to recreate this
		/// [Serializable] type; it uses the Bob application's default constructor.
		/// </summary>
		public DeliveryApplication()
			:
			base(new Bob.DeliveryApplication(), new DeliveryDocument(), outputChannelName, false)
		{
		}

		/// <summary>
		/// Passes the language and cloud flag to the base class and builds the Bob application with
		/// MemberParams.formatInterpretationList.
		/// </summary>
		public DeliveryApplication(RsoApi.Language lang, bool cloud) :
			base(new Bob.DeliveryApplication(MemberParams.formatInterpretationList), new DeliveryDocument(), outputChannelName, lang, cloud)
		{
		}


		public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
		{
			base.ConfigureEnvironment(project);
			// Hot spots are created only after the base configuration has run for the project.
			CreateHotSpots(project.Descriptor);
		}

		protected override void SetFieldProperties(OutputField bf)
		{
			string nam = bf.Name;
			// Child fields are keyed by their direct parent's name followed by their own name. For
			// example, "Position" under "Items" becomes "ItemsPosition", which is the form the
			// Items* and *SimpleCol1 cases match. Top-level fields are matched by their own name.
			if (bf.Parent != null)
			{
				nam = ((OutputField)(bf.Parent)).Name + bf.Name;
			}
			switch (nam)
			{
				case @"DeliveryNumber":
					SetValidationProperties(bf, true, 10, true, ControlType.TextBox);

					break;
				case @"DeliveryDate":
					SetValidationProperties(bf, true, 20, true, ControlType.TextBox);

					break;
				case @"OrderNumber":
					SetValidationProperties(bf, true, 30, true, ControlType.TextBox);

					break;
				case @"Vendor_ID":
					SetValidationProperties(bf, true, 40, false, ControlType.dropdown);
					ConfigureLookup(bf, "LIFNR", "VENDOR");

					break;
				case @"ShipTo":
					SetValidationProperties(bf, false, 40, true, ControlType.dropdown);
					// Unlike the two vendor lookups, this call passes a fourth argument: a
					// multi-line pattern of angle-bracketed names.
					ConfigureLookup(bf, "WERKS", "PLANT", "<WERKS>\n<NAME1>\n<STRAS>\n<PSTLZ> <ORT01>");

					break;
				case @"Vendor":
					SetValidationProperties(bf, true, 40, false, ControlType.dropdown);
					ConfigureLookup(bf, "LIFNR", "VENDOR");

					break;
				case @"Barcode":
					SetValidationProperties(bf, false, 50, false, ControlType.TextBox);
					break;

				case @"Items":
					SetValidationProperties(bf, true, 50, true, ControlType.MultiLineText);

					break;
				case @"ItemsPosition":
					SetValidationProperties(bf, false, 10, false, ControlType.TextBox);
					break;

				case @"ItemsMaterialNumber":
					SetValidationProperties(bf, true, 20, true, ControlType.TextBox);

					break;
				case @"ItemsQuantity":
					SetValidationProperties(bf, true, 30, true, ControlType.TextBox);
					break;

				case @"ItemsUnit":
					SetValidationProperties(bf, true, 40, true, ControlType.TextBox);
					break;

				// Beyond the shared validation call, the item text is the only field this method
				// makes read-only.
				case @"ItemsText":
					SetValidationProperties(bf, false, 100, false, ControlType.TextBox);
					bf.PresentationProperties.ReadOnly = true;
					break;

				case @"TaxNumberCandidatesSimpleCol1":
					SetValidationProperties(bf, false, 30, false, ControlType.TextBox);

					break;
				case @"MailAddressesSimpleCol1":
					SetValidationProperties(bf, false, 30, false, ControlType.TextBox);

					break;
				case @"POCandidatesSimpleCol1":
					SetValidationProperties(bf, false, 30, false, ControlType.TextBox);

					break;
				case @"IBANCandidatesSimpleCol1":
					SetValidationProperties(bf, false, 30, false, ControlType.TextBox);

					break;
				case @"URLAddressesSimpleCol1":
					SetValidationProperties(bf, false, 30, false, ControlType.TextBox);

					break;
				// The candidate and address collection fields get 0 as the numeric argument, while
				// their SimpleCol1 children get 30.
				case @"TaxNumberCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.TextBox);

					break;
				case @"IBANCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.TextBox);

					break;
				case @"MailAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.TextBox);

					break;
				case @"POCandidates":
					SetValidationProperties(bf, false, 0, false, ControlType.TextBox);

					break;
				case @"URLAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.TextBox);

					break;
				// The Plant* fields are the only ones given the picture control type.
				case @"PlantAddresses":
					SetValidationProperties(bf, false, 0, false, ControlType.picture);
					break;

				case @"PlantAttributes":
					SetValidationProperties(bf, false, 0, false, ControlType.picture);
					break;

				case @"PlantMatcher":
					SetValidationProperties(bf, false, 0, false, ControlType.picture);
					break;

				// Any field name not listed here is left unchanged by this method.
				default:
					break;
			}
		}
	}
}
