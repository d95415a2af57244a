/*
 * Represents one field of a business document as a view model. It keeps the field's verification
 * result, confirmation, tab-stop, visibility and label-width state, and tells the owning
 * BusinessDocument when its error state changes. The constructor resolves LayoutService, sets
 * defaults, calls Prepare to install a successful empty verification result, then passes the field
 * to the construction strategy; OnTerminating passes it back to the strategy on teardown.
 * Selection goes through a named ISelectionScope resolved from the container, and selecting or
 * deselecting updates the document's SelectedField and runs the scripting hooks. Most value, zone
 * and scripting members are virtual with empty or neutral defaults for subclasses to replace.
 * ChecksumField is a plain pair of table name and column name.
 */
namespace Lorvidex.Data
{
    using System;
    using System.Windows;
    using Lorvidex.Services;
    using Microsoft.Practices.Unity;
    using DalmeVia.Common;
    using DrabeTix.Rules.DataTypeLocator;

    public class ChecksumField
    {
        public string tablename;
        public string colname;

        public ChecksumField(string tablename, string colname)
        {
            this.tablename = tablename;
            this.colname = colname;
        }
    }

    /// <summary>
    /// Holds informations about a fields' value (on currently selected document)
    /// </summary>
    public class BusinessField : ViewModel, ISelectable, INormalizeValue
    {
        /// <summary>
        /// Backing field for ValueVerifyResult. The IsConfirmed setter reads it directly, so it
        /// must be non-null by then; Prepare assigns it during construction unless base.IsReady is
        /// already true.
        /// </summary>
        private ValueVerifyResult valueVerifyResult;
        /// <summary>
        /// Read by TabComparerBF to find this field's tab order; when it is null, that comparer
        /// sorts the field before every field that has one.
        /// </summary>
        internal OutputField outputField;

        /// <summary>
        /// Parent must be a non-null BusinessDocument, because Prepare assigns ValueVerifyResult
        /// and that setter notifies Document. Defaults are set first, Prepare second and
        /// DoConstruction last, so the strategy always sees an initialised field with a
        /// verification result.
        /// </summary>
        public BusinessField(IUnityContainer services, BusinessDocument parent, BusinessField parentField)
            : base(services, parent)
        {
            LayoutService = base.Services.Resolve<LayoutService>();
            this.ParentField = parentField;                         // Should be NULL for the main document.

            this.isTabStop = true;
            this.isConfirmed = false;
            this.belravel = false;
            this.Raster = new FieldRasterSettings();
            this.RequestFocusWhenLoaded = false;
            this.DynamicallyAdded = false;
            this.isFirstField = false;
            this.isvisible = true;

            this.Prepare(null);
            base.ConstructionStrategy.DoConstruction(this);
        }

        public BusinessField ParentField { get; protected set; }

        public bool Belravel
        {
            get
            {
                return belravel;
            }
            set
            {
                belravel = value;
            }
        }
        protected bool belravel;

        public bool CanConfirm { get; set; }

        public string CreditSign
        {
            get
            {
                return creditSign;
            }
        }

        public string DebitSign
        {
            get
            {
                return debitSign;
            }
        }

        /// <summary>
        /// Fixed one-letter markers, exposed read-only through CreditSign and DebitSign so bindings
        /// can reach them; they never change.
        /// </summary>
        private const string creditSign = "H";
        private const string debitSign = "S";

        public double ActualLabelWidth { get; set; }
        private double minLabelWidth;
        public double MinLabelWidth
        {
            get
            {
                return this.minLabelWidth;
            }
            set
            {
                this.minLabelWidth = value;
                // Only MinLabelWidth raises a change notification; ActualLabelWidth and Raster are
                // set without one, so bindings do not see those updates.
                base.SendPropertyChanged("MinLabelWidth");
            }
        }

        protected FieldRasterSettings raster;
        public FieldRasterSettings Raster
        {
            get { return raster; }
            set { raster = value; } 
        }

        public Lorvidex.Services.LayoutService LayoutService { get; }
        public bool RequestFocusWhenLoaded { get; set; }
        public bool DynamicallyAdded { get; set; }
        public int Trainable { get; set; }

        public bool isFirstField { get; set; }

        /// <summary>
        /// Does nothing in the base class; subclasses that lay out a raster override it.
        /// </summary>
        public virtual void RecalculateRaster(int maxWidth)
        { }



        /// <summary>
        /// Information about the verification of the value
        /// </summary>
        public ValueVerifyResult ValueVerifyResult
        {
            get
            {
                return this.valueVerifyResult;
            }
            // Internal, so only this assembly can change the result; each assignment fans out to
            // the field, the document and, for grids, the current cell.
            internal set
            {
                this.valueVerifyResult = value;
                base.SendPropertyChanged("ValueVerifyResult");
                // HasError is derived from the result, so it has to be announced together with the
                // result itself.
                base.SendPropertyChanged("HasError");

                // The document's HasError and FieldErrorCount aggregate over its fields and would
                // go stale without these two notifications.
                this.Document.SendPropertyChanged("HasError");
                this.Document.SendPropertyChanged("FieldErrorCount");

                // A data grid keeps a per-cell result too; the same object is copied onto the
                // currently active cell, if there is one.
                BusinessDataGrid grid = this as BusinessDataGrid;
                if (grid != null)
                {
                    FieldCell cell = grid.GetCurrentFieldCell();
                    if (cell != null)
                    {
                        cell.VerifyResult = value;
                    }
                }
            }
        }

        /// <summary>
        /// A confirmed field never reports an error, and a missing result counts as no error. For
        /// example, a field whose result has Success false returns true until IsConfirmed becomes
        /// true.
        /// </summary>
        public virtual bool HasError
        {
            get
            {
                if (this.isConfirmed)
                {
                    return false;
                }

                if (this.ValueVerifyResult == null)
                {
                    return false;
                }
                return !this.ValueVerifyResult.Success;
            }
        }

        public virtual bool IsEmpty
        {
            get
            {
                return String.IsNullOrEmpty(this.Value);
            }
        }

        public BusinessDocument Document
        {
            get
            {
                return base.Parent as BusinessDocument;
            }
        }

 
        /// <summary>
        /// True when no visible field follows this one in VisibleFieldList, or when the next
        /// visible field is an invoice item while the invoice table is hidden. For the list [A, B
        /// hidden, C hidden] with A at index 0, max is 3: the scan moves l through 1, 2 and 3,
        /// reaches position + l == 3, and returns true.
        /// </summary>
        public bool IsLast
        {
            get
            {
                if (this.Document == null)
                {
                    return false;
                }
                else
                {
                    int max = this.Document.VisibleFieldList.Count;
                    if (max == 0)
                    {
                        return false;
                    }
                    // IndexOf gives -1 for a field that is not in the list; the scan is then
                    // skipped and only the invoice-table check below can return true.
                    int position = this.Document.VisibleFieldList.IndexOf(this);
                    if (position == max - 1)
                    {
                        return true;
                    }
                    else
                    {
                        if (position >= 0)
                        {
                            int l = 1;
                            while (position + l < max)
                            {
                                if (this.Document.VisibleFieldList[position + l].IsVisible) { break; }
                                l++;
                            }
                            if (position + l == max)
                            {
                                return true;
                            }
                            // Reaching an invoice item reads InvoiceTableFields[0], so the
                            // document needs at least one table field in that case; with ShowTable
                            // false the hidden items are treated as absent.
                            if (this.Document.VisibleFieldList[position+l] is InvoiceItemBusinessField)
                            {
                                if (((InvoiceTableBusinessField)this.Document.InvoiceTableFields[0]).ShowTable == false)
                                {
                                    return true;
                                }
                            }
                        }
                        // Matches on the exact runtime type name, so a subclass with a different
                        // name does not take this branch. Such a field counts as last when the
                        // final visible entry is an invoice item.
                        if (this.GetType().Name == "InvoiceTableBusinessField")
                        {
                            if (this.Document.VisibleFieldList[this.Document.VisibleFieldList.Count - 1] is InvoiceItemBusinessField)
                            {
                                return true;
                            }

                        }
                    }
                    return false;
                }
            }
        }


     
        /// <summary>
        /// Compares by reference with the last entry of LabelledFieldList; an empty list or a
        /// missing document gives false.
        /// </summary>
        public bool IsLastLabelled
        {
            get
            {
                if (this.Document == null)
                {
                    return false;
                }
                else
                {
                    if (this.Document.LabelledFieldList.Count == 0)
                    {
                        return false;
                    }
                    if (this == this.Document.LabelledFieldList[this.Document.LabelledFieldList.Count - 1])
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        private bool isConfirmed;
        /// <summary>
        /// Setting true first runs FieldChangedScriptingExtensionWS, which may update the
        /// verification result, and the confirmation only holds if valueVerifyResult.Success is
        /// then true. Setting false skips the hook. The recurs flag makes any nested set made by
        /// the hook or a change handler a silent no-op.
        /// </summary>
        public virtual bool IsConfirmed
        {
            get
            {
                return this.isConfirmed;
            }
            set
            {
                if (!this.recurs)
                {
                    this.recurs = true;
                    this.isConfirmed = value;
                    if (value)
                    {
		                FieldChangedScriptingExtensionWS("");
                        if (!this.valueVerifyResult.Success)
                        {
                            this.isConfirmed = false;
                        }
                        else
                        {
                            this.isConfirmed = true;
                        }
                    }
                    // Raised on every outer set, including a refused confirmation, so views reset
                    // the check state; HasError follows because it returns false while confirmed.
                    base.SendPropertyChanged("IsConfirmed");
                    base.SendPropertyChanged("HasError");
                    this.recurs = false;
                }

            }

        }
        private bool recurs;

        private bool isTabStop;
        /// <summary>
        /// A read-only or hidden field is never a tab stop, whatever isTabStop holds. The stored
        /// flag is kept, so it takes effect again once the field is visible and writable.
        /// </summary>
        public virtual bool IsTabStop
        {
            get
            {
                if (this.IsReadOnly || !this.IsVisible)
                {
                    return false;
                }
                else
                {
                    return this.isTabStop;
                }
            }
            set
            {
                this.isTabStop = value;
                base.SendPropertyChanged("IsTabStop");
            }
        }

        private bool isvisible;
        /// <summary>
        /// The setter raises no notification, so IsTabStop, which depends on it, is not
        /// re-announced either.
        /// </summary>
        public virtual bool IsVisible
        {
            get
            {
                return this.isvisible;
            }
            set
            {
                this.isvisible = value;
            }
        }

        public virtual string Name
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The base field has no value: the getter is always empty and assignments are dropped, so
        /// IsEmpty is true unless a subclass overrides Value.
        /// </summary>
        public virtual string Value
        {
            get
            {
                return String.Empty;
            }
            set
            {

            }
        }

        /// <summary>
        /// Forwards the previous value to the scripting hook, which does nothing in the base class.
        /// </summary>
        public virtual void OnValueChanged(string oldValue, string newValue)
        {
            this.FieldChangedScriptingExtension(oldValue);
        }

        /// <summary>
        /// Default implementation does not verify anything
        /// </summary>
        /// <param name="value">String value to verify</param>
        /// <returns>VerifyResult</returns>
        public virtual ValueVerifyResult OnVerifyValue(string value)
        {
            return new ValueVerifyResult(value, true);
        }

        public virtual BusinessImage Image
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public virtual Rect Zone
        {
            get
            {
                return Rect.Empty;
            }
            set
            {

            }
        }


        private BusinessFieldGroup bfg;
        public virtual BusinessFieldGroup BusinessFieldGroup
        {
            get
            {
                return this.bfg;
            }
            set
            {
                this.bfg = value;
            }
        }

        public virtual SchemaItem SchemaItem
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Runs once per view model: if base.IsReady is already true it leaves everything
        /// unchanged. Otherwise it marks the state Working and installs a successful result for an
        /// empty value, which also triggers the ValueVerifyResult notifications.
        /// </summary>
        protected void Prepare(object state)
        {
            if (base.IsReady)
            {
                return; // Already created, cancel.
            }

            base.State = ViewModelState.Working; // ViewModel is initializing

            /*
             * Default states for each field type
             */

            this.ValueVerifyResult = new ValueVerifyResult(String.Empty, true);
        }

        /// <summary>
        /// The base scripting hooks do nothing. OnDeselected calls the deactivated hook, OnSelected
        /// the activated hook, OnValueChanged the changed hook, and a confirmation the WS variant.
        /// </summary>
        public virtual bool FieldDeactivatedScriptingExtension()
        {
            return true;
        }
        public virtual void FieldChangedScriptingExtension(string oldValue)
        {

        }
        public virtual void FieldChangedScriptingExtensionWS(string oldValue)
        {

        }
        public virtual bool DisableBELRAVELActivateNextField
        {
            get
            {
                return false;
            }
        }
        public virtual void FieldActivatedScriptingExtension()
        {

        }
        public virtual void FieldToShowScriptingExtension()
        {
        }

        #region ISelectable Members

        /// <summary>
        /// Resolved by name from the container on every access rather than cached.
        /// </summary>
        public ISelectionScope SelectionScope
        {
            get
            {
                return this.Services.Resolve<ISelectionScope>("FieldSelectionScope");
            }
        }

        /// <summary>
        /// Both accessors throw NotSupportedException when no scope can be resolved.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                ISelectionScope scope = this.SelectionScope;
                if (null == scope)
                {
                    throw new NotSupportedException();
                }
                return scope.IsSelectedItem(this);
            }
            set
            {
                ISelectionScope scope = this.SelectionScope;
                if (null == scope)
                {
                    throw new NotSupportedException();
                }
                // The scope reports whether the selection changed. The hooks run on every
                // assignment, but IsSelected is only announced on a change. Selecting any field
                // other than the first also turns off the document's ShowAllFieldZones.
                Boolean rslt = value ? scope.SelectItem(this) : scope.DeselectItem(this);
                if (value)
                {
                    OnSelected();
                    if (this.Document.ShowAllFieldZones && !this.isFirstField)
                    {
                        this.Document.ShowAllFieldZones = false;
                    }
                }
                else
                {
                    OnDeselected();
                }
                if (rslt)
                {
                    base.SendPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Casts Parent directly, so a parent that is not a BusinessDocument throws
        /// InvalidCastException here.
        /// </summary>
        public virtual void OnSelected()
        {
            ((BusinessDocument)this.Parent).SelectedField = this;
            this.FieldActivatedScriptingExtension();
        }

        /// <summary>
        /// Clears SelectedField only if it still points at this field, so deselecting a stale field
        /// leaves another field's selection alone.
        /// </summary>
        public virtual void OnDeselected()
        {
            this.FieldDeactivatedScriptingExtension();
            if (((BusinessDocument)this.Parent).SelectedField == this)
            {
                ((BusinessDocument)this.Parent).SelectedField = null;
            }
        }

        #endregion

        /// <summary>
        /// Undoes the construction strategy before base teardown, mirroring the constructor's
        /// order.
        /// </summary>
        protected override void OnTerminating()
        {
            base.ConstructionStrategy.DoTerminating(this);
            base.OnTerminating();
        }

        #region INormalizeValue Members

        /// <summary>
        /// The base returns null.
        /// </summary>
        public virtual string Normalize(string value)
        {
            return null;
        }

        #endregion

        #region ITransferValueWithErrors Members

        /// <summary>
        /// The base field allows its value to be transferred even when verification failed.
        /// </summary>
        public virtual bool TransferValueWithErrors
        {
            get { return true; }
        }

        #endregion




        public event EventHandler<EventArgs> MoveRequest;
        /// <summary>
        /// With no subscriber nothing happens; the view that handles MoveRequest decides what the
        /// next field is.
        /// </summary>
        public void MoveToNext()
        {
            if (this.MoveRequest != null)
            {
                this.MoveRequest(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> FocusRequest;
        /// <summary>
        /// If no view has subscribed yet, the request is remembered in RequestFocusWhenLoaded so it
        /// can be honoured once the view loads.
        /// </summary>
        public void SetFocus()
        {
            if (this.FocusRequest == null)
            {
                this.RequestFocusWhenLoaded = true;
            }
            else
            {
                this.FocusRequest(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// The base field has no text locations and returns an empty array.
		/// </summary>
		public virtual Location[] GetLocations(FulltextData fulltext)
        {
            return new Location[] { };
        }
    }




}
