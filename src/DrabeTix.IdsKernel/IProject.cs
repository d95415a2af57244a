using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Represents a text base or document class profile.
	/// </summary>
	public interface IProject : INode
	{
		///Load a project from the profile database.
		#region Load
		void Load(string path);
		#endregion

		///Saves project to profile database in binary format.<br/>
		///<br/>
		///Parameter <i>path</i>: dok_file name (*.dok) or text base context (.eh)
		#region Save
		void Save(string path);
		#endregion

		///Create new project from scratch.
		#region create
		void create(IClassContext ClassContext);
		#endregion

		///Close profile in this instance.
		#region close
		void close();
		#endregion

		///<summary>Returns the path the project was loaded from.
		///</summary>
		#region FileName
		string FileName {get;}
		#endregion

		///Returns the node for the exchange and result fields of the Document<br/>
		///segmentation, classification and extraction.<br/>
		#region Data
		IDrabeTixOperator Data {get;}
		#endregion
		
		#region IndexProject
		/// <summary>
		/// Index project node, distinct from Data.
		/// </summary>
		IDrabeTixOperator IndexProject {get;}
		#endregion

		///<summary>Returns the node for the defined settings.</summary>
		#region Settings
		ISettings Settings {get;}
		#endregion
		
		#region Modified
		/// <summary>
		/// Set when the project changed since it was loaded or saved.
		/// </summary>
		bool Modified {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion

		/// <summary>
		/// Converts the path <i>File</i> to a relative path.
		/// </summary>
		#region relativePath
		string relativePath(string File);
		#endregion

		/// <summary>
		/// Converts the path <i>File</i> to an absolute path.
		/// </summary>
		#region absolutePath
		string absolutePath(string File);
		#endregion

		/// <summary>
		/// Create node with specified type and name.<br/>
		/// Valid Type names are listed in file Plugin.in / *.classes.
		/// </summary>
		#region newNode
		INode CreateNode(string className, string name);
		#endregion

		/// <summary>
		/// Create parameter item with specified typ and name.<br/>
		/// Valid Parameter names are listed in file Plugin.in / *.classes.
		/// </summary>
		#region newItem
		IItem CreateItem(string className, string name);
		#endregion

		/// <summary>
		/// Create a new object of the class AddressField and specify name.
		/// </summary>
		#region newAddressField
		IAddressField CreateAddressField(string name);
		#endregion

		/// <summary>
		/// Create a new object of the class AmountField and specify name.
		/// </summary>
		#region newAmountField
		IAmountField CreateAmountField(string name);
		#endregion

		/// <summary>
		/// Create a new object of the class BarcodeField and set name.
		/// </summary>
		#region newBarcodeField
		IBarcodeField CreateBarcodeField(string name);
		#endregion

		#region newBarcode2DField
		/// <summary>
		/// The Create methods make a node of the named class; the new node must still be added to
		/// the tree.
		/// </summary>
		IBarcode2DField CreateBarcode2DField(string name);
		#endregion

		/// <summary>
		/// Create a new object of the class BetweenKeysField and set name.
		/// </summary>
		#region newBetweenKeysField
		IBetweenKeysField CreateBetweenKeysField(string name);
		#endregion

		#region newCheckBoxField
		ICheckBoxField CreateCheckBoxField(string name);
		#endregion

		#region newCheckBoxFieldDistances
		ICheckBoxFieldDistances CreateCheckBoxFieldDistances(string name);
		#endregion

		#region newClass
		/// <summary>
		/// Creates a document class node.
		/// </summary>
		IClassBase CreateDocumentClass(string name);
		#endregion

		#region newCollector
		ICollector CreateCollector(string name);
		#endregion

		#region newColumn
		IColumn CreateColumn(string name);
		#endregion

		#region newConditionTuple
		IConditionTuple CreateConditionTuple(string name);
		#endregion

		#region newCropOperator
		ICropOperator CreateCropOperator(string name);
		#endregion

		#region newCutOperator
		ICutOperator CreateCutOperator(string name);
		#endregion

		#region newDateField
		IDateField CreateDateField(string name);
		#endregion

		#region newDateRangeField
		IDateRangeField CreateDateRangeField(string name);
		#endregion

		#region newDetectEmptyPageField
		IDetectEmptyPageField CreateDetectEmptyPageField(string name);
		#endregion

		#region newDetectHandWritingField
		IDetectHandWritingField CreateDetectHandWritingField(string name);
		#endregion

		#region newDetectFaceField
		IDetectFaceField CreateDetectFaceField(string name);
		#endregion

		#region newDictionary
		IDictionary CreateDictionary(string name);
		#endregion

		#region newFirstOfField
		IFirstOfField CreateFirstOfField(string name);
		#endregion

		#region newFollowingPage
		IFollowingPage CreateFollowingPage(string name);
		#endregion

		#region newFormsRegistration
		IFormsRegistration CreateFormsRegistration(string name);
		#endregion

		#region newFuzzyDbField
		IFuzzyDbField CreateFuzzyDbField(string name);
		#endregion

		#region newGlobalsFolder
		IGlobalsFolder CreateGlobalsFolder(string name);
		#endregion

		#region newIbanField
		IIbanField CreateIbanField(string name);
		#endregion

		#region newImageMaskBox
		IImageMaskBox CreateImageMaskBox(string name);
		#endregion

		#region newImageMaskProcessing
		IImageMaskProcessing CreateImageMaskProcessing(string name);
		#endregion

		#region newImagePreSequenceOperator
		IImagePreSequenceOperator CreateImagePreSequenceOperator(string name);
		#endregion

		#region newImageSizeField
		IImageSizeField CreateImageSizeField(string name);
		#endregion

		#region newInhouseAddresseeField
		IInhouseAddresseeField CreateInhouseAddresseeField(string name);
		#endregion

		#region newInvoiceDateField
		IInvoiceDateField CreateInvoiceDateField(string name);
		#endregion

		#region newInvoiceNumberField
		IInvoiceNumberField CreateInvoiceNumberField(string name);
		#endregion

		#region newInvoiceOrderNumberField
		IInvoiceOrderNumberField CreateInvoiceOrderNumberField(string name);
		#endregion

		#region newInvoiceVendorField
		IInvoiceVendorField CreateInvoiceVendorField(string name);
		#endregion

		#region newInvoiceItemsCustomField
		IInvoiceItemsCustomField CreateInvoiceItemsCustomField(string name);
		#endregion

		#region newInvoiceItemsField
		IInvoiceItemsField CreateInvoiceItemsField(string name);
		#endregion

		#region newInvoiceTotalsCustomField
		IInvoiceTotalsCustomField CreateInvoiceTotalsCustomField(string name);
		#endregion

		#region newInvoiceTotalsField
		IInvoiceTotalsField CreateInvoiceTotalsField(string name);
		#endregion

		#region newItemCountField
		IItemCountField CreateItemCountField(string name);
		#endregion

		#region newKeyValueiField
		IKeyValueField CreateKeyValueField(string name);
		#endregion

		#region newKeySetField
		IKeySetField CreateKeySetField(string name);
		#endregion

		#region newLinkField
		ILinkField CreateLinkField(string name);
		#endregion

		#region newLink
		ILink CreateLink(string name);
		#endregion

		#region newMeasurementMark
		IMeasurementMark CreateMeasurementMark(string name);
		#endregion

		#region newMultiKeyMultiValue
		IMultiKeyMultiValue CreateMultiKeyMultiValue(string name);
		#endregion

		#region newPageNumberField
		IPageNumberField CreatePageNumberField(string name);
		#endregion

		#region newPatchCodeField
		IPatchCodeField CreatePatchCodeField(string name);
		#endregion

		#region newPhraseField
		IPhraseField CreatePhraseField(string name);
		#endregion

		#region newPhraseSet
		IPhraseSet CreatePhraseSet(string name);
		#endregion

		#region newPhraseSetField
		IPhraseSetField CreatePhraseSetField(string name);
		#endregion

		#region newPixelCountGroup
		IPixelCountGroup CreatePixelCountGroup(string name);
		#endregion

		#region newPixelCountOperator
		IPixelCountOperator CreatePixelCountOperator(string name);
		#endregion

		#region newRaster
		/// <summary>
		/// Creates a raster with no name, to be added through IRasterEnumerator.Add.
		/// </summary>
		IRaster CreateRaster();
		#endregion

		#region newRegularExpressionField
		IRegularExpressionField CreateRegularExpressionField(string name);
		#endregion

		#region newRotateOperator
		IRotateOperator CreateRotateOperator(string name);
		#endregion

		#region newSimpleBoxField
		ISimpleBoxField CreateSimpleBoxField(string name);
		#endregion

		#region newStructuredBoxField
		IStructuredBoxField CreateStructuredBoxField(string name);
		#endregion

		#region newTableField
		ITableField CreateTableField(string name);
		#endregion

		#region newTextField
		ITextField CreateTextField(string name);
		#endregion

		#region newImageProcessing
		/// <summary>
		/// Creates an image processing sequence, which is an IToolkitSequenceOperator.
		/// </summary>
		IToolkitSequenceOperator CreateImageProcessing(string name);
		#endregion

		#region newDocumentType
		/// <summary>
		/// Creates a document type node.
		/// </summary>
		ITypeBase CreateDocumentType(string name);
		#endregion

		#region newUSAddressField
		IUSAddressField CreateUSAddressField(string name);
		#endregion

		#region newUSChecksCARField
		IUSChecksCARField CreateUSChecksCARField(string name);
		#endregion

		#region newUSChecksMICRField
		IUSChecksMICRField CreateUSChecksMICRField(string name);
		#endregion

		#region newUSInvoiceDateField
		IUSInvoiceDateField CreateUSInvoiceDateField(string name);
		#endregion

		#region newUSInvoiceNumberField
		IUSInvoiceNumberField CreateUSInvoiceNumberField(string name);
		#endregion

		#region newUSInvoicePONumberField
		IUSInvoicePONumberField CreateUSInvoicePONumberField(string name);
		#endregion

		#region newUSInvoiceVendorField
		IUSInvoiceVendorField CreateUSInvoiceVendorField(string name);
		#endregion

		#region newUSInvoiceItemsField
		IUSInvoiceItemsField CreateUSInvoiceItemsField(string name);
		#endregion

		#region newUSInvoiceTotalsField
		IUSInvoiceTotalsField CreateUSInvoiceTotalsField(string name);
		#endregion
	}
}
