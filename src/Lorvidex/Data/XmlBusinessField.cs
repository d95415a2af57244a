/*
 * Drives the edit cycle of one document field. It keeps what the user typed apart from the
 * script-formatted display text, writes values into the XML model, builds a default verification
 * result, and notifies the UI and the event aggregator. The Value setter records a manual entry.
 * When the field is deselected, IsSelected replays that entry with onDeactivating set, so it is
 * stored as a non-manual value. The context-menu handlers swap date or amount parts through the
 * parent document and write the result back with Belravel raised and scripting disabled. A project
 * whose strategy carries the legacy migration hint defers to the base class instead.
 */
namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Lorvidex.Data.Events;
    using Lorvidex.Services;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using Lorvidex.UI;
    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;
    using System.ComponentModel.Design;
    using Bob;
    using ZENRATOR.IntelligentNormalization;
    using DalmeVia.Common;
    using System.Xml.Linq;


    public class XmlBusinessField : BaseXmlBusinessField , ISelectable, INormalizeValue
    {       
        #region Fields
        private ITrace trace;
        /// <summary>
        /// True while text typed by the user, held in manualInputValue, is pending. While it is
        /// true, the getter returns that text unformatted instead of formattedValue.
        /// </summary>
        private bool manualEntry = false;
        /// <summary>
        /// Raised only around the replay in IsSelected, so that the setter treats that write as
        /// non-manual and clears manualEntry.
        /// </summary>
        public bool onDeactivating = false;
        /// <summary>
        /// Fixed in the constructor. When it is true, Value, OnVerifyValue,
        /// FieldDeactivatedScriptingExtension and Normalize all delegate to the base class.
        /// </summary>
        private readonly bool legacy;


        /// <summary>
        /// When this is assigned, every non-legacy Value write copies the field's HasError into its
        /// RuleError.
        /// </summary>
        public InvoiceTableHeaderField ChecksumRuleField;

        private ContextMenu contextmenu;
        /// <summary>
        /// Cached display text from the scripting service. The getter refreshes it only after a set
        /// has marked valueChanged.
        /// </summary>
        protected string formattedValue = string.Empty;
        private string manualInputValue = string.Empty;
        #endregion

        #region Constructor
        public XmlBusinessField(IUnityContainer services, BusinessDocument parent, BusinessField parentField, DrabeTix.Data.Xml.Field model)
            : this(services, parent, parentField, model, null)
        {
        }

        /// <summary>The value failed its check.</summary>
        public bool IsInvalid
        {
            // A null result counts as valid, so a field that has never been checked is not
            // invalid.
            get { return ValueVerifyResult != null && !ValueVerifyResult.Success; }
        }

        public XmlBusinessField(IUnityContainer services, BusinessDocument parent, BusinessField parentField, DrabeTix.Data.Xml.Field model, OutputField outputField)
            : base(services, parent, parentField, model, outputField)
        {
            //migration
            InvoiceDocumentTypeStrategy strat = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;
            // Only the first output channel's strategy is examined. Any other strategy type leaves
            // strat null, and a null strat is also the condition that adds the amount menu item
            // further down.
            if (strat != null && strat.MigrationHints == "legacy")
            {
                this.legacy = strat.MigrationHints == "legacy";
            }
            else
            {
                this.legacy = false;
            }


            // A model that is already Approved or Error keeps its state. Anything else becomes
            // Error when its value is empty and the output field is NotNull, and Approved
            // otherwise; for example, a new empty required field starts as Error.
            if (model.State != DataState.Approved && model.State != DataState.Error)
            {
                model.State = string.IsNullOrEmpty(model.Value) && outputField.CommonProperties.NotNull ? DataState.Error : DataState.Approved;
            }

            this.DataType = parent.GetDataType(outputField);
            // Plain string fields get no context menu at all, so PopupDataContext leaves their
            // element's menu untouched.
            if (this.DataType != DataType.String)
            {
                this.contextmenu = new ContextMenu();

                MenuItem mi1 = new MenuItem() { Command = ApplicationCommands.Cut, Header = Lorvidex.Data.Properties.Resources.cut };
                this.contextmenu.Items.Add(mi1);

                MenuItem mi2 = new MenuItem() { Command = ApplicationCommands.Copy, Header = Lorvidex.Data.Properties.Resources.copy };
                this.contextmenu.Items.Add(mi2);

                MenuItem mi3 = new MenuItem() { Command = ApplicationCommands.Paste, Header = Lorvidex.Data.Properties.Resources.paste };
                this.contextmenu.Items.Add(mi3);

                if (this.DataType == DataType.Date)
                {
                    // The data-source type is set to Date here because the swap handlers test
                    // DataSourceField.DataType, not this.DataType, before they act.
                    this.outputField.DataSourceField.DataType = DataType.Date;

                    MenuItem mid1 = new MenuItem() { Header = Lorvidex.Data.Properties.Resources.DateContextMenuItemHeader };
                    mid1.Click += Mi_DateMonthClick;
                    this.contextmenu.Items.Add(mid1);

                    MenuItem mid2 = new MenuItem() { Header = Lorvidex.Data.Properties.Resources.DateYearContextMenuItemHeader };
                    mid2.Click += Mi_DateYearClick;
                    this.contextmenu.Items.Add(mid2);
                }

                // The amount swap item is offered only when the first channel has no
                // InvoiceDocumentTypeStrategy.
                if (this.DataType == DataType.Amount && strat == null)
                {
                    this.outputField.DataSourceField.DataType = DataType.Amount;
                    MenuItem mia1 = new MenuItem() { Header = Lorvidex.Data.Properties.Resources.AmountContextMenuItemHeader };
                    mia1.Click += Mi_AmountClick;
                    this.contextmenu.Items.Add(mia1);
                }
            }
        }

        /// <summary>
        /// Applies the amount swap to every Approved amount field of the parent document, using the
        /// same write-back steps as Mi_AmountClick. It then calls SwapAllAmount on the document
        /// once, after the loop.
        /// </summary>
        private void Mi_AllAmountClick(object sender, RoutedEventArgs e)
        {
            foreach (BusinessField x in ((BusinessDocument)this.Parent).Fields)
            {
                XmlBusinessField field = x as XmlBusinessField;
                // Entries that are not XmlBusinessField instances, and amount fields not yet
                // Approved, are skipped.
                if (field != null && x.outputField.DataSourceField.DataType == DataType.Amount && field.Model.State == DataState.Approved)
                {
                    // Belravel is raised so the write-back below is treated as manipulation and not as
                    // user typing.
                    field.Belravel = true;
                    // SwapAmount changes field.Model.Value itself. The value is written back
                    // through the setter only when the document reports success.
                    if (((BusinessDocument)this.Parent).SwapAmount(field.Model, ""))
                    {
                        // The raw annotation is saved first because the non-manual write-back
                        // overwrites it with the swapped text. It is put back only if it held
                        // non-empty text.
                        string prevRaw = "";
                        Annotation a = field.Model.Annotations[BobResult.RawValueAnnotation];
                        if (a != null)
                        {
                            prevRaw = a.Value;
                        }
                        // Scripting is turned off during the write-back, so the setter neither
                        // normalises decimals nor fires OnValueChanged. The previous flag is
                        // restored afterwards rather than simply cleared.
                        bool tmpDis = DisableScripting;
                        DisableScripting = true;
                        field.Value = field.Model.Value;
                        DisableScripting = tmpDis;
                        if (prevRaw.Length > 0)
                        {
                            a.Value = prevRaw;
                        }
                    }
                    field.Belravel = false;
                }
            }
            ((BusinessDocument)this.Parent).SwapAllAmount();
        }

        /// <summary>
        /// Performs the same swap-and-write-back sequence as Mi_AllAmountClick, but only for this
        /// field.
        /// </summary>
        private void Mi_AmountClick(object sender, RoutedEventArgs e)
        {
            // The click does nothing unless the data source is an amount and the model is
            // Approved.
            if (this.outputField.DataSourceField.DataType == DataType.Amount && this.Model.State == DataState.Approved)
            {
                Belravel = true;
                if (((BusinessDocument)this.Parent).SwapAmount(this.Model, ""))
                {
                    string prevRaw = "";
                    Annotation a = this.Model.Annotations[BobResult.RawValueAnnotation];
                    if (a != null)
                    {
                        prevRaw = a.Value;
                    }
                    bool tmpDis = DisableScripting;
                    DisableScripting = true;
                    this.Value = this.Model.Value;
                    DisableScripting = tmpDis;
                    if (prevRaw.Length > 0)
                    {
                        a.Value = prevRaw;
                    }
                }
                Belravel = false;
            }
        }

        /// <summary>
        /// Swaps the day and month through the document using SwapType.DayMonth, then writes the
        /// result back as a non-manual value with scripting off. For example, if the raw annotation
        /// held 03/12 before the swap, it holds 03/12 again afterwards even though the model
        /// carries the swapped date.
        /// </summary>
        private void Mi_DateMonthClick(object sender, RoutedEventArgs e)
        {
            if (this.outputField.DataSourceField.DataType == DataType.Date && this.Model.State == DataState.Approved)
            {
                Belravel = true;
                if (((BusinessDocument)this.Parent).SwapDate(this.Model, "", SwapType.DayMonth))
                {
                    string prevRaw = "";
                    Annotation a = this.Model.Annotations[BobResult.RawValueAnnotation];
                    if (a != null)
                    {
                        prevRaw = a.Value;
                    }
                    bool tmpDis = DisableScripting;
                    DisableScripting = true;
                    this.Value = this.Model.Value;
                    DisableScripting = tmpDis;
                    if (prevRaw.Length > 0)
                    {
                        a.Value = prevRaw;
                    }
                }
                Belravel = false;
            }
        }

        /// <summary>
        /// Follows the same sequence as Mi_DateMonthClick, but swaps day and year using
        /// SwapType.DayYear.
        /// </summary>
        private void Mi_DateYearClick(object sender, RoutedEventArgs e)
        {
            if (this.outputField.DataSourceField.DataType == DataType.Date && this.Model.State == DataState.Approved)
            {
                Belravel = true;
                if (((BusinessDocument)this.Parent).SwapDate(this.Model, "", SwapType.DayYear))
                {
                    string prevRaw = "";
                    Annotation a = this.Model.Annotations[BobResult.RawValueAnnotation];
                    if (a != null)
                    {
                        prevRaw = a.Value;
                    }
                    bool tmpDis = DisableScripting;
                    DisableScripting = true;
                    this.Value = this.Model.Value;
                    DisableScripting = tmpDis;
                    if (prevRaw.Length > 0)
                    {
                        a.Value = prevRaw;
                    }
                }
                Belravel = false;
            }
        }
        #endregion

        #region Private properties

        private ITrace Trace
        {
            get
            {
                if (this.trace == null)
                {
                    // The tracer is created lazily on first use. Because DeclaringType names the
                    // class that declares this getter, subclasses such as XmlBusinessFieldGroup
                    // also log under XmlBusinessField.
                    this.trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
                }

                return this.trace;
            }
        }

        #endregion

        #region Public properties

        public override string Value
        {
            get
            {
                if (!legacy)
                {
                    DrabeTix.Data.Xml.Field m = this.innerModel;
                    // Pending manual text takes priority over formatting, so the user sees exactly
                    // what they typed until the field is deselected.
                    if (this.manualEntry)
                    {
                        Trace.WriteFinest("XmlBusinessField " + m.Name + " Get Value: " + this.manualInputValue);
                        return this.manualInputValue;
                    }

                    // Formatting runs at most once per set, and only after the field is ready.
                    // Until then the previous formattedValue, initially empty, is returned.
                    if (this.IsReady && this.valueChanged)
                    {
                        this.valueChanged = false;
                        this.formattedValue = this.scriptingService.SendFieldToShow(this.Document, m);
                    }

                    Trace.WriteFinest("XmlBusinessField " + m.Name + " Get Value: " + this.formattedValue);
                    return this.formattedValue;

                }
                else
                {
                    return base.Value;
                }
            }
            set
            {
                if (!legacy)
                {
                    // Writes to a read-only or not-yet-ready field are dropped silently, and no
                    // notification is sent.
                    if (this.IsReadOnly)
                    {
                        return;
                    }

                    if (!this.IsReady)
                    {
                        return;
                    }
                    Trace.WriteFinest("XmlBusinessField Set Value: " + value);

                    // Do not set the manual entry flag if BELRAVEL has been set (manipulation)
                    // or in case of deactivating a field
                    if (!this.belravel && !this.onDeactivating)
                    {
                        // While the document is loading, values come from the stored model and are
                        // never counted as manual input.
                        if (!this.Document.DocumentIsLoading)
                        {
                            this.manualInputValue = value;
                            this.manualEntry = true;
                        }
                        else
                        {
                            this.manualEntry = false;
                        }
                    }
                    else
                    {
                        this.manualEntry = false;
                    }

                    string editValue = value;
                    // Captured before the write, for use by OnValueChanged and by the user action
                    // published further down.
                    string oldValue = this.Model.Value;
                    this.Model.Value = editValue;
                    this.Document.ShowAllFieldZones = false;

                    // Reset so that the block further down builds a default result whenever this
                    // is still null after OnValueChanged.
                    this.ValueVerifyResult = null;

                    // The raw annotation records only values that were not typed by the user; if a
                    // ZENRATOR normalisation mark exists, it is removed and the old raw text is kept.
                    if (!this.Document.DocumentIsLoading && !this.manualEntry)
                    {
                        Annotation rawValue = this.Model.Annotations[BobResult.RawValueAnnotation];
                        if (rawValue == null)
                        {
                            rawValue = new Annotation(this.Model.OwnerDataPool, BobResult.RawValueAnnotation);
                            this.Model.Annotations.Add(rawValue);
                        }
                        // When the normalisation mark is present, rawValue keeps its earlier text
                        // and only the mark is removed. The next non-manual write will then record
                        // its own value.
                        Annotation normalised = this.Model.Annotations["__ZENRATORNormalized"];
                        if (normalised != null)
                        {
                            this.Model.Annotations.Remove(normalised);
                        }
                        else
                        {
                            rawValue.Value = value;
                        }
                    }

                    Trace.WriteFiner("Value before formatting: " + this.Model.Value);
                    if (!this.DisableScripting)
                    {
                        // Amount and number values go through the document's decimal normaliser
                        // before the change is reported. Writes made with scripting disabled, such
                        // as swap write-backs, are stored unnormalised.
                        if (this.DataType == DataType.Amount || this.DataType == DataType.Number)
                        {
                            this.Model.Value = this.Document.decimalNormalizer.Work(this.Model.Value);
                        }

                        this.OnValueChanged(oldValue, this.Model.Value);
                    }

                    Trace.WriteFiner("Value after formatting: " + this.Model.Value);

                    // When the field is emptied, its source references are cleared and its zone
                    // becomes an empty rectangle.
                    if (editValue.Length == 0)
                    {
                        this.Model.Sources.Clear();
                        this.Model.Zone = new Rectangle(0, 0, 0, 0);
                    }

                    // create standard verifyResult
                    if (this.ValueVerifyResult == null)
                    {
                        // Both checks use editValue, the text as passed in, not the normalised
                        // model value. An empty value fails only when it is NotNull, and with no
                        // output field the result stays null. A non-empty value passes only if the
                        // model is Approved.
                        if (editValue.Length == 0)
                        {
                            if (this.OutputField != null)
                            {
                                if (this.OutputField.CommonProperties.NotNull)
                                {
                                    // DOK-818 required!
                                    this.ValueVerifyResult = new ValueVerifyResult(editValue, false);
                                }
                                else
                                {
                                    this.ValueVerifyResult = new ValueVerifyResult(editValue, true);
                                }
                            }
                        }
                        else if (this.Model.State == DataState.Approved)
                        {
                            this.ValueVerifyResult = new ValueVerifyResult(editValue, true);
                        }
                        else
                        {
                            this.ValueVerifyResult = new ValueVerifyResult(editValue, false);
                        }
                    }

                    IFieldFilter fieldFilter = this.layoutService.CurrentFilter;
                    // The tab stop is re-evaluated against the current layout filter on every
                    // accepted write.
                    this.IsTabStop = fieldFilter.IsFieldActive(this);

                    // Marks the cached formatted text as stale, so the next getter call reformats
                    // it.
                    this.valueChanged = true;
                    IEventAggregator eventAggregator = this.Services.Resolve<IEventAggregator>();
                    // The action carries the incoming value, not the normalised one. It is
                    // published for every accepted write, including swap write-backs and the
                    // deselect replay.
                    ChangeFieldValueUserAction userAction = new ChangeFieldValueUserAction(DateTime.Now, this, oldValue, value);
                    eventAggregator.GetEvent<UserActionEvent>().Publish(userAction);

                    this.SendPropertyChanged("Value");
                    this.SendPropertyChanged("HasError");
                    this.SendPropertyChanged("IsConfirmed");
                    this.SetSnippedCacheNull();
                    this.SendPropertyChanged("FieldImageSource");



                    // show hide orderitems table
                    if (this.Model.Name == "ListPO" || this.Model.Name == "InvoiceOrderNumber")
                    {
                        // Editing one of the two order-number fields re-evaluates whether the
                        // InvoiceItems table is shown. The table's own ShowTable is used for the
                        // two known table types; otherwise this field's Visible setting is used.
                        XmlBusinessField orderTableField = this.Document.GetBusinessField("InvoiceItems");
                        if (orderTableField != null)
                        {
                            bool isVisible = this.OutputField.PresentationProperties.Visible;
                            if (orderTableField is InvoiceTableBusinessField)
                            {
                                isVisible = ((InvoiceTableBusinessField)orderTableField).ShowTable;
                            }
                            else if (orderTableField is BusinessDataGrid)
                            {
                                isVisible = ((BusinessDataGrid)orderTableField).ShowTable;
                            }

                            // Focus handling is suppressed only for the layout switch and the
                            // ShowTable notification, then re-enabled.
                            this.Document.IgnoreFocusBehavior = true;
                            layoutService.EnableLayout3(isVisible);
                            orderTableField.SendPropertyChanged("ShowTable");
                            this.Document.IgnoreFocusBehavior = false;
                        }
                    }

                    if (this.ChecksumRuleField != null)
                    {
                        // RuleError mirrors HasError as it stands after this write.
                        ChecksumRuleField.RuleError = this.HasError;
                    }
                }
                else
                {
                    base.Value = value;
                }
            }
        }

        /// <summary>
        /// Attaches the menu only when one was built, which happens only for non-string fields. The
        /// same ContextMenu instance is reused for every element passed in.
        /// </summary>
        public void PopupDataContext(FrameworkElement fe)
        {
            if (contextmenu != null)
            {
                fe.ContextMenu = this.contextmenu;
                fe.ContextMenu.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Public methodes

        /// <summary>
        /// Runs deactivation scripting with the current Belravel flag. A ScriptingException is
        /// reported through RejectInternalNextData and makes the deactivation fail.
        /// </summary>
        public override bool FieldDeactivatedScriptingExtension()
        {
            if (!legacy)
            {
                DrabeTix.Data.Xml.Field m = this.innerModel;

                try
                {
                    // start scripting
                    this.scriptingService.SendFieldDeactivated(this.Document, m, this.belravel);
                    this.SendPropertyChanged("Value");
                }
                catch (ScriptingException ex)
                {
                    BusinessApplication ba = this.Document.Root.Application as BusinessApplication;
                    ba.RejectInternalNextData(ex.Message, 2);
                    return false;
                }
                // Belravel is cleared only on success; after a script failure it stays set.
                this.belravel = false;

                // Success also requires that scripting did not leave the model in the Error state.
                return m.State != DataState.Error;
            }
            else
            {
                return base.FieldDeactivatedScriptingExtension();
            }
        }


        /// <summary>
        /// Only the NotNull rule is checked here. A null or empty value fails with the
        /// EmptyValueNotAllowed message when the field is required; any other value passes.
        /// </summary>
        public override ValueVerifyResult OnVerifyValue(string value)
        {
            if (!legacy)
            {
                if (this.OutputField != null && this.OutputField.CommonProperties.NotNull && string.IsNullOrEmpty(value))
                {
                    return new ValueVerifyResult(value, false, Lorvidex.Data.Properties.Resources.EmptyValueNotAllowed);
                }

                return new ValueVerifyResult(value, true);
            }
            else
            {
                return base.OnVerifyValue(value);
            }
        }
        #endregion


        #region ISelectable options
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }

            set
            {
                // Deselecting the field with a pending, valid manual entry replays that entry as a
                // non-manual write. The replay clears manualEntry, so the getter switches back to
                // formatted text. An invalid entry stays pending and is still shown as typed.
                if (!value && this.manualEntry && !this.IsInvalid)
                {
                    this.onDeactivating = true;
                    this.Value = this.manualInputValue;
                    this.onDeactivating = false;
                }

                // Moving from selected to deselected always refreshes the displayed value, even
                // when no replay happened.
                if (!value && value != base.IsSelected)
                {
                    this.SendPropertyChanged("Value");
                }

                base.IsSelected = value;
            }
        }
        #endregion

        #region INormalizeValue implementation
        public override string Normalize(string value)
        {
            if (!legacy)
            {
                // Non-legacy fields return null here. Amounts and numbers are normalised in the
                // Value setter instead.
                return null;
            }
            else
            {
                return base.Normalize(value);
            }
        }
        #endregion

        public HorizontalAlignment TextAlignment
        {
            get
            {
                // Amounts and numbers are right-aligned; every other type is left-aligned.
                if (DataType == DataType.Amount || DataType == DataType.Number)
                {
                    return HorizontalAlignment.Right;
                }
                else
                {
                    return HorizontalAlignment.Left;
                }
            }
        }

        /// <summary>
        /// Set once in the constructor by asking the parent document for the output field's type.
        /// </summary>
        public DataType DataType { get; }
    }
}
