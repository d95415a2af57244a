/*
 * Central store of the string names shared across the pipeline and document-class code. It covers
 * pipeline, module and template names, annotation keys, file extensions, invoice table categories
 * and SnapMatch anchor fields. It also exposes a lazily filled dictionary of invoice recipient
 * columns. Two helpers build SnapMatch pipe and module names from a field's lookup table. Apart
 * from exclusionPhrasesQualifier, which is const, every name is a public static field that any
 * code can reassign at runtime.
 */
using System.Collections.Generic;

namespace DalmeVia.Common
{
	public class RDA_Names
	{
		#region Invoice recipient columns

		/// <summary>
		/// Backing store shared by every caller of InvoiceRecipientColumns.
		/// </summary>
		private static Dictionary<string, bool> invoiceRecipientColumns = new Dictionary<string, bool>();

		public static Dictionary<string, bool> InvoiceRecipientColumns
		{
			get
			{
				// Filled only while empty. Callers receive the shared instance, so their changes
				// persist, and clearing it causes the five defaults to be added again on the next
				// read.
				if (invoiceRecipientColumns.Count == 0)
				{
					invoiceRecipientColumns.Add("COMPANY", true);
					invoiceRecipientColumns.Add("COMPANY1", true);
					invoiceRecipientColumns.Add("STREET", true);
					invoiceRecipientColumns.Add("POBOX", true);
					invoiceRecipientColumns.Add("VATID", true);
				}
				return invoiceRecipientColumns;
			}
		}

		#endregion

		#region Piepeline names

		// Common Pipeline Names
		public static string mainPipe = "__MainPipe";
		public static string feedbackPipe = "__FeedbackPipe";
		public static string separationPipe = "__SeparationPipe";
		public static string recostarPipe = "__RecostarPipe";
		public static string classificationPipe = "__ClassificationPipe";

		public static string purchaseOrderPipe = "__PreconfiguredPurchaseOrderPipe";
		public static string invoicePipe = "__PreconfiguredInvoicePipe";

		public static string userPipe = "__UserPipe";
		/// <summary>
		/// Combined with a lookup table name by snapMatchPipe, for example "__SM_Pipe_" plus
		/// "Vendors".
		/// </summary>
		public static string snapMatchPipePrefix = "__SM_Pipe_";
		public static string classificationPipeActModuleName = "__ACT";
		public static string snapMatchModulePrefix = "SM_";

		#endregion

		#region Templates

		// Templates
		public static string SnapMatchPracticeId = "Snapmatch";

		public static string ArtPracticeId = "ART";
		public static string ActPracticeId = "ACT";
		public static string UserMethodPrefix = "User:";
		#endregion

		#region Pipelines

		public static string BobArtPipe = "__BobArtPipe";

		#endregion

		#region Interface Generic Transformer

		// IBobFeedbackTransformer
		public static string BobFeedbackTransformer = "BobFeedbackTransformer";

		#endregion

		#region Documentclass Templates
		/// <summary>
		/// The document class attachment sheet
		/// </summary>
		public static string attachmentSheetType = "__AttachmentSheet";
		/// <summary>
		/// The document class separation sheet
		/// </summary>
		public static string separationSheetType = "__SeparationSheet";
		public static string documentClassFieldInput = "__DocumentClassInput";
		public static string documentClassFieldSeparation = "__DocumentClassSeparation";
		public static string documentClassFieldTemplates = "__DocumentClassART";
		public static string documentClassFieldRules = "__DocumentClassRules";
		public static string documentClassFieldContent = "__DocumentClassACT";
		public static string documentClassFieldDecision = "__DocumentClassDecision";
		/// <summary>
		/// Unlike the neighbouring document-class names, this one has no "__" prefix.
		/// </summary>
		public static string documentClassUnknown = "Unknown";
		public static string SnapMatchDocument = "__SnapMatchDocument";

		#endregion

		#region common

		// common
		public static string skipValidationField = "SkipValidation";
		public static string LearnAnnotation = "Learn";
		public static string FieldNameAnnotation = "fieldName";
		public static string ActTrainingAnnotation = "ActTraining";

		#endregion

		#region WAF
		// used for passing waf extension in annotations
		public static string wafExtensionAnnotationKey = "ExtractionWafExtension";
		public static string wafExtensionAnnotationValueTag = "IndexFields";
		#endregion

		#region Document classification
		// used for passing document classification in annotations
		public static string docClassAnnotationKey = "documentClassificationSuccessful";
		#endregion

		#region FileExtension
		/// <summary>
		/// The two result extensions include an inner dot, while fullTextFileExtension is bare
		/// "xml"; none has a leading dot.
		/// </summary>
		public static string recostarResultFileExtension = "recostar.xml";
		public static string drabetixResultFileExtension = "drabetix.xml";
		public static string fullTextFileExtension = "xml";
		#endregion

		#region custom directory
		public static string customDir = "Custom";
		#endregion

		#region Table invoice categories
		// DRABETIX-3985
		public static string cat_vatSpecial = "VAT Special";
		public static string cat_vatCommon = "VAT Common";
		public static string cat_nonVat = "Non VAT";
		public static string cat_transport = "Transport";
		public static string cat_import = "Import";
		public static string cat_other = "Other";
		/// <summary>
		/// Static initializers run in textual order, so the category fields are set before this
		/// array copies their values. Reassigning a cat_ field later does not change the array.
		/// </summary>
		public static string[] InvoiceCategories = { cat_vatSpecial, cat_vatCommon, cat_nonVat, cat_transport, cat_import, cat_other };
		#endregion

		#region Snapmatch - Anchor Writing

		public static string deliveryDateFieldName = "InvoiceDeliveryDate";

		public static string vendorAnchorFieldName = "InvoiceVendorNumber";
		/// <summary>
		/// Suffixes appended to a table name to form the vendor and recipient table names.
		/// </summary>
		public static string vendorTableNameSuffix = "_Vendors";

		public static string recipientAnchorFieldName = "CompanyCode";
		public static string recipientTableNameSuffix = "_Recipients";

		/// <summary>
		/// For a field whose lookup table is "Vendors", this returns "__SM_Pipe_Vendors". The field
		/// must have PresentationProperties.LookupListSettings set, or the call throws.
		/// </summary>
		public static string snapMatchPipe(OutputField outField)
		{
			return snapMatchPipePrefix + outField.PresentationProperties.LookupListSettings.Table;
		}
		/// <summary>
		/// Same table name with the module prefix, for example "SM_Vendors".
		/// </summary>
		public static string snapMatchModule(OutputField outField)
		{
			return snapMatchModulePrefix + outField.PresentationProperties.LookupListSettings.Table;
		}
		#endregion
		/// <summary>
		/// The only const in the class; every other name here can be changed at runtime.
		/// </summary>
		public const string exclusionPhrasesQualifier = "ExclusionPhrases";
	}
}
