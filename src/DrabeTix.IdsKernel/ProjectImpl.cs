/*
 * Creates the kernel nodes that a project is built from, and exposes the project's data operator,
 * settings and modified flag through Module1 native calls. Every typed Create method funnels into
 * CreateNode, which asks the factory obtained from Module1.dya for an instance of a kernel class
 * name, names it and returns it; the caller then casts it to the wanted interface. The two date
 * creators also seed a month-day-year format. Each native call is followed by GC.KeepAlive, so the
 * wrapper outlives the native value taken from it.
 */
namespace DrabeTix.IdsKernel
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// The Assert stops code access security stack walks at this class's frames, so demands for
    /// permissions in the FullTrust set made beneath its members succeed without checking the
    /// callers above.
    /// </summary>
    [PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
    internal class ProjectImpl : NodeImpl, IProject
    {

        public virtual unsafe IDrabeTixOperator Data
        {
            get
            {
                // The value chain is Module1.egj on this, then etw, then egk applied to the result
                // as an idskernel.Object pointer. KeepAlive after the chain keeps this wrapper
                // from being collected while the native value taken from it is still in use.
                IDrabeTixOperator __retVal = Module1.egk((idskernel.Object*)Module1.etw(Module1.egj(this)));
                GC.KeepAlive(this);
                return __retVal;
            }
        } // property


        public virtual IDrabeTixOperator IndexProject
        {
            get
            {
                // Returns whatever the Data property returns; the two names are interchangeable.
                return Data;
            }
        } // property


        public virtual unsafe ISettings Settings
        {
            get
            {
                // Same pattern as Data, with etx in place of etw and egl turning the result into
                // an ISettings.
                ISettings __retVal = Module1.egl((idskernel.Object*)Module1.etx(Module1.egj(this)));
                GC.KeepAlive(this);
                return __retVal;
            }
        } // property


        public virtual unsafe bool Modified
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The flag is not cached in this wrapper: reads go through Module1.esr and writes
                // through Module1.ert, and both are given the value from egj.
                bool __retVal = Module1.esr(Module1.egj(this));
                GC.KeepAlive(this);
                return __retVal;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                Module1.ert(Module1.egj(this), value);
                GC.KeepAlive(this);
            }
        } // property


        public unsafe virtual INode CreateNode(string className, string name)
        {
            // Module1.dya yields a factory whose Create takes the kernel class name. The explicit
            // cast to INode throws InvalidCastException if the created object is not a node. The
            // name is set right after creation, so every node comes back already named.
            INode __retVal = (INode)Module1.dya((idskernel.Object*)Module1.eph()).Create(className);
            __retVal.Name = name;
            GC.KeepAlive(this);
            return __retVal;
        } // CreateNode


        public virtual unsafe IItem CreateItem(string className, string name)
        {
            // Same steps as CreateNode but casts to IItem, so it can produce objects that are
            // items rather than nodes; in this class only CreateRaster calls it.
            IItem __retVal = (IItem)Module1.dya((idskernel.Object*)Module1.eph()).Create(className);
            __retVal.Name = name;
            GC.KeepAlive(this);
            return __retVal;
        } // CreateItem


        public virtual IAddressField CreateAddressField(string name)
        {
            // Each typed creator passes a fixed kernel class name to CreateNode and casts the
            // result. If that class does not implement the target interface, the cast fails with
            // InvalidCastException.
            return (IAddressField)CreateNode("AddressField", name);
        } // CreateAddressField


        public virtual IAmountField CreateAmountField(string name)
        {
            return (IAmountField)CreateNode("AmountField", name);
        } // CreateAmountField


        public virtual IBarcodeField CreateBarcodeField(string name)
        {
            return (IBarcodeField)CreateNode("BarcodeField", name);
        } // CreateBarcodeField


        public virtual IBarcode2DField CreateBarcode2DField(string name)
        {
            return (IBarcode2DField)CreateNode("Barcode2DField", name);
        } // CreateBarcode2DField


        public virtual IBetweenKeysField CreateBetweenKeysField(string name)
        {
            // The kernel class name is BetweenKeys, without the Field suffix that the interface
            // carries. Class names are passed verbatim, so each string must stay exactly as
            // written even where it differs from the interface name.
            return (IBetweenKeysField)CreateNode("BetweenKeys", name);
        } // CreateBetweenKeysField


        public virtual ICheckBoxField CreateCheckBoxField(string name)
        {
            return (ICheckBoxField)CreateNode("CheckBoxField", name);
        } // CreateCheckBoxField


        public virtual ICheckBoxFieldDistances CreateCheckBoxFieldDistances(string name)
        {
            return (ICheckBoxFieldDistances)CreateNode("CheckBoxFieldDistances", name);
        } // CreateCheckBoxFieldDistances


        public virtual IClassBase CreateDocumentClass(string name)
        {
            // A document class is created from the ClassBase kernel class, which matches the
            // IClassBase cast rather than the method name.
            return (IClassBase)CreateNode("ClassBase", name);
        } // CreateDocumentClass


        public virtual ICollector CreateCollector(string name)
        {
            // The collector comes from the TrueNodeType class name, which shares no wording with
            // ICollector; keep the string as written.
            return (ICollector)CreateNode("TrueNodeType", name);
        } // CreateCollector


        public virtual IColumn CreateColumn(string name)
        {
            return (IColumn)CreateNode("Column", name);
        } // CreateColumn


        public virtual IConditionTuple CreateConditionTuple(string name)
        {
            // The class name is ConditionTupel, spelled differently from IConditionTuple; the
            // string goes to Create unchanged.
            return (IConditionTuple)CreateNode("ConditionTupel", name);
        } // CreateConditionTuple


        public virtual ICropOperator CreateCropOperator(string name)
        {
            return (ICropOperator)CreateNode("CropOperator", name);
        } // CreateCropOperator


        public virtual IDateField CreateDateField(string name)
        {
            IDateField node = (IDateField)CreateNode("DateField", name);
            // Both date creators set a month-day-year appearance and a matching MM/DD/YYYY output
            // format right after creation, so the two settings agree on month, then day, then
            // year. Callers can overwrite either setting afterwards.
            node.ParamDateAppearance = DateAppearance.M_D_Y;
            node.ParamOutputFormat = "MM/DD/YYYY";
            return node;
        } // CreateDateField


        public virtual IDateRangeField CreateDateRangeField(string name)
        {
            IDateRangeField node = (IDateRangeField)CreateNode("DateRangeField", name);
            // Same defaults as CreateDateField, but set separately, so a change to one creator's
            // defaults does not carry over to the other.
            node.ParamDateAppearance = DateAppearance.M_D_Y;
            node.ParamOutputFormat = "MM/DD/YYYY";
            return node;
        } // CreateDateRangeField


        public virtual IDetectEmptyPageField CreateDetectEmptyPageField(string name)
        {
            // An empty-page detector is created from the EmptyPageOperator class, although the
            // interface calls it a field.
            return (IDetectEmptyPageField)CreateNode("EmptyPageOperator", name);
        } // CreateDetectEmptyPageField


        public virtual IDetectHandWritingField CreateDetectHandWritingField(string name)
        {
            return (IDetectHandWritingField)CreateNode("DetectHandWritingField", name);
        } // CreateDetectHandWritingField


        public virtual IDetectFaceField CreateDetectFaceField(string name)
        {
            return (IDetectFaceField)CreateNode("DetectFaceField", name);
        } // CreateDetectFaceField


        public virtual IDictionary CreateDictionary(string name)
        {
            return (IDictionary)CreateNode("Dictionary", name);
        } // CreateDictionary


        public virtual ICutOperator CreateCutOperator(string name)
        {
            return (ICutOperator)CreateNode("CutOperator", name);
        } // CreateCutOperator


        public virtual IFirstOfField CreateFirstOfField(string name)
        {
            return (IFirstOfField)CreateNode("FirstOfField", name);
        } // CreateFirstOfField


        public virtual IFollowingPage CreateFollowingPage(string name)
        {
            return (IFollowingPage)CreateNode("FollowingPage", name);
        } // CreateFollowingPage


        public virtual IFormsRegistration CreateFormsRegistration(string name)
        {
            return (IFormsRegistration)CreateNode("FormsRegistration", name);
        } // CreateFormsRegistration


        public virtual IFuzzyDbField CreateFuzzyDbField(string name)
        {
            // Created from the short class name FuzzyDb.
            return (IFuzzyDbField)CreateNode("FuzzyDb", name);
        } // CreateFuzzyDbField


        public virtual IGlobalsFolder CreateGlobalsFolder(string name)
        {
            return (IGlobalsFolder)CreateNode("GlobalsFolder", name);
        } // CreateGlobalsFolder


        public virtual IIbanField CreateIbanField(string name)
        {
            return (IIbanField)CreateNode("IbanField", name);
        } // CreateIbanField


        public virtual IImageMaskBox CreateImageMaskBox(string name)
        {
            return (IImageMaskBox)CreateNode("ImageMaskBox", name);
        } // CreateImageMaskBox


        public virtual IImageMaskProcessing CreateImageMaskProcessing(string name)
        {
            return (IImageMaskProcessing)CreateNode("ImageMaskProcessing", name);
        } // CreateImageMaskProcessing


        public virtual IImagePreSequenceOperator CreateImagePreSequenceOperator(string name)
        {
            // ImagePreSeqOperator is the kernel class name behind the pre-sequence operator
            // interface.
            return (IImagePreSequenceOperator)CreateNode("ImagePreSeqOperator", name);
        } // CreateImagePreSequenceOperator


        public virtual IImageSizeField CreateImageSizeField(string name)
        {
            // The image size field maps to the ImageSizeOperator class.
            return (IImageSizeField)CreateNode("ImageSizeOperator", name);
        } // CreateImageSizeField


        public virtual IInhouseAddresseeField CreateInhouseAddresseeField(string name)
        {
            // Created from InhouseAddressee, without the Field suffix.
            return (IInhouseAddresseeField)CreateNode("InhouseAddressee", name);
        } // CreateInhouseAddresseeField


        public virtual IInvoiceDateField CreateInvoiceDateField(string name)
        {
            return (IInvoiceDateField)CreateNode("InvoiceDateField", name);
        } // CreateInvoiceDateField


        public virtual IInvoiceNumberField CreateInvoiceNumberField(string name)
        {
            return (IInvoiceNumberField)CreateNode("InvoiceNumberField", name);
        } // CreateInvoiceNumberField


        public virtual IInvoiceOrderNumberField CreateInvoiceOrderNumberField(string name)
        {
            return (IInvoiceOrderNumberField)CreateNode("InvoiceOrderNumberField", name);
        } // CreateInvoiceOrderNumberField


        public virtual IInvoiceVendorField CreateInvoiceVendorField(string name)
        {
            // The vendor field is created from the InvoiceSender class name; the US variant
            // further down uses USInvoiceSender.
            return (IInvoiceVendorField)CreateNode("InvoiceSender", name);
        } // CreateInvoiceVendorField


        public virtual IInvoiceItemsCustomField CreateInvoiceItemsCustomField(string name)
        {
            // Items fields map to table classes: InvoiceTableCustomField here and
            // InvoiceTableField in the next creator.
            return (IInvoiceItemsCustomField)CreateNode("InvoiceTableCustomField", name);
        } // CreateInvoiceItemsCustomField


        public virtual IInvoiceItemsField CreateInvoiceItemsField(string name)
        {
            return (IInvoiceItemsField)CreateNode("InvoiceTableField", name);
        } // CreateInvoiceItemsField


        public virtual IInvoiceTotalsCustomField CreateInvoiceTotalsCustomField(string name)
        {
            return (IInvoiceTotalsCustomField)CreateNode("InvoiceTotalsCustomField", name);
        } // CreateInvoiceTotalsCustomField


        public virtual IInvoiceTotalsField CreateInvoiceTotalsField(string name)
        {
            return (IInvoiceTotalsField)CreateNode("InvoiceTotalsField", name);
        } // CreateInvoiceTotalsField


        public virtual IItemCountField CreateItemCountField(string name)
        {
            return (IItemCountField)CreateNode("ItemCountField", name);
        } // CreateItemCountField


        public virtual IKeyValueField CreateKeyValueField(string name)
        {
            return (IKeyValueField)CreateNode("KeyValueField", name);
        } // CreateKeyValueField


        public virtual IKeySetField CreateKeySetField(string name)
        {
            return (IKeySetField)CreateNode("KeySetField", name);
        } // CreateKeySetField


        public virtual ILinkField CreateLinkField(string name)
        {
            return (ILinkField)CreateNode("LinkField", name);
        } // CreateLinkField


        public virtual ILink CreateLink(string name)
        {
            return (ILink)CreateNode("Link", name);
        } // CreateLink


        public virtual IMeasurementMark CreateMeasurementMark(string name)
        {
            return (IMeasurementMark)CreateNode("MeasurementMark", name);
        } // CreateMeasurementMark


        public virtual IMultiKeyMultiValue CreateMultiKeyMultiValue(string name)
        {
            return (IMultiKeyMultiValue)CreateNode("MultiKeyMultiValue", name);
        } // CreateMultiKeyMultiValue


        public virtual IPageNumberField CreatePageNumberField(string name)
        {
            return (IPageNumberField)CreateNode("PageNumberField", name);
        } // CreatePageNumberField


        public virtual IPatchCodeField CreatePatchCodeField(string name)
        {
            // Patch code fields come from the PatchcodeFeature class, with a lower-case c and
            // Feature in place of Field.
            return (IPatchCodeField)CreateNode("PatchcodeFeature", name);
        } // CreatePatchCodeField


        public virtual IPhraseField CreatePhraseField(string name)
        {
            return (IPhraseField)CreateNode("PhraseField", name);
        } // CreatePhraseField


        public virtual IPhraseSet CreatePhraseSet(string name)
        {
            return (IPhraseSet)CreateNode("PhraseSet", name);
        } // CreatePhraseSet


        public virtual IPhraseSetField CreatePhraseSetField(string name)
        {
            return (IPhraseSetField)CreateNode("PhraseSetField", name);
        } // CreatePhraseSetField


        public virtual IPixelCountGroup CreatePixelCountGroup(string name)
        {
            return (IPixelCountGroup)CreateNode("PixelCountGroup", name);
        } // CreatePixelCountGroup


        public virtual IPixelCountOperator CreatePixelCountOperator(string name)
        {
            return (IPixelCountOperator)CreateNode("PixelCountOperator", name);
        } // CreatePixelCountOperator


        public virtual IRaster CreateRaster()
        {
            // A raster is an item, so it goes through CreateItem. It takes no name argument, and
            // string.Empty is passed in its place.
            return (IRaster)CreateItem("Raster", string.Empty);
        } // CreateRaster


        public virtual IRegularExpressionField CreateRegularExpressionField(string name)
        {
            // Regular expression fields use the short class name RegExpField.
            return (IRegularExpressionField)CreateNode("RegExpField", name);
        } // CreateRegularExpressionField


        public virtual IRotateOperator CreateRotateOperator(string name)
        {
            return (IRotateOperator)CreateNode("RotateOperator", name);
        } // CreateRotateOperator


        public virtual ISimpleBoxField CreateSimpleBoxField(string name)
        {
            // Simple and structured box fields map to the SimpleBox and StructuredBox classes,
            // without the Field suffix.
            return (ISimpleBoxField)CreateNode("SimpleBox", name);
        } // CreateSimpleBoxField


        public virtual IStructuredBoxField CreateStructuredBoxField(string name)
        {
            return (IStructuredBoxField)CreateNode("StructuredBox", name);
        } // CreateStructuredBoxField


        public virtual ITableField CreateTableField(string name)
        {
            return (ITableField)CreateNode("TableField", name);
        } // CreateTableField


        public virtual ITextField CreateTextField(string name)
        {
            return (ITextField)CreateNode("TextField", name);
        } // CreateTextField


        public virtual IToolkitSequenceOperator CreateImageProcessing(string name)
        {
            // The method name says image processing, but the created class and the returned
            // interface are both ToolkitSequenceOperator.
            return (IToolkitSequenceOperator)CreateNode("ToolkitSequenceOperator", name);
        } // CreateImageProcessing


        public virtual ITypeBase CreateDocumentType(string name)
        {
            return (ITypeBase)CreateNode("DocumentType", name);
        } // CreateDocumentType


        public virtual IUSAddressField CreateUSAddressField(string name)
        {
            return (IUSAddressField)CreateNode("USAddressField", name);
        } // CreateUSAddressField


        public virtual IUSChecksCARField CreateUSChecksCARField(string name)
        {
            // Check CAR and MICR fields map to USChecksCAR and USChecksMICR, without the Field
            // suffix.
            return (IUSChecksCARField)CreateNode("USChecksCAR", name);
        } // CreateUSChecksCARField


        public virtual IUSChecksMICRField CreateUSChecksMICRField(string name)
        {
            return (IUSChecksMICRField)CreateNode("USChecksMICR", name);
        } // CreateUSChecksMICRField


        public virtual IUSInvoiceDateField CreateUSInvoiceDateField(string name)
        {
            return (IUSInvoiceDateField)CreateNode("USInvoiceDateField", name);
        } // CreateUSInvoiceDateField


        public virtual IUSInvoiceNumberField CreateUSInvoiceNumberField(string name)
        {
            return (IUSInvoiceNumberField)CreateNode("USInvoiceNumberField", name);
        } // CreateUSInvoiceNumberField


        public virtual IUSInvoicePONumberField CreateUSInvoicePONumberField(string name)
        {
            // The PO number field maps to USInvoiceOrderNumberField, following the naming of the
            // non-US InvoiceOrderNumberField.
            return (IUSInvoicePONumberField)CreateNode("USInvoiceOrderNumberField", name);
        } // CreateUSInvoicePONumberField


        public virtual IUSInvoiceVendorField CreateUSInvoiceVendorField(string name)
        {
            return (IUSInvoiceVendorField)CreateNode("USInvoiceSender", name);
        } // CreateUSInvoiceVendorField


        public virtual IUSInvoiceItemsField CreateUSInvoiceItemsField(string name)
        {
            return (IUSInvoiceItemsField)CreateNode("USInvoiceTableField", name);
        } // CreateUSInvoiceItemsField


        public virtual IUSInvoiceTotalsField CreateUSInvoiceTotalsField(string name)
        {
            // US invoice totals use the USInvTotExtendField class, whose name is not built from
            // the interface name.
            return (IUSInvoiceTotalsField)CreateNode("USInvTotExtendField", name);
        } // CreateUSInvoiceTotalsField

    } // class ProjectImpl
} // namespace DrabeTix.IdsKernel
