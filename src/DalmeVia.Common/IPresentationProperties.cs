/*
 * Declares the display settings of a field: label, control, combo box and lookup list settings,
 * read-only, visibility, tab order and line placement, together with the enumeration of render
 * controls a field can use. PresentationProperties implements the interface.
 */
using System;

namespace DalmeVia.Common
{
	public interface IPresentationProperties
	{
		ComboBoxSettings ComboBoxSettings { get; set; }

		ControlType ControlType { get; set; }

		string Label { get; set; }

        bool DisplayInSeparateLine { get; set; }

        LookupListSettings LookupListSettings { get; set; }

		bool ReadOnly { get; set; }

		bool Visible { get; set; }
		
        int TabOrder { get; set; }
	}

    /// <summary>
    /// The GUI render control which can be shown.
    /// </summary>
    [Serializable]
    public enum ControlType
    {
        /// <summary>
        /// Members are numbered by position from 0 (TextBox is 0), so inserting or reordering
        /// members changes the numbers of later ones. Names that differ only in case, such as
        /// Checkbox and CheckBox or Dropdown and dropdown, are separate values.
        /// </summary>
        TextBox,
        Checkbox,
        ComboBox,
        LookupList,
        Table,
        Button,
        ItemQualifier,
        ItemSignFlag,
        Address,
        ListBox,
        DataGrid,
        FieldGroup,
        AmountTable,
        AmountBlockVendorInvoice,
        AmountBox,
        CheckBox,
        ComplexBarcode,
        DependentPartners,
        Detail,
        Dropdown,
        FulltextElement,
        GRIDCONTROL,
        IndiaQRCode,
        InvoiceItemTable,
        List,
        ListView,
        MultiLineText,
        MultiValue,
        SwissQRCode,
        TableClassicView,
        TagField,
        TextBoxControl,
        autofillable_table,
        dropdown,
        staticTable,
        picture,
        RegExp,
        SystemLabel,
        DownloadTextBox,
        LookupMatrix,
        Generic,
        Picklist
    }

}
