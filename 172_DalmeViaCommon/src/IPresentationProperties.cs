using System;

namespace DalmeVia.Common
{
	/// <summary>
	/// Says how one field is shown and edited on the form: control kind, label, visibility,
	/// read-only state and tab order.
	/// </summary>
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
        /// Members take their numbers from their order. Inserting one shifts the stored values of
        /// all that follow.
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
        Picklist,
        // the country strategies' names of another version for the same controls
        CheckBoxControl = CheckBox,
        ComboBoxControl = ComboBox,
        Combobox = ComboBox,
        LookupListControl = LookupList,
        LookupTextControl = LookupList,
        LookupListWithExampleInFull = LookupList,
        Lookup = Address,
        TableLookup = LookupList,
        ComboboxFromTable = LookupList,
        FixedList = ItemSignFlag,
        Memo = MultiValue,
        RadioButtonControl = ItemSignFlag,
        LongValueControl = MultiValue,
        Chopped = MultiValue,
        KeywordDropdownList = Dropdown,
        Stringlist = List,
        // the invoice table's item qualifier column
        DuplicateInput = ItemQualifier,
        // the invoice validation module's names: the check box, the item table and the amount table
        Check_Box = CheckBox,
        Table_Recurrent = InvoiceItemTable,
        Table_Fixed = AmountTable,
        // the field editor's names: its text box, the grid of a custom table and the table of an array field
        Textbox = TextBox,
        DataGridView = DataGrid,
        ArrayTable = InvoiceItemTable
    }

}
