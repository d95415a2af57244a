using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controls;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Views
{
	public class BasePropertyView : AbstractView
	{
		#region Members
		private IModelItemCollection modelItemCollection = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.RuntimeId, true);
		protected ControllerCollection controllerCollection;
		private IController controller;
		private ModelItemChangedHandler modelItemChangedHandler;
		private bool modelItemChangedEventsAssigned;
		protected bool supportsMultipleControllers;
		private bool autoUpdateModelItemCollection = true;
		private bool allowViewUpdates = true;
		private bool updatingModelItemCollection = false;
		private Control lastControl;
		private Control firstControl;
		private EventHandler firstControlEnter;
		private bool leaveAllowed = true;
		private bool wizardNextAllowed = true;
		private bool cancelAllowed = true;
		private bool handleCreated;
		private bool readOnly;
		private bool? lastReadOnly = null;
		private bool lastControllerReadOnly;
		private bool onReadOnlyStateChangedCalled = false;
		private ErrorProvider errorProviderForErrors;
		private ErrorProvider errorProviderForWarnings;
		private Dictionary<Control, bool> errorProviderDisplayedMap = new Dictionary<Control, bool>();
		private ValidateErrorType validateErrorType = ValidateErrorType.None;
		private bool isModal;
		private bool shiftTabKeyPressed;
		private bool enableLostFocusHandler = true;

		private EventHandler basePropertyViewHandleLoadHandler;
		private EventHandler basePropertyViewLostFocusHandler;
		private ControlEventHandler basePropertyViewControlAddedHandler;
		private ControlEventHandler basePropertyViewControlRemovedHandler;
		private bool controlValuesReset = false;
		private bool isUpdateFromModel = false;
		private AutoScrollWorkaround autoScrollWorkaround;
		private AutoScrollMinSizeWorkaround autoScrollMinSizeWorkaround;

		public event EventHandler LeaveAllowedChanged;
		public event EventHandler WizardNextAllowedChanged;
		public event EventHandler CancelAllowedChanged;
		public event EventHandler LastControlTabPressed;
		public event EventHandler FirstControlShiftTabPressed;
		public event EventHandler WizardPageEnter;
		public event EventHandler WizardPageLeave;
		public event EventHandler WizardFinish;
		#endregion

		#region Constructors
		/// <summary>
		/// This constructor is required by the Windows Form Designer.
		/// </summary>
		public BasePropertyView()
		{
			autoScrollWorkaround = new AutoScrollWorkaround(this);
			autoScrollMinSizeWorkaround = new AutoScrollMinSizeWorkaround(this);

			//
			// This call is required by the Windows Form Designer.
			//
			InitializeComponent();
		}

		public BasePropertyView(IController controller, IView parent, ViewDescriptor descriptor)
			: base(parent, descriptor)
		{
			autoScrollWorkaround = new AutoScrollWorkaround(this);
			autoScrollMinSizeWorkaround = new AutoScrollMinSizeWorkaround(this);

			TopLevel = false;

			//
			// This call is required by the Windows Form Designer.
			//
			InitializeComponent();
            
			ItemDescriptor.SetProperties(this, descriptor.TransientProperties);

			// A view with no parent, or hosted in a wizard or dialog, is modal, and modal views
			// never update controller validation state.
			isModal = (parent == null) || (parent is GenericWizardForm) || (parent is GenericDialogForm);
			this.controller = controller;


			//Assign event handlers to delegats for easier removing in method Cleanup()
			this.basePropertyViewHandleLoadHandler = new EventHandler(this.BasePropertyView_Load);
			this.basePropertyViewLostFocusHandler = new EventHandler(this.BasePropertyView_LostFocus);

			this.basePropertyViewControlAddedHandler = new ControlEventHandler(this.BasePropertyView_ControlAdded);
			this.ControlAdded += this.basePropertyViewControlAddedHandler;

			this.basePropertyViewControlRemovedHandler = new ControlEventHandler(this.BasePropertyView_ControlRemoved);
			this.ControlRemoved += this.basePropertyViewControlRemovedHandler;

			this.Load += this.basePropertyViewHandleLoadHandler;


			modelItemChangedHandler = new ModelItemChangedHandler(ModelItem_Changed);
            // Binding happens at construction only if the controller already has a working copy.
            // Otherwise the view waits for the Controller setter or SetControllerCollection.
            if (controller.ModelItemWorkingCopy != null)
			{
				ControllerCollection controllerCollection = new ControllerCollection();
				controllerCollection.Add(controller);
				SetControllerCollection(controllerCollection, true);
			}
			errorProviderForErrors = new ErrorProvider();
			errorProviderForErrors.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			errorProviderForWarnings = new ErrorProvider();
			errorProviderForWarnings.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			errorProviderForWarnings.Icon = IXCafe.IconManager.GetStandardIcon(MessageBoxIcon.Warning);

			firstControlEnter = new EventHandler(FirstControl_Enter);
		}
		#endregion

		#region Protected Properties
		protected AutoScrollWorkaround AutoScrollWorkaround {
			get { return autoScrollWorkaround; }
		}
		protected AutoScrollMinSizeWorkaround AutoScrollMinSizeWorkaround {
			get { return autoScrollMinSizeWorkaround; }
		}
		#endregion

		#region Methods

		public override void OnInitView(InitViewMode initViewMode)
		{
			base.OnInitView(initViewMode);

			if (initViewMode == InitViewMode.OnLoad)
			{
				autoScrollMinSizeWorkaround.OnInitView();
				autoScrollWorkaround.OnInitView();
			}
			
		}

		public static void SetRunTimeFont(Object view)
		{
			if (view is Control)
			{
				Control control = (Control) view;
				control.Font = new System.Drawing.Font(SystemInformation.MenuFont, FontStyle.Regular);
			}
		}


		private void InitializeComponent()
		{
			//
			// BasePropertyView
			//
			this.ClientSize = new Size(544, 391);
			this.Name = "BasePropertyView";
			this.Closed += new EventHandler(this.BasePropertyView_Closed);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
		{
			base.ScaleControl (factor, specified);

			autoScrollMinSizeWorkaround.ScaleControl(factor, specified);
		}

		#region IView Implementation
		/// <summary>
		/// Gets or sets the Controller associated with this view.
		/// If a BasePropertyView derived class implements a non trivial setter then
		/// this should be reflected in the SupportsUpdateMode method.
		/// </summary>
		public override IController Controller {
			get { return controller; }
			// Setting null leaves an empty collection, which unbinds the view and resets its
			// values.
			set {
				controller = value;
				ControllerCollection controllerCollection = new ControllerCollection();
				if (value != null)
				{
					controllerCollection.Add(value);
				}
				SetControllerCollection(controllerCollection, true);
			}
		}
		#endregion

		#region AbstractView Implementation
		public override bool Displayed {
			get {
				return base.Displayed;
			}
			set {
				base.Displayed = value;
				if (value)
				{
					// Redisplaying the view posts its current error state again, so the status bar
					// matches this view.
					BasePropertyView_ErrorStateChanged(this, new EventArgs());
				}
			}
		}
		#endregion

		#region Public virtual Properties and Methods
		public virtual bool SupportsModelItem(IModelItem modelItem)
		{
			return false;
		}

		/// <summary>
		/// Is set always to true for BasePropertyViews. Subclass it, if you want to check leaveAllowed<br></br>
		/// GenericWizardForm's button handler code was changed accordingly.
		/// </summary>
		public virtual bool LeaveAllowed {
			get { return leaveAllowed; }
			set {
				leaveAllowed = value;
				if (this.LeaveAllowedChanged != null)
				{
					this.LeaveAllowedChanged(this,new EventArgs());
				}
			}
		}

		public virtual bool WizardNextAllowed {
			get { return wizardNextAllowed; }
			set {
				wizardNextAllowed = value;
				if (this.WizardNextAllowedChanged != null)
				{
					this.WizardNextAllowedChanged(this,new EventArgs());
				}
			}
		}

		public virtual bool CancelAllowed {
			get { return cancelAllowed; }
			set {
				cancelAllowed = value;
				if (this.CancelAllowedChanged != null)
				{
					this.CancelAllowedChanged(this,new EventArgs());
				}
			}
		}

		/// <summary>
		/// With this property you can specify the last control in the case that the auto search
		/// for the last control returns in a wrong control
		/// </summary>
		public virtual Control LastControl {
			get { return lastControl; }
			set { lastControl = value; }
		}

		/// <summary>
		/// With this property you can specify the first control in the case that the auto search
		/// for the first control returns in a wrong control
		/// </summary>
		public virtual Control FirstControl {
			get { return firstControl; }
			set { 
				// The Enter handler moves from the old first control to the new one, so no more
				// than one control holds it at a time.
				if (firstControl != null)
				{
					firstControl.Enter -= firstControlEnter;
				}
				firstControl = value;
				if (firstControl != null)
				{
					firstControl.Enter += firstControlEnter;
				}
			}
		}

		public override bool SupportsMultipleControllers {
			get { return supportsMultipleControllers; }
		}
		#endregion

		#region Other Public Properties and Methods
		/// <summary>
		/// A BasePropertyView can set this property, if it finds an error in its contents.<br></br>
		/// It is <b>only</b> intended to control the runtime error state of the property view.
		/// No exceptions to it are supported, because this mechanism is used
		/// by the error indication process in this base class.
		/// </summary>
		public ValidateErrorType ValidateErrorType {
			get { return validateErrorType; }
			set { 
				// The old read-only value has to be captured before the assignment, because
				// ReadOnly turns true when ValidateErrorType is Internal.
				bool controllerErrorStateChanged = !(validateErrorType == value);
				bool oldReadOnly = this.ReadOnly;
				this.validateErrorType = value;
				bool newReadOnly = this.ReadOnly;

				if (controllerErrorStateChanged)
				{
					BasePropertyView_ErrorStateChanged(this, new EventArgs());
				}
				if (oldReadOnly != newReadOnly)
				{
					OnReadOnlyStateChanged(oldReadOnly, newReadOnly);
				}
			}
		}

		public bool IsModal {
			get { return isModal; }
		}

        public override void CleanUp()
        {
			//More thorough cleanup because of the modeless popup views.
			//We must get rid of all remaining references to the controllers, modelitems and any describing things
			//to prevent the changed events (to be invoked on a different thread than the modeless popup view is loaded) from causing
			//undesired updates on this popup view.
            if (this.ModelItemCollection != null)
			{
                foreach (IModelItem modelItem in this.ModelItemCollection)
                {
                    modelItem.Changed -= this.modelItemChangedHandler;
                }
				modelItemChangedEventsAssigned = false;
				this.ModelItemCollection.RemoveAll(false);
				this.controllerCollection = null;
				this.controller = null;

				if (this.AttributeControlBindingCollection != null)
				{
					foreach (AttributeControlBinding attributeControlBinding in this.AttributeControlBindingCollection)
					{
						attributeControlBinding.ResetValue();
					}
				}
				this.OnResetValues();
				this.controlValuesReset = true;
			}
			
			base.CleanUp();
        }
        
		public bool AutoUpdateModelItemCollection {
			get { return autoUpdateModelItemCollection; }
			set { autoUpdateModelItemCollection = value; }
		}

		public bool AllowViewUpdates {
			get { return allowViewUpdates; }
			set { allowViewUpdates = value; }
		}

		/// <summary>
		/// The effective read-only state is true if the collection or any item is ReadOnlyUI, the
		/// controller is read-only, or the error type is Internal. Only when none of these holds
		/// does the value set here apply.
		/// </summary>
		public override bool ReadOnly {
			get {
				bool controllerReadOnly = (Controller != null && Controller.ReadOnly);
				return GetReadOnly(controllerReadOnly); 
			}
			set { 
				readOnly = value;
				bool newReadOnly = this.ReadOnly;
				// The notification waits until Load has run (handleCreated). The first call always
				// fires, with a null old value, so subclasses get one initial state.
				if (handleCreated && (!this.onReadOnlyStateChangedCalled || lastReadOnly != newReadOnly))
				{
					OnReadOnlyStateChangedCaller(lastReadOnly, newReadOnly);
				}
			}
		}

		private bool GetReadOnly(bool controllerReadOnly)
		{
			if (ModelItemCollection != null 
			    && (ModelItemCollection.ReadOnlyUI || this.GetModelItemsReadOnlyUI(ModelItemCollection))
			    || controllerReadOnly || ValidateErrorType == ValidateErrorType.Internal)
			{
				return true;
			}
			else
			{
				return readOnly;
			}
		}

		private bool GetModelItemsReadOnlyUI(IModelItemCollection modelItemCollection)
		{
			bool internalReadOnlyUI = false;
			foreach (IModelItem modelItem in modelItemCollection)
			{
				if (modelItem.ReadOnlyUI)
				{
					internalReadOnlyUI = true;
					break;
				}
			}
			return internalReadOnlyUI;
		}

		protected virtual void OnReadOnlyStateChanged(bool? readOnlyOld, bool readOnlyNew)
		{
			if (this.AttributeControlBindingCollection != null)
			{
				// A null old state means this is the first notification, so the controls are set
				// up regardless of the new value.
				if (readOnlyOld == null || readOnlyOld.Value != readOnlyNew)
				{
					if (readOnlyNew)
					{
						AttributeControlBindingCollection.DisableControls();
					}
					else
					{
						AttributeControlBindingCollection.UpdateControls(ModelItemCollection);
					}
				}
			}
		}

		private void OnReadOnlyStateChangedCaller(bool? readOnlyOld, bool readOnlyNew)
		{
			this.lastReadOnly = readOnlyNew;
			if (!this.onReadOnlyStateChangedCalled)
			{
				// Passing null as the old value forces OnReadOnlyStateChanged to apply the state
				// even if it matches the default.
				this.OnReadOnlyStateChanged(null, readOnlyNew);
				this.onReadOnlyStateChangedCalled = true;
			}
			else
			{
				this.OnReadOnlyStateChanged(readOnlyOld, readOnlyNew);
			}
		}

		public virtual void SetControllerCollection(ControllerCollection controllerCollection, bool useWorkingCopy)
		{
			// If the same controllers are passed again in the same order, nothing happens. This
			// avoids a reload, a full view update and rehooking the events.
			if (this.controllerCollection != null && controllerCollection != null && controllerCollection.Count == this.controllerCollection.Count)
			{
				bool controllerCollectionsAreEqual = true;
				for (int i=0; i < controllerCollection.Count; i++)
				{
					if (controllerCollection[i] != this.controllerCollection[i])
					{
						controllerCollectionsAreEqual = false;
						break;
					}
				}
				if (controllerCollectionsAreEqual)
				{
					return;
				}
			}
			
			// The read-only state is captured before the item collection changes, because
			// GetReadOnly depends on the items' ReadOnlyUI flags.
			bool oldReadOnly = this.ReadOnly;
			if (ModelItemCollection != null)
			{
				foreach (IModelItem modelItem in ModelItemCollection)
				{
					modelItem.Changed -= modelItemChangedHandler;
				}
				modelItemChangedEventsAssigned = false;
			}

			//Do some checks to verify, whether this parent view supports the modelitems.
			//The normal checks are done in the ModelItemWorkingCopy Property of the contained controller(s), 
			//but this is necessary in some specific cases, like in case of e.g. a "multi property tab panel",
			//which will dynamically set it's controllers (s.t. ...) and would otherwise crash with a high priority error.
			bool supportsModelItems = true;
			if (controllerCollection != null) 
			{
				foreach (IController controller in controllerCollection)
				{
					// If any controller's item is not supported, the view is left empty and the
					// values are reset instead of binding. A null item reaches SupportsModelItem
					// as null, and if it is rejected, the log message names no item.
					IModelItem modelItem = GetModelItemFromController(controller, useWorkingCopy);
					if (!SupportsModelItem(modelItem))
					{
						supportsModelItems = false;
						string logMessage = IXCafe.FormatString("BasePropertyView.ModelItemNotSupported", (modelItem != null) ? modelItem.Identifier : null, this.GetType().FullName);
						CafeLog.WriteMessage(LogType.Info, logMessage);
						break;
					}
				}

			}
            
			// Cleared before rebinding, so an unsupported or empty collection leaves no controller
			// set.
			this.controllerCollection = null;

			modelItemCollection.RemoveAll(false);
			if (controllerCollection != null && 0 < controllerCollection.Count && supportsModelItems == true)
			{
				this.controllerCollection = controllerCollection;

				foreach (IController controller in controllerCollection)
				{
					IModelItem modelItem = GetModelItemFromController(controller, useWorkingCopy);

					if (modelItem != null)
					{
						modelItemCollection.Add(modelItem);
					}
				}

				// Before the handle exists, the first UpdateView is run by the Load handler
				// instead.
				if (this.IsHandleCreated)
				{
					UpdateView(ViewUpdateMode.Full);
				}
                if (!modelItemChangedEventsAssigned)
                {
                    foreach (IModelItem modelItem in ModelItemCollection)
                    {
						if (modelItem != null)
						{
							modelItem.Changed += modelItemChangedHandler;	
						}
                    }
					modelItemChangedEventsAssigned = true;
                }
				// OnSetValues is called only after an earlier reset, so the two hooks always
				// alternate.
				if (controlValuesReset)
				{
					OnSetValues();
					controlValuesReset = false;
				}
			}
			else
			{
				if (AttributeControlBindingCollection != null)
				{
					foreach (AttributeControlBinding attributeControlBinding in AttributeControlBindingCollection)
					{
						attributeControlBinding.ResetValue();
					}
				}
				OnResetValues();
				// This records that the controls were blanked, so the next successful bind calls
				// OnSetValues.
				controlValuesReset = true;
			}

			bool newReadOnly = this.ReadOnly;
			if (handleCreated && (!this.onReadOnlyStateChangedCalled || lastReadOnly != newReadOnly))
			{
				OnReadOnlyStateChangedCaller(lastReadOnly, newReadOnly);
			}
		}

		protected virtual void OnResetValues()
		{
		}

		protected virtual void OnSetValues()
		{
		}

		private IModelItem GetModelItemFromController(IController controller, bool useWorkingCopy)
		{
			IModelItem modelItem = null;
			if (useWorkingCopy)
			{
				modelItem = controller.ModelItemWorkingCopy;
			}
			else
			{
				modelItem = controller.ModelItem;
			}
			return modelItem;

		}

		public virtual IModelItemCollection ModelItemCollection {
			get { return modelItemCollection; }
		}

		protected virtual AttributeControlBindingCollection AttributeControlBindingCollection {
			get { return null; }
		}

		protected bool IsUpdateFromModel {
			get { return isUpdateFromModel; }
		}

		public ViewResult UpdateModelItemCollection()
		{
			ViewResult viewResult = null;

			// Write-back happens only when there is at least one item, a controller, and the view
			// is not read-only. Otherwise this returns null, which callers treat as success.
			if (ModelItemCollection != null && ModelItemCollection.Count > 0 && this.Controller != null && !this.ReadOnly)
			{
				// Change events are unhooked while writing back, so the model's own Changed
				// notifications do not re-enter UpdateView and overwrite the controls mid-update.
				// They are rehooked below whatever the outcome.
				foreach (IModelItem modelItem in ModelItemCollection)
				{
					modelItem.Changed -= modelItemChangedHandler;
				}
				modelItemChangedEventsAssigned = false;

				if (this.IsHandleCreated)
				{
					IModelItemCollection<IModelItem> changedModelItems1 = null;
					IModelItemCollection<IModelItem> changedModelItems2 = null;
					// For subclasses for which UpdateModelItemCollection() is also called when
					// they cannot be visible, OnUpdateModelItemCollection can base on controls that
					// are not yet created in case UpdateModelItemCollection() is not called for
					// the first time after the handle is created. ==> Don't call UpdateModelItemCollection()
					// for a BasePropertyView which handle is not created.
					viewResult = OnUpdateModelItemCollection();
					changedModelItems1 = viewResult != null ? viewResult.ChangedModelItems : null;
					if (AttributeControlBindingCollection != null)
					{
						// Bound controls are written only if the subclass hook returned nothing or
						// returned OK. Any other DialogResult blocks the automatic write.
						if (viewResult == null || viewResult.DialogResult == DialogResult.OK)
						{
							changedModelItems2 = AttributeControlBindingCollection.UpdateModelItemCollection(ModelItemCollection);
						}
					}
					IModelItemCollection changedModelItems = ModelItemCollection<IModelItem>.CreateMerged(changedModelItems1, changedModelItems2);

					if (0 < changedModelItems.Count)
					{
						// Begin and End bracket all OnChanged calls into one command group. If the
						// group fails, the result becomes DialogResult.None so the caller does not
						// accept the edit.
						this.Controller.ProcessAppEvent(new GroupCommandsEvent(this.Controller, GroupCommandsMode.Begin));

						foreach (IModelItem changedModelItem in changedModelItems)
						{
							changedModelItem.OnChanged();
						}

						GroupCommandsEvent groupCommandsEvent = new GroupCommandsEvent(this.Controller, GroupCommandsMode.End);
						this.Controller.ProcessAppEvent(groupCommandsEvent);
						
						if (groupCommandsEvent.State == AppEventState.ProcessedFailed)
						{
							viewResult = new ViewResult();
							viewResult.DialogResult = DialogResult.None;
						}
					}

					if (viewResult == null || viewResult.DialogResult == DialogResult.OK)
					{
						// While this flag is set, SetControllerErrorState also pushes the error
						// state to controllers for a multi-selection, as long as the control is
						// not indeterminate.
						updatingModelItemCollection = true;
						ViewResult viewResult1 = ValidateViewAfterUpdateModelItemCollection();
						updatingModelItemCollection = false;

						if (viewResult1 != null)
						{
							viewResult = viewResult1;
						}
					}
				}
				if (!modelItemChangedEventsAssigned)
				{
					foreach (IModelItem modelItem in ModelItemCollection)
					{
						modelItem.Changed += modelItemChangedHandler;
					}
					modelItemChangedEventsAssigned = true;
				}
			}
			return viewResult;
		}

		protected virtual ViewResult OnUpdateModelItemCollection()
		{
			return null;
		}

		public ViewResult ValidateViewAfterUpdateModelItemCollection()
		{
			ViewResult viewResult = null;
			// Resetting to None first means each validation pass starts clean. Setting it also
			// raises ErrorStateChanged if a previous error is now cleared.
			ValidateErrorType = ValidateErrorType.None;
			
			viewResult = OnValidateViewAfterUpdateModelItemCollection();
			// Warning and None still count as success. Every other error type yields
			// DialogResult.None, which blocks closing or advancing.
			if (viewResult == null
				&& this.ValidateErrorType != ValidateErrorType.None
				&& this.ValidateErrorType != ValidateErrorType.Warning)
			{
				viewResult = new ViewResult();
				viewResult.DialogResult = DialogResult.None;
			}

			return viewResult;
		}

		protected virtual ViewResult OnValidateViewAfterUpdateModelItemCollection()
		{
			return null;
		}

		/// <summary>
		/// Updates the controls of this view from the model items of its controllers
		/// and updates the read only state of the view.
		/// </summary>
		/// <param name="updateMode">Update Mode.</param>
		public override void UpdateView(ViewUpdateMode updateMode)
		{
			if (allowViewUpdates)
			{
				try
				{
					isUpdateFromModel = true;

					// The first and last controls are found only once, the first time they are
					// null. They are not searched again after layout changes unless a subclass
					// resets them.
					if (this.LastControl == null)
					{
						this.LastControl = this.GetLastControl(this.Controls.GetEnumerator());
					}
					if (this.FirstControl == null)
					{
						this.FirstControl = this.GetFirstControl(this.Controls.GetEnumerator());
					}

					// With an Internal error the controls are not refreshed from the model,
					// because the view is considered unusable.
					if (this.AttributeControlBindingCollection != null && ValidateErrorType != ValidateErrorType.Internal)
					{
						this.AttributeControlBindingCollection.UpdateControls(ModelItemCollection);
					}
					//Important: There are special cases in which this.AttributeControlBindingCollection is null but the view must be in read only UI state, e.g.:
					//set editcontroller.readonlyui = true and open editcontroller (e.g. personal preferences)
					if (this.ReadOnly || ValidateErrorType == ValidateErrorType.Internal)
					{
						if (AttributeControlBindingCollection != null)
						{
							this.AttributeControlBindingCollection.DisableControls();
						}
					}
					if (ModelItemCollection != null && 0 < ModelItemCollection.Count && Controller != null)
					{
						// This passes true on every update before Load completes. handleCreated
						// becomes true only after the first Load-time UpdateView.
						this.OnUpdateView(!this.handleCreated);
						
						bool newControllerReadOnly = (Controller != null && Controller.ReadOnly);
						if (!onReadOnlyStateChangedCalled)
						{
							OnReadOnlyStateChangedCaller(false, ReadOnly);
						}
						else if (lastControllerReadOnly != newControllerReadOnly)
						{
							// Only a change in the controller's read-only flag is noticed here.
							// The old and new effective states are both computed from the flags,
							// so other read-only sources stay unchanged in the comparison.
							bool oldReadOnly = this.GetReadOnly(lastControllerReadOnly);
							bool newReadOnly = this.GetReadOnly(newControllerReadOnly);
							if (lastReadOnly != newReadOnly)
							{
								OnReadOnlyStateChangedCaller(lastReadOnly, newReadOnly);
							}
						}
						// Validation is run only when the view is available, so hidden views do
						// not post status messages.
						if (Available)
						{
							ValidateViewAfterUpdateModelItemCollection();	
						}
					}

					lastControllerReadOnly = Controller != null && Controller.ReadOnly;
					isUpdateFromModel = false;
				}
				catch (Exception exc)
				{
					string logMessage = IXCafe.FormatString("BasePropertyView.UpdateView.Exception", Title, exc.Message);
					CafeLog.WriteMessage(LogType.Error, exc, logMessage, false);

					//Use Internal instead of Invalid. Internal means that this gui cannot be shown, e.g. because of some internal update error. 
					ValidateErrorType = ValidateErrorType.Internal;
				}
                finally
                {
                    // Valid is set in finally, so it holds true even after a failed update.
                    Valid = true;
                }
			}
		}

		protected virtual void OnUpdateView(bool isFirstUpdate)
		{
			this.autoScrollWorkaround.OnUpdateView(isFirstUpdate);
		}

		private bool ControllerWasModified()
		{ 
			bool controllerWasModified = false;
			if (controllerCollection != null)
			{
				foreach (IController controller in controllerCollection)
				{
					if (controller.IsModified)
					{
						controllerWasModified = true;
						break;
					}
				}
			}
			return controllerWasModified;
		}

		public void SetErrorProvider(Control control, ValidateErrorType validateErrorType, string errorText, bool overlap)
		{
			this.SetErrorProvider(control, validateErrorType, errorText, overlap, ErrorIconAlignment.MiddleRight);
		}
		
		protected void SetErrorProvider(Control control, ValidateErrorType validateErrorType, string errorText, bool overlap, ErrorIconAlignment errorIconAlignment)
		{
			if (control != null)
			{
				ErrorProvider errorProvider = errorProviderForErrors;
				if (validateErrorType == ValidateErrorType.Warning)
				{
					errorProvider = errorProviderForWarnings;
				}
				if (overlap)
				{
					// A padding of -16 draws the icon over the rightmost 16 pixels of the control
					// rather than beside it.
					errorProvider.SetIconPadding(control, -16);
				}
				if (control is PropertyGrid)
				{
					errorProvider.SetIconAlignment(control, ErrorIconAlignment.TopRight);
				}
				else
				{
					errorProvider.SetIconAlignment(control, errorIconAlignment);
				}
				// the removing and setting of the error string is necessary to
				// call the error provider update mechanism
				if (errorText == "")
				{
					ClearErrorProvider(control);
				}
				else
				{
					bool errorProviderDisplayed = false;
					errorProviderDisplayedMap.TryGetValue(control, out errorProviderDisplayed);
					if (!errorProviderDisplayed)
					{
						// Shrink width to visible area, so that BasePropertyView's form defined
						// error icon alignment does not have an impact.
						control.Width -= 16;
					}
	
					// record whether error provider is being displayed
					errorProviderDisplayedMap[control] = true;
					// Clearing the text first and then setting it makes the ErrorProvider refresh
					// its icon and tooltip even when the new text equals the old one.
					errorProvider.SetError(control, "");
					errorProvider.SetError(control, errorText);
				}
			}
		}

		/// <summary>
		/// Clears all potential error provider entires for the specified control.
		/// </summary>
		/// <param name="control">Control.</param>
		private void ClearErrorProvider(Control control)
		{
			this.errorProviderForErrors.SetError(control, "");
			this.errorProviderForWarnings.SetError(control, "");
			bool errorProviderDisplayed = false;
			if (errorProviderDisplayedMap.TryGetValue(control, out errorProviderDisplayed))
			{
				if (errorProviderDisplayed)
				{
					// Reestablish available space of control for BasePropertyView.
					// Note that width needs to be reestablished also in case that
					// the control has been disabled in the mean time, since in
					// MultiPropTabPanels all his views are updated in any case.
					control.Width += 16;
				}
				errorProviderDisplayedMap.Remove(control);
			}
		}

		/// <summary>
		/// Returns true if the control's error provider shows any error or warning. Return false if shows no error or warning.
		/// </summary>
		/// <param name="control">Control for which the method determines whether there is an ErrorProvider displayed.</param>
		/// <returns></returns>
		public bool HasErrorProvider(Control control)
		{
			if (!(this.errorProviderForErrors.GetError(control) == String.Empty)  ||
				!(this.errorProviderForWarnings.GetError(control) == String.Empty))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// ErrorProvider.
        /// </summary>
        public ErrorProvider ErrorProvider {
            get { return errorProviderForErrors; }
        }

		/// <summary>
		/// Clears all error provider entries for all controls.
		/// </summary>
		private void ClearAllErrorProvider()
		{
			if (0 < errorProviderDisplayedMap.Count)
			{
				ClearErrorProvider(this.Controls.GetEnumerator());

				// clear recorded information
				errorProviderDisplayedMap.Clear();
			}
		}

		private void ClearErrorProvider(IEnumerator controlEnumerator)
		{
			while (controlEnumerator.MoveNext())
			{
				Control control = controlEnumerator.Current as Control;

				ClearErrorProvider(control);

				ClearErrorProvider(control.Controls.GetEnumerator());
			}
		}

		private ValidateError ValidateAttribute(string attributeName, bool useWorkingCopy, bool useValueFromModelItem, object attributeValue, 
			bool autoConvertValue, Control control, bool overlapErrorIcon, ErrorIconAlignment errorIconAlignment, bool updateController,
			ValidateHint validateHint)
		{
			ValidateError validateError = null;
			// controllerCollection must be non-null here. Validation stops at the first controller
			// that reports an error, or at the first item that lacks the attribute.
			foreach (IController controller in controllerCollection)
			{
				IModelItem modelItem = null;
				if (useWorkingCopy)
				{
					modelItem = controller.ModelItemWorkingCopy;
				}
				else
				{
					modelItem = controller.ModelItem;
				}
				if (modelItem is AbstractModelItem)
				{
					AbstractModelItem modelItemAbstract = modelItem as AbstractModelItem;

					IModelItem parentItem = null;
					//If the view controller is an EditContextController, the validation context would otherwise be a special
					// confiig type of type EditContext, which does not exist in the mgr hierarchy, resulting in exception in SearchConfigValidator
					// ==> Use context->config->editcontext as mi-hierarchy
					if (this.Controller is EditContextController)
					{
						parentItem = this.Controller.Parent.ModelItem;
					}
					else
					{
						parentItem = modelItemAbstract.ParentItem;
					}

					if (validateHint == null)
					{
						validateHint = new ValidateHint(parentItem);
					}
					else
					{
						validateHint.ParentModelItem = parentItem;
					}
					IModelItemAttribute modelItemAttribute = modelItem.Attributes[attributeName];
					if (modelItemAttribute == null)
					{
						break;
					}
					if (useValueFromModelItem)
					{
						attributeValue = modelItemAttribute.Value;
					}
					else if (autoConvertValue && attributeValue is string)
					{
						attributeValue = AbstractAttribute.ConvertToTargetType(modelItemAttribute, attributeValue as string);
					}

					validateError = modelItemAbstract.ValidateAttribute(attributeName, attributeValue, 
						modelItemAttribute.IsMandatory, validateHint);

					if (validateError != null)
					{
						break;
					}
				}
			}
			// Only validations against the committed item (not the working copy) raise the view's
			// error type. The max keeps the more severe of the new and existing types.
			if (!useWorkingCopy && validateError != null)
			{
				this.ValidateErrorType = ValidateError.MaxValidateErrorType(validateError.ValidateErrorType, ValidateErrorType);
			}
			SetErrorProvider(control, (validateError != null) ? validateError.ValidateErrorType : ValidateErrorType.None, 
			                 (validateError != null) ? validateError.Description: "", overlapErrorIcon, errorIconAlignment);

			bool controlsIndeterminated = ControlIsIndeterminated(control);
			if (updateController)
			{
				SetControllerErrorState(ValidateErrorType, controlsIndeterminated);
			}
			return validateError;
		}

		/// <summary>
		/// ValidateAttribute for strings (quite simple)
		/// </summary>
		/// <param name="attributeName"></param>
		/// <param name="valueAsString"></param>
		/// <param name="control"></param>
		/// <returns></returns>
		protected bool ValidateAttribute(string attributeName, string valueAsString, Control control)
		{
			bool useValueFromModelItem = false;
			if (control is CheckBox)
			{
				CheckBox checkBox = control as CheckBox;
				// An indeterminate checkbox means mixed values across a multi-selection, so the
				// value already in the model is validated instead of the text.
				if (checkBox.CheckState == CheckState.Indeterminate)
				{
					useValueFromModelItem = true;
				}
			}
			ValidateError validateError = this.ValidateAttribute(attributeName, true, useValueFromModelItem,
				                            valueAsString, true, control, false, ErrorIconAlignment.MiddleRight, false, null);
			return (validateError == null);
		}

		protected bool ValidateAttribute(string attributeName, string valueAsString, Control control, ValidateHint validateHint)
		{
			ValidateError validateError = this.ValidateAttribute(attributeName, true, false, 
			                                 valueAsString, true, control, false, ErrorIconAlignment.MiddleRight, false, validateHint);
			return (validateError == null);
		}

		/// <summary>
		/// ValidateAttribute for objects. Only strings and integers are currently considered, 
		/// but more types can be easily added to the ConvertToTargetType method.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <param name="valueAsObject"></param>
		/// <param name="control"></param>
		/// <returns></returns>
		protected bool ValidateAttribute(string attributeName, object valueAsObject, Control control)
		{
			ValidateError validateError = this.ValidateAttribute(attributeName, true, false, valueAsObject, false, control, 
				false, ErrorIconAlignment.MiddleRight, false, null);
			return (validateError == null);
		}

		protected bool ValidateAttribute(string attributeName, object valueAsObject, Control control, ValidateHint validateHint)
		{
			ValidateError validateError = this.ValidateAttribute(attributeName, true, false, valueAsObject, false, control, 
				false, ErrorIconAlignment.MiddleRight, false, validateHint);
			return (validateError == null);
		}

		protected bool ValidateAttribute(string attributeName, Control control)
		{
			ValidateError validateError = this.ValidateAttribute(attributeName, false, true, null, false, control, false, 
				ErrorIconAlignment.MiddleRight, true, null);
			return (validateError == null);
		}

		/// <summary>
		/// ValidateAttribute for setting up error provider state. Arguments are obviously different to the ones of
		/// ValidateAttribute. So the name of this method
		/// really should be changed to SetErrorProvider... .
		/// </summary>
		/// <param name="miAttribute">Attribute to be checked for existence and validity.</param>
		/// <param name="control">Control to be marked as erroneous.</param>
		/// <param name="validateModelItem"></param>
		/// <param name="errorText"></param>
		/// <param name="overlap"></param>
		public void SetPropViewsErrorState(IModelItemAttribute miAttribute, Control control, bool validateModelItem, string errorText, bool overlap)
		{
			if (miAttribute != null)
			{
				IModelItem parentItem = null;
				//If the view controller is an EditContextController, the validation context would otherwise be a special
				// confiig type of type EditContext, which does not exist in the mgr hierarchy, resulting in exception in SearchConfigValidator
				// ==> Use context->config->editcontext as mi-hierarchy
				if (this.Controller is EditContextController)
				{
					parentItem = this.Controller.Parent.ModelItem;
				}
				else
				{
					parentItem = Controller.ModelItem.ParentItem;
				}
				ValidateHint validateHint = new ValidateHint(parentItem);
				bool valid = (validateModelItem) ? miAttribute.Validate(validateHint) : true;

                // A non-empty errorText forces Error even if the attribute itself validates.
                ValidateErrorType = (valid && errorText == "") ? ValidateErrorType.None : ValidateErrorType.Invalid;

				string validateMessage = miAttribute.ValidateMessage;
				if (validateMessage == "")
				{
					validateMessage = errorText;
				}
				SetErrorProvider(control, ValidateErrorType, validateMessage, overlap);
                
				bool controlsIndeterminated = ControlIsIndeterminated(control);
				SetControllerErrorState(this.ValidateErrorType, controlsIndeterminated);
			}
		}

		public void SetPropViewsErrorState(Hashtable miAttributeControlMap, bool overlap)
		{
			bool valid = true;
			IModelItem parentItem = null;
			//If the view controller is an EditContextController, the validation context would otherwise be a special
			// confiig type of type EditContext, which does not exist in the mgr hierarchy, resulting in exception in SearchConfigValidator
			// ==> Use context->config->editcontext as mi-hierarchy
			if (this.Controller is EditContextController)
			{
				parentItem = this.Controller.Parent.ModelItem;
			}
			else
			{
				parentItem = Controller.ModelItem.ParentItem;
			}
			ValidateHint validateHint = new ValidateHint(parentItem);

			// The error state reaches the controllers only if every mapped control is
			// indeterminate, or none is. A single determinate control clears this flag.
			bool controlsIndeterminated = true;
			foreach (DictionaryEntry entry in miAttributeControlMap)
			{
				IModelItemAttribute miAttribute = entry.Key as IModelItemAttribute;
				Control control = entry.Value as Control;
				if (miAttribute != null && control != null)
				{
					if (miAttribute.Validate(validateHint) == false)
					{
						if (valid)
						{
							valid = false;
						}
					}
					// Unknown never selects the warnings provider, so these messages always appear
					// with the error icon.
					SetErrorProvider(control, ValidateErrorType.Unknown, miAttribute.ValidateMessage, overlap);

					if (controlsIndeterminated && !(ControlIsIndeterminated(control)))
					{
						controlsIndeterminated = false;
					}
				}
			}
            
			ValidateErrorType = (valid) ? ValidateErrorType.None : ValidateErrorType.Invalid;
			this.SetControllerErrorState(ValidateErrorType, controlsIndeterminated);
		}

		private bool ControlIsIndeterminated(Control control)
		{
			bool controlIndeterminated = false;
			// A control counts as indeterminate only in a multi-selection (more than one item) and
			// only when it has a binding.
			if (control != null && AttributeControlBindingCollection != null && ModelItemCollection.Count > 1)
			{
				AttributeControlBinding attributeControlBinding = AttributeControlBindingCollection.GetAttributeControlBindingByControl(control);
				if (attributeControlBinding != null)
				{
					if (attributeControlBinding.Indeterminate)
					{
						controlIndeterminated = true;
					}
				}
			}
			return controlIndeterminated;
		}

		private void SetControllerErrorState(ValidateErrorType validateErrorType, bool controlsIndeterminated)
		{
			// Modal views (wizard, dialog or no parent) never push validation state to
			// controllers.
			if (!this.IsModal)
			{
				bool multiSelection = ModelItemCollection.Count > 1;
				// Single selection always updates. Multi-selection updates only during write-back
				// and only when the control is determinate, so a mixed value does not mark every
				// item as invalid.
				if (!multiSelection || (updatingModelItemCollection && !controlsIndeterminated))
				{
					if (controllerCollection != null)
					{
						foreach (IController controller in controllerCollection)
						{
							controller.UpdateValidationState(validateErrorType);
						}
					}
				}
			}
		}
		#endregion

		#region Event Handlers
		private void ModelItem_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			this.UpdateView(ViewUpdateMode.Full);
		}
		
		private void BasePropertyView_Load(object sender, EventArgs e)
		{
			// Load can fire more than once, for example when the form is reparented. The flag
			// makes sure init and the first update run only once.
			if (!handleCreated)
			{
				OnInitView(InitViewMode.OnLoad);

				this.UpdateView(ViewUpdateMode.Full);

				handleCreated = true;
			}
		}

		protected Control GetLastControl(IEnumerator controlEnumerator)
		{
			Control lastControl = null;
			// The search keeps the highest TabIndex among visible, enabled tab stops or
			// containers. For radio buttons, only the checked one counts. It then goes down into a
			// container to find the actual leaf control.
			int lastTabIndex = -1;
			while (controlEnumerator.MoveNext())
			{
				Control control = controlEnumerator.Current as Control;
				if (lastTabIndex < control.TabIndex)
				{
					if (control.TabStop || 0 < control.Controls.Count)
					{
						if (control.Visible && control.Enabled)
						{
							if (!(control is RadioButton) || (control as RadioButton).Checked)
							{
								lastTabIndex = control.TabIndex;
								lastControl = control;
							}
						}
					}
				}
			}
			if (lastControl != null && 0 < lastControl.Controls.Count)
			{
				lastControl = GetLastControl(lastControl.Controls.GetEnumerator());
			}
			return lastControl;
		}

		protected Control GetFirstControl(IEnumerator controlEnumerator)
		{
			Control firstControl = null;
			// 4096 is the starting upper bound. A control with a TabIndex of 4096 or more is never
			// chosen as first.
			int firstTabIndex = 4096;
			while (controlEnumerator.MoveNext())
			{
				Control control = controlEnumerator.Current as Control;
				if (control.TabIndex < firstTabIndex)
				{
					if (control.TabStop || 0 < control.Controls.Count)
					{
						if (control.Visible && control.Enabled)
						{
							if (!(control is RadioButton) || (control as RadioButton).Checked)
							{
								firstTabIndex = control.TabIndex;
								firstControl = control;
							}
						}
					}
				}
			}
			if (firstControl != null && 0 < firstControl.Controls.Count)
			{
				firstControl = GetFirstControl(firstControl.Controls.GetEnumerator());
			}
			return firstControl;
		}


		/// <summary>
		/// Closing only unhooks item events and the add/remove handlers. The controllers and items
		/// stay referenced until CleanUp.
		/// </summary>
		private void BasePropertyView_Closed(object sender, EventArgs e)
        {
            if (this.ModelItemCollection != null)
            {
                foreach (IModelItem modelItem in this.ModelItemCollection)
                {
                    modelItem.Changed -= this.modelItemChangedHandler;
                }
            }
			this.modelItemChangedEventsAssigned = false;

			this.ControlAdded -= this.basePropertyViewControlAddedHandler;
			this.ControlRemoved -= this.basePropertyViewControlRemovedHandler;
		}

		private void BasePropertyView_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			this.RegisterControl(e.Control);
		}

		private void BasePropertyView_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			this.UnregisterControl(e.Control);
		}
		
		/// <summary>
		/// Registration is recursive, so every nested control feeds LostFocus and also registers
		/// its own later children.
		/// </summary>
		protected void RegisterControl(Control control)
		{
			control.LostFocus += this.basePropertyViewLostFocusHandler;
			control.ControlAdded += this.basePropertyViewControlAddedHandler;
			control.ControlRemoved += this.basePropertyViewControlRemovedHandler;

			foreach (Control subControl in control.Controls)
			{
				this.RegisterControl(subControl);
			}
		}

		protected void UnregisterControl(Control control)
		{
			control.LostFocus -= this.basePropertyViewLostFocusHandler;
			control.ControlAdded -= this.basePropertyViewControlAddedHandler;
			control.ControlRemoved -= this.basePropertyViewControlRemovedHandler;
            
			foreach (Control subControl in control.Controls)
			{
				this.UnregisterControl(subControl);
			}
		}
		
		protected override bool ProcessTabKey(bool forward)
		{
			bool processed = false;

			Control activeControl = this.ActiveControl;
			// Tab on the last control or Shift+Tab on the first one is handed to listeners such as
			// a wizard or tab host. The default behaviour runs only when there is no listener.
			if (forward && LastControl != null && LastControl.Focused)
			{
				if (this.LastControlTabPressed != null)
				{
					this.LastControlTabPressed(this, new EventArgs());
					processed = true;
				}
			}
			else if (!forward && FirstControl != null && FirstControl.Focused)
			{
				if (this.FirstControlShiftTabPressed != null)
				{
					this.FirstControlShiftTabPressed(this, new EventArgs());
					processed = true;
				}
			}
			else if (!forward)
			{
				// Records a Shift+Tab inside the view, so FirstControl_Enter can tell a backward
				// tab apart from arriving from outside with Shift held.
				shiftTabKeyPressed = true;
			}
			if (!processed)
			{
				processed = base.ProcessTabKey (forward);
			}
			return processed;
		}

		
		public void ProcessAppEvent(IAppEvent appEvent)
		{
			// Status messages are processed with auto write-back off, so a message that moves
			// focus does not trigger UpdateModelItemCollection. The earlier setting is restored
			// afterwards.
			bool allowViewUpdatesInitial = AutoUpdateModelItemCollection;
			if (appEvent is MessageEvent)
			{
				AutoUpdateModelItemCollection = false;
			}
			Controller.ProcessAppEvent(appEvent);
			if (appEvent is MessageEvent)
			{
				AutoUpdateModelItemCollection = allowViewUpdatesInitial;
			}
		}

		

		public void OnWizardPageEnter()
		{
			if (this.WizardPageEnter != null)
			{
				this.WizardPageEnter(this, new EventArgs());
			}
		}
		public void OnWizardPageLeave()
		{
			if (this.WizardPageLeave != null)
			{
				this.WizardPageLeave(this, new EventArgs());
			}
		}
		public void OnWizardFinish()
		{
			if (this.WizardFinish != null)
			{
				this.WizardFinish(this, new EventArgs());
			}
		}


		private void FirstControl_Enter(object sender, EventArgs e)
		{
			// Entering the first control with Shift held but without an inner Shift+Tab means
			// focus came backward from outside, so focus jumps to the last control instead.
			if ((ModifierKeys & Keys.Shift) == Keys.Shift
				&& !shiftTabKeyPressed
				&& FirstControl != LastControl)
			{
				// LastControl may be null here if it was never set or found, in which case Focus()
				// is called on null.
				LastControl.Focus();
			}
		}


		private void BasePropertyView_LostFocus(object sender, EventArgs e)
		{
			if (this.EnableLostFocusHandler)
			{
				// Losing focus to another control in the same view, or to a form it owns, does not
				// trigger a write-back.
				if (!ContainsOrOwnsFocus(this))
				{
					IView parentView = this.ParentView;
					bool parentContainsFocus = false;
					// Edits are written back only when focus moved elsewhere within the same
					// parent chain, or to a popup owned by a parent form. Focus leaving the
					// application entirely does not commit.
					while (!parentContainsFocus && parentView != null)
					{
						Control parentControl = parentView as Control;
						if (parentControl.ContainsFocus)
						{
							parentContainsFocus = true;
							break;
						}
						else if (parentControl is Form)
						{
							// since PopupWindows are treated by Cafe internally as owned forms of their parent
							// forms (not views) we need to explicitly check out these owned forms whether they
							// contain any focus.
							Form parentForm = (parentControl as Form);
							foreach (Form ownedParentForm in parentForm.OwnedForms)
							{
								if (ownedParentForm.ContainsFocus)
								{
									parentContainsFocus = true;
									break;
								}
							}
						}
						parentView = parentView.ParentView;
					}
					if (parentContainsFocus && autoUpdateModelItemCollection && AllowViewUpdates)
					{
						this.UpdateModelItemCollection();
					}
				}
				shiftTabKeyPressed = false;
			}
		}


		private bool ContainsOrOwnsFocus(Form form)
		{
			bool containsFocus = form.ContainsFocus;
			if (!containsFocus)
			{
				foreach (Form formChild in form.OwnedForms)
				{
					if (ContainsOrOwnsFocus(formChild))
					{
						containsFocus = true;
						break;
					}
				}
			}
			return containsFocus;
		}

		private void BasePropertyView_ErrorStateChanged(object sender, EventArgs e)
		{

			if (this.Displayed && this.controller != null)
			{
				// The status icon follows the error type: None, Warning, and everything else
				// counts as Error. Messages are sent only while the view is displayed.
				MessageEvent messageEvent = new MessageEvent(this, String.Empty, MessageEventType.StatusInfo);
				if (ValidateErrorType == ValidateErrorType.None)
				{
					messageEvent.Icon = MessageBoxIcon.None;
				}
				else if (ValidateErrorType == ValidateErrorType.Warning)
				{
					messageEvent.Icon = MessageBoxIcon.Warning;
				}
				else
				{
					messageEvent.Icon = MessageBoxIcon.Error;
				}
				messageEvent.View = this;
				this.controller.ProcessAppEvent(messageEvent);
			}
		}
		#endregion

		protected bool EnableLostFocusHandler {
			get { return enableLostFocusHandler; }
			set { enableLostFocusHandler = value; }
		}

		#endregion
	}
}
