// BusinessDocument stands in no folder; written from its callers (the business root, fields, grids,
// images, user actions, behaviours, the scripting service, the custom helper and the invoice
// validation module): the view model of one document of the data pool. It makes one business field
// per output field of the current profile's output channel, in the control type's kind, bound to the
// document's field of the output field's data source name, and one business image per image source.
namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using DalmeVia.Common;
    using DrabeTix.Data.Xml;
    using Lorvidex.Services;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using Microsoft.Practices.Unity;
    using ZENRATOR.IntelligentNormalization;
    using Field = DrabeTix.Data.Xml.Field;
    using ImageSource = DrabeTix.Data.Xml.ImageSource;

    public class BusinessDocument : ViewModel, ISelectable
    {
        private readonly SapConnectorValidation scv;
        private bool showAllFieldZones;
        private BusinessImage selectedImage;
        private DecimalNormalizer decimalNormalizerInstance;

        public BusinessDocument(IUnityContainer services, BusinessRoot root, Document model, DocumentTypeDescriptor type, ref bool containsErrors, SapConnectorValidation scv)
            : base(services, root)
        {
            Model = model;
            DocumentType = type;
            this.scv = scv;
            DisplayCulture = CultureInfo.CurrentUICulture;
            Fields = new ObservableCollection<BusinessField>();
            OverallFieldList = new List<BusinessField>();
            DataGridFields = new List<BusinessDataGrid>();
            InvoiceTableFields = new List<InvoiceTableBusinessField>();
            Images = new ObservableCollection<BusinessImage>();

            NextImageCommand = new DelegateCommand<object>(param => SelectImage(Images.IndexOf(SelectedImage) + 1), param => Images.IndexOf(SelectedImage) < Images.Count - 1);
            PreviousImageCommand = new DelegateCommand<object>(param => SelectImage(Images.IndexOf(SelectedImage) - 1), param => Images.IndexOf(SelectedImage) > 0);
            FirstImageCommand = new DelegateCommand<object>(param => SelectImage(0), param => Images.Count > 0 && Images.IndexOf(SelectedImage) != 0);
            LastImageCommand = new DelegateCommand<object>(param => SelectImage(Images.Count - 1), param => Images.Count > 0 && Images.IndexOf(SelectedImage) != Images.Count - 1);

            DocumentIsLoading = true;
            try
            {
                CreateImages();
                CreateFields();
            }
            finally
            {
                DocumentIsLoading = false;
            }
            containsErrors = containsErrors || OverallFieldList.Any(f => f.HasError);
        }

        #region Model and context

        /// <summary>The document of the data pool.</summary>
        public Document Model { get; set; }

        public DocumentTypeDescriptor DocumentType { get; private set; }

        public BusinessRoot Root
        {
            get { return Parent as BusinessRoot; }
        }

        public string Name
        {
            get { return Model.Name; }
        }

        public int Index
        {
            get { return Root == null ? 0 : Root.Documents.IndexOf(this) + 1; }
        }

        public CultureInfo DisplayCulture { get; set; }

        public ProjectManager ProjectManager
        {
            get { return ProjectManager.Instance; }
        }

        public RoleService RoleService
        {
            get { return Services.Resolve<RoleService>(); }
        }

        public LayoutService LayoutService
        {
            get { return Services.Resolve<LayoutService>(); }
        }

        /// <summary>The key that moves to the next field, as the role service holds it.</summary>
        public Key TabKey
        {
            get { return (Key)RoleService.TabKey; }
        }

        /// <summary>A document whose type the schema does not know by name.</summary>
        public bool IsUnknownDocument
        {
            get { return DocumentType == null || DocumentType.SchemaItem == null || DocumentType.SchemaItem.Name != Model.Name; }
        }

        /// <summary>The decimal normaliser of the document's full texts, made on first use.</summary>
        public DecimalNormalizer decimalNormalizer
        {
            get
            {
                if (decimalNormalizerInstance == null)
                {
                    decimalNormalizerInstance = new DecimalNormalizer(new System.Xml.XmlDocument[0]);
                }
                return decimalNormalizerInstance;
            }
        }

        public bool DocumentIsLoading { get; private set; }

        /// <summary>Set while the table auto-completion fills a table.</summary>
        public bool TacInProgress { get; set; }

        /// <summary>Set while the table auto-update runs.</summary>
        public bool TAuInProgress { get; set; }

        public bool IgnoreFocusBehavior { get; set; }

        public bool ShowAllFieldZones
        {
            get { return showAllFieldZones; }
            set
            {
                showAllFieldZones = value;
                SendPropertyChanged("ShowAllFieldZones");
            }
        }

        #endregion

        #region Fields

        /// <summary>The shown fields, in the channel's order.</summary>
        public ObservableCollection<BusinessField> Fields { get; private set; }

        /// <summary>Every field made, hidden ones included, in the channel's order.</summary>
        public List<BusinessField> OverallFieldList { get; private set; }

        public List<BusinessDataGrid> DataGridFields { get; private set; }

        public List<InvoiceTableBusinessField> InvoiceTableFields { get; private set; }

        public List<BusinessField> VisibleFieldList
        {
            get { return Fields.Where(f => f.IsVisible).ToList(); }
        }

        /// <summary>The visible fields with a label: all but buttons and tables.</summary>
        public List<BusinessField> LabelledFieldList
        {
            get { return VisibleFieldList.Where(f => !(f is ButtonBusinessField) && !(f is BusinessDataGrid) && !(f is InvoiceTableBusinessField)).ToList(); }
        }

        /// <summary>The field that has the selection; setting it selects the field.</summary>
        public BusinessField SelectedField
        {
            get { return OverallFieldList.FirstOrDefault(f => f.IsSelected); }
            set
            {
                if (value != null && !value.IsSelected)
                {
                    value.IsSelected = true;
                }
            }
        }

        public bool HasError
        {
            get { return OverallFieldList.Any(f => f.HasError); }
        }

        public int FieldErrorCount
        {
            get { return OverallFieldList.Count(f => f.HasError); }
        }

        /// <summary>The errors of the fields, by field name (tables by cell), with their messages.</summary>
        public Dictionary<string, string> DetailedFieldErrors
        {
            get
            {
                Dictionary<string, string> errors = new Dictionary<string, string>();
                foreach (BusinessField businessField in OverallFieldList)
                {
                    BusinessDataGrid grid = businessField as BusinessDataGrid;
                    if (grid != null)
                    {
                        foreach (KeyValuePair<string, string> error in grid.GetAllErrors())
                        {
                            errors[error.Key] = error.Value;
                        }
                    }
                    else if (businessField.HasError)
                    {
                        errors[businessField.Name] = businessField.ValueVerifyResult == null ? string.Empty : businessField.ValueVerifyResult.Message;
                    }
                }
                return errors;
            }
        }

        public event EventHandler FieldArrangeRequest;

        /// <summary>
        /// Makes the fields of the profile's first output channel: one per output field, of the kind
        /// its control type asks for, over the document's field of the data source field's name.
        /// </summary>
        protected void CreateFields()
        {
            ProjectDescriptor current = ProjectManager.Instance.CurrentProject;
            if (current == null || current.Project == null || current.Project.OutputChannels.Count == 0)
            {
                return;
            }
            OutputChannel channel = current.Project.OutputChannels[0];
            int groupIndex = 0;
            foreach (OutputField outputField in channel.OutputFields)
            {
                if (outputField.DataSourceField == null)
                {
                    continue;
                }
                Field model = Model.Fields[outputField.DataSourceField.Name] as Field;
                if (model == null)
                {
                    model = new Field(Model.OwnerDataPool, outputField.DataSourceField.Name);
                    Model.Fields.Add(model);
                }
                foreach (BusinessField field in CreateFields(outputField, model, ref groupIndex))
                {
                    AddField(field, outputField);
                }
            }
        }

        private IEnumerable<BusinessField> CreateFields(OutputField outputField, Field model, ref int groupIndex)
        {
            List<BusinessField> fields = new List<BusinessField>();
            switch (outputField.PresentationProperties.ControlType)
            {
                case ControlType.Button:
                    fields.Add(new ButtonBusinessField(Services, this, model, outputField));
                    break;
                case ControlType.Checkbox:
                case ControlType.CheckBox:
                    fields.Add(new CheckBoxBusinessField(Services, this, model, outputField));
                    break;
                case ControlType.ComboBox:
                case ControlType.Dropdown:
                    fields.Add(new ComboBoxBusinessField(Services, this, model, outputField));
                    break;
                case ControlType.ListBox:
                    fields.Add(new ListBoxBusinessField(Services, this, model, outputField));
                    break;
                case ControlType.LookupList:
                    fields.Add(new LookupListBusinessField(Services, this, model, outputField));
                    break;
                case ControlType.Address:
                    fields.Add(new LookupAddressBusinessField(Services, this, model, outputField, groupIndex++));
                    break;
                case ControlType.FieldGroup:
                    fields.Add(new XmlBusinessFieldGroup(Services, this, null, model, outputField, groupIndex++));
                    break;
                case ControlType.AmountTable:
                    // the amounts and, in the amount group's tax group, the tax rows
                    fields.Add(new BusinessAmountDataGrid(Services, this, model, outputField));
                    fields.Add(new BusinessTaxDataGrid(Services, this, model, outputField));
                    break;
                case ControlType.Table:
                case ControlType.InvoiceItemTable:
                case ControlType.TableClassicView:
                    fields.Add(new InvoiceTableBusinessField(Services, this, model, outputField));
                    break;
                default:
                    fields.Add(new XmlBusinessField(Services, this, null, model, outputField));
                    break;
            }
            return fields;
        }

        private void AddField(BusinessField field, OutputField outputField)
        {
            OverallFieldList.Add(field);
            if (field is BusinessDataGrid)
            {
                DataGridFields.Add((BusinessDataGrid)field);
            }
            if (field is InvoiceTableBusinessField)
            {
                InvoiceTableFields.Add((InvoiceTableBusinessField)field);
            }
            if (outputField.PresentationProperties.Visible)
            {
                Fields.Add(field);
            }
        }

        /// <summary>The business field over the document's field of that name, or null.</summary>
        public XmlBusinessField GetBusinessField(string name)
        {
            return OverallFieldList.OfType<XmlBusinessField>().FirstOrDefault(f => f.Name == name);
        }

        public XmlBusinessField GetBusinessField(IField model)
        {
            return model == null ? null : GetBusinessField(model.Name);
        }

        public BusinessTaxDataGrid GetBusinessTaxDataGrid()
        {
            return DataGridFields.OfType<BusinessTaxDataGrid>().FirstOrDefault();
        }

        /// <summary>The data type of the output field's data source field.</summary>
        public DalmeVia.Common.DataType GetDataType(OutputField outputField)
        {
            return outputField.DataSourceField.DataType;
        }

        /// <summary>The combo box entries of the output field, in their order.</summary>
        public IEnumerable<ComboBoxItem> GetComboBoxTranslations(OutputField outputField)
        {
            ComboBoxSettings settings = outputField.PresentationProperties.ComboBoxSettings;
            return settings == null ? Enumerable.Empty<ComboBoxItem>() : settings.List;
        }

        /// <summary>
        /// The check result of a table cell: the root's result of the cell's table, its sub-result of
        /// the cell's column at the row index.
        /// </summary>
        public CheckResult GetCheckResult(IField field, int row)
        {
            CheckResult table = TableCheckResult(field);
            return table == null ? null : table.GetSubField(field.Name, row);
        }

        /// <summary>Drops the cell's check result; true when there was one.</summary>
        public bool RemoveCheckResult(IField field, int row)
        {
            CheckResult table = TableCheckResult(field);
            CheckResult cell = table == null ? null : table.GetSubField(field.Name, row);
            return cell != null && table.Subfields.Remove(cell);
        }

        private CheckResult TableCheckResult(IField field)
        {
            if (Root == null || Root.CheckResult == null)
            {
                return null;
            }
            for (DataNode node = ((DataNode)field).ParentNode as DataNode; node != null; node = node.ParentNode as DataNode)
            {
                CheckResult result;
                if (node is DrabeTix.Data.Xml.Table && Root.CheckResult.TryGetValue(node.Name, out result))
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>Tells the views to lay the fields out again.</summary>
        public void RefreshFieldPositions()
        {
            if (FieldArrangeRequest != null)
            {
                FieldArrangeRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>Makes the fields again from the model, as after a document type change.</summary>
        public void RefreshFields()
        {
            foreach (BusinessField field in OverallFieldList)
            {
                field.Terminate();
            }
            Fields.Clear();
            OverallFieldList.Clear();
            DataGridFields.Clear();
            InvoiceTableFields.Clear();
            DocumentIsLoading = true;
            try
            {
                CreateFields();
            }
            finally
            {
                DocumentIsLoading = false;
            }
            RefreshFieldPositions();
            SendPropertyChanged("Fields");
        }

        /// <summary>
        /// The item sign flags show their values again after the credit memo or the net amount
        /// changed. The document does not work the flags out itself, so it answers false and the
        /// validation module checks them in the data pool.
        /// </summary>
        public bool RefreshInvoiceItemsSignFlag()
        {
            foreach (InvoiceTableBusinessField table in InvoiceTableFields)
            {
                foreach (InvoiceTableRow row in table.InvoiceTableRows)
                {
                    foreach (InvoiceItemBusinessFlagField flag in row.Fields.OfType<InvoiceItemBusinessFlagField>())
                    {
                        flag.SendPropertyChanged("Value");
                    }
                }
            }
            return false;
        }

        /// <summary>A table's rows changed: the fields show their values again and are laid out anew.</summary>
        public void OnTableRowsChanged()
        {
            foreach (BusinessField field in OverallFieldList)
            {
                field.SendPropertyChanged("Value");
            }
            RefreshFieldPositions();
        }

        /// <summary>Fills the table field's grid again from its model.</summary>
        public void RefreshTable(BusinessField tableField)
        {
            BusinessDataGrid grid = tableField as BusinessDataGrid;
            if (grid != null)
            {
                grid.fillDataTable();
            }
            tableField.SendPropertyChanged("Value");
        }

        /// <summary>
        /// The invoice table's view: 0 hides the table and 1 shows it; 2 and 3 let it be edited or
        /// not.
        /// </summary>
        public void showTable(int mode)
        {
            foreach (InvoiceTableBusinessField table in InvoiceTableFields)
            {
                if (mode == 0 || mode == 1)
                {
                    table.ShowTable = mode == 1;
                    table.SendPropertyChanged("ShowTable");
                }
                else
                {
                    table.IsEditable = mode == 2;
                }
            }
            RefreshFieldPositions();
        }

        /// <summary>The widest minimum label of the labelled fields goes to all of them.</summary>
        public void SetMinLabelLengths()
        {
            List<BusinessField> labelled = LabelledFieldList;
            double width = labelled.Count == 0 ? 0 : labelled.Max(f => f.ActualLabelWidth);
            foreach (BusinessField field in labelled)
            {
                field.MinLabelWidth = width;
            }
        }

        #endregion

        #region Navigation

        private bool IsFocusable(BusinessField field)
        {
            return field.IsVisible && !field.IsReadOnly;
        }

        public BusinessField GetFirstFocusableField()
        {
            return Fields.FirstOrDefault(IsFocusable);
        }

        public BusinessField GetLastFocusableField()
        {
            return Fields.LastOrDefault(IsFocusable);
        }

        public BusinessField GetNextFocusableField(BusinessField field)
        {
            return Fields.Skip(Fields.IndexOf(field) + 1).FirstOrDefault(IsFocusable);
        }

        public BusinessField GetPreviousFocusableField(BusinessField field)
        {
            int index = Fields.IndexOf(field);
            return index <= 0 ? null : Fields.Take(index).LastOrDefault(IsFocusable);
        }

        public BusinessField GetNextTabbedField(BusinessField field)
        {
            return Fields.Skip(Fields.IndexOf(field) + 1).FirstOrDefault(f => IsFocusable(f) && f.IsTabStop);
        }

        public BusinessField GetPreviousTabbedField(BusinessField field)
        {
            int index = Fields.IndexOf(field);
            return index <= 0 ? null : Fields.Take(index).LastOrDefault(f => IsFocusable(f) && f.IsTabStop);
        }

        private static void Focus(BusinessField field)
        {
            if (field != null)
            {
                field.IsSelected = true;
                field.SetFocus();
            }
        }

        public void SetFocusToFirstField()
        {
            Focus(GetFirstFocusableField());
        }

        public void SetFocusToLastField()
        {
            Focus(GetLastFocusableField());
        }

        public void SetFocusToFirstTabField()
        {
            Focus(Fields.FirstOrDefault(f => IsFocusable(f) && f.IsTabStop));
        }

        public void SetFocusToLastTabField()
        {
            Focus(Fields.LastOrDefault(f => IsFocusable(f) && f.IsTabStop));
        }

        public void SetFocusToCurrentField()
        {
            Focus(SelectedField ?? GetFirstFocusableField());
        }

        /// <summary>The first button of the document gets the focus, as after the last field.</summary>
        public void SetFocusToButton()
        {
            Focus(Fields.OfType<ButtonBusinessField>().FirstOrDefault(IsFocusable));
        }

        /// <summary>The invoice table adds a row, whose first cell gets the focus.</summary>
        public void SetFocusToNewTableRow(System.Drawing.Point point)
        {
            InvoiceTableBusinessField table = InvoiceTableFields.FirstOrDefault();
            if (table != null && table.CanAddRow())
            {
                table.AddRow();
                Focus(table);
            }
        }

        /// <summary>Moves to the next image page; with wrap, from the last to the first.</summary>
        public void SetFocusToNextImagePage(bool wrap)
        {
            int index = Images.IndexOf(SelectedImage) + 1;
            if (index >= Images.Count && wrap)
            {
                index = 0;
            }
            SelectImage(index);
        }

        /// <summary>The document's keys: Ctrl+PageDown and Ctrl+PageUp turn the image pages.</summary>
        public void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                return;
            }
            if (e.Key == Key.PageDown && NextImageCommand.CanExecute(null))
            {
                NextImageCommand.Execute(null);
                e.Handled = true;
            }
            else if (e.Key == Key.PageUp && PreviousImageCommand.CanExecute(null))
            {
                PreviousImageCommand.Execute(null);
                e.Handled = true;
            }
        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region Images

        public ObservableCollection<BusinessImage> Images { get; private set; }

        public DelegateCommand<object> NextImageCommand { get; private set; }
        public DelegateCommand<object> PreviousImageCommand { get; private set; }
        public DelegateCommand<object> FirstImageCommand { get; private set; }
        public DelegateCommand<object> LastImageCommand { get; private set; }

        /// <summary>An image of the document could not be read.</summary>
        public bool ImageErrors { get; set; }

        public BusinessImage SelectedImage
        {
            get { return selectedImage; }
            set
            {
                selectedImage = value;
                SendPropertyChanged("SelectedImage");
                RaiseImageCommands();
            }
        }

        protected void CreateImages()
        {
            foreach (ImageSource source in Model.Sources.OfType<ImageSource>())
            {
                Images.Add(new BusinessImage(Services, this, source, scv));
            }
            if (Images.Count > 0)
            {
                selectedImage = Images[0];
            }
        }

        private void SelectImage(int index)
        {
            if (index >= 0 && index < Images.Count)
            {
                Images[index].IsSelected = true;
                SelectedImage = Images[index];
            }
        }

        private void RaiseImageCommands()
        {
            NextImageCommand.RaiseCanExecuteChanged();
            PreviousImageCommand.RaiseCanExecuteChanged();
            FirstImageCommand.RaiseCanExecuteChanged();
            LastImageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>The business image of the field's first image source, or the selected one.</summary>
        public BusinessImage GetBusinessImage(Field field)
        {
            ImageSource source = field == null ? null : field.Sources.OfType<ImageSource>().FirstOrDefault();
            if (source != null)
            {
                foreach (BusinessImage image in Images)
                {
                    if (image.ImageSource != null && image.ImageSource.Url == source.Url)
                    {
                        return image;
                    }
                }
            }
            return SelectedImage;
        }

        public void ForceSelectedImageUpdate()
        {
            SendPropertyChanged("SelectedImage");
        }

        public void OnImageMultiSelectionChanged(BusinessImage image)
        {
            SelectedImage = image;
        }

        /// <summary>The images are made again from the model's image sources; the page number stays selected.</summary>
        public void RefreshImages(int pageNumber)
        {
            Images.Clear();
            CreateImages();
            SelectImage(pageNumber - 1);
        }

        /// <summary>Selects the page of that number, as the download names it.</summary>
        public void SelectDownloadedImage(string pageNumber)
        {
            int page;
            if (int.TryParse(pageNumber, out page))
            {
                SelectImage(page - 1);
            }
        }

        public void RefreshImageCache()
        {
            foreach (BusinessImage image in Images)
            {
                image.SendPropertyChanged("ImageSource");
            }
        }

        public bool CanRemove(BusinessImage image)
        {
            return Images.Count > 1 && Images.Contains(image);
        }

        /// <summary>The page leaves the document and its model.</summary>
        public void Remove(BusinessImage image)
        {
            if (!CanRemove(image))
            {
                return;
            }
            Images.Remove(image);
            Model.Sources.Remove(image.ImageSource);
            if (SelectedImage == image)
            {
                SelectedImage = Images.FirstOrDefault();
            }
            RaiseImageCommands();
        }

        #endregion

        #region Swapping

        /// <summary>Swaps the parts of every date field; true when any changed.</summary>
        public bool SwapAllDates(SwapType swapType)
        {
            bool changed = false;
            foreach (XmlBusinessField field in OverallFieldList.OfType<XmlBusinessField>())
            {
                if (GetDataType(field.OutputField) == DalmeVia.Common.DataType.Date)
                {
                    changed |= SwapDate(field.Model, string.Empty, swapType);
                }
            }
            return changed;
        }

        /// <summary>
        /// Swaps day and month of a date value (dd.mm.yyyy, dd/mm/yyyy, dd-mm-yyyy); the separator
        /// stays. False when the value is no date of three parts or the swap gives no valid date.
        /// </summary>
        public bool SwapDate(IField field, string format, SwapType swapType)
        {
            if (field == null || string.IsNullOrEmpty(field.Value))
            {
                return false;
            }
            char separator = field.Value.FirstOrDefault(c => c == '.' || c == '/' || c == '-');
            string[] parts = separator == '\0' ? new string[0] : field.Value.Split(separator);
            int day, month;
            if (parts.Length != 3 || !int.TryParse(parts[0], out day) || !int.TryParse(parts[1], out month) || day > 12 || day == month)
            {
                return false;
            }
            field.Value = parts[1] + separator + parts[0] + separator + parts[2];
            return true;
        }

        /// <summary>Swaps the sign of every amount field; true when any changed.</summary>
        public bool SwapAllAmount()
        {
            bool changed = false;
            foreach (XmlBusinessField field in OverallFieldList.OfType<XmlBusinessField>())
            {
                if (GetDataType(field.OutputField) == DalmeVia.Common.DataType.Amount)
                {
                    changed |= SwapAmount(field.Model, string.Empty);
                }
            }
            return changed;
        }

        /// <summary>Turns a positive amount negative and back; false for an empty value.</summary>
        public bool SwapAmount(IField field, string format)
        {
            if (field == null || string.IsNullOrEmpty(field.Value))
            {
                return false;
            }
            string value = field.Value.Trim();
            field.Value = value.StartsWith("-") ? value.Substring(1) : "-" + value;
            return true;
        }

        #endregion

        #region Selection

        public ISelectionScope SelectionScope
        {
            get { return Services.Resolve<ISelectionScope>("DocumentSelectionScope"); }
        }

        public bool IsSelected
        {
            get { return SelectionScope.IsSelectedItem(this); }
            set
            {
                if (value ? SelectionScope.SelectItem(this) : SelectionScope.DeselectItem(this))
                {
                    SendPropertyChanged("IsSelected");
                }
            }
        }

        #endregion

        /// <summary>A document over a copy of the model, of the same type.</summary>
        public BusinessDocument Clone()
        {
            bool containsErrors = false;
            return new BusinessDocument(Services, Root, (Document)((IDataNode)Model).Clone(), DocumentType, ref containsErrors, scv);
        }

        protected override void OnTerminating()
        {
            foreach (BusinessField field in OverallFieldList)
            {
                field.Terminate();
            }
            foreach (BusinessImage image in Images)
            {
                image.Terminate();
            }
            base.OnTerminating();
        }
    }
}
