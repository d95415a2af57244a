/*
 * Builds a modal wizard dialog from a collection of view descriptors, creating one property view
 * per descriptor by reflection and hosting each on its own wizard page; the arrays wizardPages and
 * views share the descriptors' indices. Back and Next cancel the control's own paging and first
 * write the current view's edits into its model with UpdateModelItemCollection. They then skip
 * over views whose Available is false, after which UpdateBackNextButtons recomputes both buttons.
 * Views raise events that enable or disable Finish, Next and Cancel. Finish validates every
 * available view and either reports the first failing one through the controller and shows its
 * page, or calls OnWizardFinish on each view and closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using AlraVia.Cafe;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Forms
{
    public class GenericWizardForm : System.Windows.Forms.Form
    {
        private Crownwood.DotNetMagic.Controls.WizardControl wizardControl;
        private Crownwood.DotNetMagic.Controls.WizardPage[]  wizardPages;
        /// <summary>
        /// Entries stay null where CreateView could not build a view, so most loops check for null
        /// before use.
        /// </summary>
        private BasePropertyView[]                           views;

        /// <summary>
        /// Delegates are kept in fields so that GenericWizardForm_Closing can detach the exact
        /// instances that were attached.
        /// </summary>
        private EventHandler viewLastControlTabPressed = null;
        private EventHandler viewFirstControlShiftTabPressed = null;
        private EventHandler viewLeaveAllowedChanged = null;
        private EventHandler viewWizardNextAllowedChanged = null;
        private EventHandler viewCancelAllowedChanged = null;
        /// <summary>
        /// With Close, the Cancel and Finish buttons are hidden and a Close button, wired to the
        /// cancel handler, is shown instead.
        /// </summary>
        private DialogButtonMode dialogButtonMode = DialogButtonMode.ApplyCancel;

        private System.ComponentModel.Container components = null;
        private ViewDescriptorCollection viewDescriptors;
        private string title;
        private IController controller;
        private IController controllerToEdit;
        /// <summary>
        /// Applied to the form in GenericWizardForm_Load, not in the constructor.
        /// </summary>
        Rectangle clientRect;

        #region Constructor and dispose

        /// <summary>
        /// Fields must be set before InitializeComponentEx runs, because it reads viewDescriptors
        /// and title, and CreateView passes controllerToEdit to every view's constructor.
        /// </summary>
        public GenericWizardForm(IController controller, IController controllerToEdit, ViewDescriptorCollection viewDescriptors, 
            string title, System.Drawing.Rectangle clientRect, DialogButtonMode dialogButtonMode)
        {
            this.controller = controller;
            this.viewDescriptors = viewDescriptors;
            this.title = title;
            this.controllerToEdit = controllerToEdit;
            this.clientRect = clientRect;
            this.dialogButtonMode = dialogButtonMode;
            InitializeComponent();
            InitializeComponentEx();
            // Both navigation handlers cancel the control's own page change and select the target
            // page themselves, so unavailable views can be skipped.
            wizardControl.NextClick  += new CancelEventHandler(WizardControl_NextClick);
            wizardControl.BackClick  += new CancelEventHandler(WizardControl_BackClick);
            wizardControl.HelpClick  += new EventHandler(WizardControl_HelpClick);
            wizardControl.AssignDefaultButton = true;
            wizardControl.SubTitleFont = SystemFonts.MenuFont;
        }
        
        
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // The wizard control's font is created by this form in InitializeComponentEx, so
                // the form disposes it here.
                wizardControl.Font.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GenericWizardForm));
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenericWizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.GenericWizardForm_Closing);
            this.Load += new System.EventHandler(this.GenericWizardForm_Load);
        }
        #endregion Windows Form Designer generated code

        #region Handle keyboard events

        /// <summary>
        /// F1 opens help for the selected page: the descriptor's HelpContext is split at its first
        /// ':' or ';' into a file name under the startup folder and a topic, e.g. "main.chm;Setup"
        /// gives file main.chm and topic Setup; later separators stay in the topic. The context
        /// needs at least one separator, because the second part is always read.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                string helpContext = viewDescriptors[wizardControl.SelectedIndex].HelpContext;

                // build fully qualified path name
                string[] strings = helpContext.Split(new char[] {':', ';'}, 2);

                Help.ShowHelp(views[wizardControl.SelectedIndex],
                    Path.Combine(Application.StartupPath, strings[0]),
                    strings[1]);

                // Returning true marks F1 as handled, so base key processing is skipped.
                return true;
            }
            return base.ProcessCmdKey (ref msg, keyData);
        }

        #endregion

        #region InitializeComponentEx()

        /// <summary>
        /// Requires at least one descriptor, since the first one supplies the header picture and
        /// the initial title.
        /// </summary>
        private void InitializeComponentEx()
        {
            wizardControl = new Crownwood.DotNetMagic.Controls.WizardControl();
            wizardControl.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            wizardControl.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            wizardControl.Font = new System.Drawing.Font(SystemInformation.MenuFont, System.Drawing.FontStyle.Regular);
            string iconName = viewDescriptors[0].HugeIconName;
            // The picture is only set for a non-null, non-empty icon name; otherwise no picture is
            // assigned.
            if (null != iconName && "" != iconName)
            {                
                wizardControl.Picture = IXCafe.IconManager.GetBitmap(iconName);
            }
            wizardControl.WizardPageLeave += new WizardControl.WizardPageHandler(this.wizardControl_WizardPageLeave);
            wizardPages = new WizardPage[viewDescriptors.Count];
            views = new BasePropertyView[viewDescriptors.Count];

            viewLastControlTabPressed = new EventHandler(view_LastControlTabPressed);
            viewFirstControlShiftTabPressed = new EventHandler(view_FirstControlShiftTabPressed);

            // Every descriptor gets a page even when its view cannot be created; such a page is
            // added empty.
            for (int i = 0; i < viewDescriptors.Count; i++)
            {
                ViewDescriptor viewDescriptor = viewDescriptors[i];
                wizardPages[i] = new WizardPage();
                wizardPages[i].CaptionTitle = viewDescriptor.ViewTitle;
                wizardPages[i].SubTitle = viewDescriptor.Description;
                wizardPages[i].FullPage = false;
                views[i] = CreateView(viewDescriptor);
                if (null != views[i])
                {
                    views[i].Visible = true;
                    views[i].LastControlTabPressed += viewLastControlTabPressed;
                    views[i].FirstControlShiftTabPressed += viewFirstControlShiftTabPressed;
                }
            }
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Size = new System.Drawing.Size(496, 366);
            this.wizardControl.TabIndex = 0;
            this.wizardControl.Title = this.viewDescriptors[0].ViewTitle;
            this.wizardControl.WizardPages.AddRange(this.wizardPages);
            this.wizardControl.CancelClick += new EventHandler(this.wizardControl_CancelClick);
            this.wizardControl.CloseClick += new EventHandler(this.wizardControl_CancelClick);
            this.wizardControl.FinishClick += new EventHandler(this.wizardControl_FinishClick);
            this.wizardControl.WizardPageEnter += new WizardControl.WizardPageHandler(this.wizardControl_WizardPageEnter);
            // The wizard always starts on page 0, which the initial Next check in the loop below
            // relies on.
            this.wizardControl.SelectedIndex = 0;
            // j is the page index paralleling views; it is incremented before naming, so pages are
            // named wizardPage1, wizardPage2 and so on.
            int j = 0;
            viewLeaveAllowedChanged = new EventHandler(view_LeaveAllowedChanged);
            viewWizardNextAllowedChanged = new EventHandler(view_WizardNextAllowedChanged);
            viewCancelAllowedChanged = new EventHandler(view_CancelAllowedChanged);
            foreach(WizardPage wp in wizardPages)
            {
                if (null != views[j])
                {
                    wp.Controls.Add(views[j]);
            
                    views[j].LeaveAllowedChanged += viewLeaveAllowedChanged;
                    views[j].WizardNextAllowedChanged += viewWizardNextAllowedChanged;
                    views[j].CancelAllowedChanged += viewCancelAllowedChanged;

                    // A single view starting with LeaveAllowed false disables Finish; no later
                    // view re-enables it here, only a LeaveAllowedChanged event can.
                    if (!views[j].LeaveAllowed)
                    {
                        wizardControl.EnableFinishButton = Crownwood.DotNetMagic.Controls.Status.No;
                    }
                    // Only the first view decides the initial Next state, since page 0 is the one
                    // shown first.
                    if (0 == j && !views[j].WizardNextAllowed)
                    {
                        wizardControl.EnableNextButton = Crownwood.DotNetMagic.Controls.Status.No;
                    }
                }
                j++;
                wp.Name = "wizardPage" + j;
            }
            
            // 
            // GenericWizardForm
            // 
            this.ClientSize = new System.Drawing.Size(530, 400);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.wizardControl });
            this.Name = "CreateObjectWizard";
            this.Text = title;
            this.Enter += new System.EventHandler(this.CreateObjectWizard_Enter);
            this.wizardControl.Profile = Crownwood.DotNetMagic.Controls.Profiles.Install;
            // Escape maps to Cancel and Enter to Finish at first; NavigateButton_Enter later makes
            // whichever navigation button gains focus the accept button.
            this.CancelButton = this.wizardControl.CancelButton;
            this.AcceptButton = this.wizardControl.FinishButton;
            // Button tab order Cancel, Back, Next, Finish, Help matches the focus jumps in
            // view_LastControlTabPressed and view_FirstControlShiftTabPressed.
            this.wizardControl.CancelButton.TabIndex = 0;
            this.wizardControl.BackButton.TabIndex = 1;
            this.wizardControl.NextButton.TabIndex = 2;
            this.wizardControl.FinishButton.TabIndex = 3;
            this.wizardControl.HelpButton.TabIndex = 4;
            this.wizardControl.CancelButton.Enter += new EventHandler(this.NavigateButton_Enter);
            this.wizardControl.BackButton.Enter += new EventHandler(this.NavigateButton_Enter);
            this.wizardControl.NextButton.Enter += new EventHandler(this.NavigateButton_Enter);
            this.wizardControl.FinishButton.Enter += new EventHandler(this.NavigateButton_Enter);
            this.wizardControl.HelpButton.Enter += new EventHandler(this.NavigateButton_Enter);
            this.wizardControl.EnableHelpButton = Crownwood.DotNetMagic.Controls.Status.Yes;
            this.wizardControl.ShowHelpButton = Crownwood.DotNetMagic.Controls.Status.Yes;

            if (dialogButtonMode == DialogButtonMode.Close)
            {
                wizardControl.ShowCancelButton = Crownwood.DotNetMagic.Controls.Status.No;
                wizardControl.ShowFinishButton = Crownwood.DotNetMagic.Controls.Status.No;
                wizardControl.ShowCloseButton = Crownwood.DotNetMagic.Controls.Status.Yes;
            }

            this.ResumeLayout(false);

        }

        /// <summary>
        /// Instantiates the class named in the descriptor from its assembly, passing
        /// controllerToEdit, null and the descriptor to its constructor. An object that is not a
        /// BasePropertyView is dropped: a user warning is logged and null is returned, leaving that
        /// page empty.
        /// </summary>
        private BasePropertyView CreateView(ViewDescriptor viewDescriptor)
        {
            object[] parameters = {controllerToEdit, null, viewDescriptor };
            object obj = Activator.CreateInstance((string)(viewDescriptor.AssemblyName), (string)(viewDescriptor.ClassName), false, BindingFlags.Default, null, parameters, null, null, null).Unwrap();

            if (null != obj  &&  obj is BasePropertyView)
            {
                BasePropertyView view = obj as BasePropertyView;
                view.Dock = System.Windows.Forms.DockStyle.Fill;
                view.Name = "view";
                view.Size = new System.Drawing.Size(496, 237);
                view.TabIndex = 1;
                view.Active = true;
                return view;
            }

            CafeLog.WriteMessage(LogType.UserWarning, IXCafe.GetString("GenericWizardForm.BasePropertyViewNotCreated"));

            return null;
        }

        #endregion

        #region Handle Events

        private void WizardControl_HelpClick(object sender, System.EventArgs e)
        {
            // Same lookup as the F1 path in ProcessCmdKey, triggered by the Help button.
            string  helpContext = viewDescriptors[wizardControl.SelectedIndex].HelpContext;

            // build fully qualified path name
            string[] strings = helpContext.Split(new char[] {':', ';'}, 2);

            Help.ShowHelp(views[wizardControl.SelectedIndex],
                Path.Combine(Application.StartupPath, strings[0]),
                strings[1]);
        }

        /// <summary>
        /// Only the current view is written to its model here, since the others were written when
        /// their pages were left. Every available view is then validated; the first one in index
        /// order whose ValidateErrorType is neither None nor Warning is remembered, and any further
        /// such view only sets multipleValidateError. If the selected view is null, nothing is
        /// validated and the wizard finishes.
        /// </summary>
        private void wizardControl_FinishClick(object sender, System.EventArgs e)
        {
            bool multipleValidateError = false;
            BasePropertyView lastValidateErrorView = null;
            int lastValidateErrorViewIndex = -1;
            ViewResult lastValidateViewResult = null;
            bool showDoYouWantToContinueMessage = false;
            if (null != views[wizardControl.SelectedIndex])
            {
                views[wizardControl.SelectedIndex].UpdateModelItemCollection();
                for (int i = 0; i < views.Length; i++)
                {
                    if (null != views[i] && views[i].Available)
                    {
                        ViewResult viewResult = views[i].ValidateViewAfterUpdateModelItemCollection();
                        if (views[i].ValidateErrorType != ValidateErrorType.None &&
                            views[i].ValidateErrorType != ValidateErrorType.Warning)
                        {
                            
                            if (null == lastValidateErrorView)
                            {
                                lastValidateErrorView = views[i];
                                lastValidateErrorViewIndex = i;
                                lastValidateViewResult = viewResult;
                            }
                            else
                            {
                                multipleValidateError = true;
                            }
                        }
                    }
                }
            }
            if (null != lastValidateErrorView)
            {
                string message;
                // The view's own message wins when non-empty; otherwise a generic error text is
                // used.
                if (null != lastValidateViewResult && lastValidateViewResult.Message != "")
                {
                    message = lastValidateViewResult.Message;
                    if (lastValidateViewResult.ShowDoYouWantToContinueMessage)
                    {
                        showDoYouWantToContinueMessage = true;
                    }
                }
                else
                {
                    message = IXCafe.GetString("GenericWizardForm.ViewHasError");
                }

                MessageEventType eventType = MessageEventType.UserError;

                // A view can ask for a Yes/No question, turning the error into a confirmation the
                // user may override.
                if (showDoYouWantToContinueMessage)
                {
                    message = message + "\n\n" + IXCafe.GetString("GenericDialogForm.ContinueQuestion");
                    eventType = MessageEventType.YesNo;
                }

                MessageEvent  validateError = new MessageEvent(this, message, eventType);
                controller.ProcessAppEvent(validateError);
                // The wizard closes despite the error only when the user answered Yes and exactly
                // one view failed; in every other case the failing view's page is shown.
                if (showDoYouWantToContinueMessage && validateError.Result == DialogResult.Yes &&     !multipleValidateError )
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    SelectWizardPageOfViewIndex(lastValidateErrorViewIndex);
                }
            }
            else
            {
                // OnWizardFinish is called on every created view, including those whose Available
                // is false.
                for (int i = 0; i < views.Length; i++)
                {
                    if (null != views[i])
                        views[i].OnWizardFinish();
                }
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void SelectWizardPageOfViewIndex(int viewIndex)
        {
            // Ignores a negative index and views that are not available, leaving the current page
            // unchanged.
            if (0 <= viewIndex && views[viewIndex].Available)
            {
                wizardControl.SelectedIndex = viewIndex;
                UpdateBackNextButtons();
            }
        }

        /// <summary>
        /// Resets both buttons to Default, then disables Next when the selected view disallows it
        /// or no later view is available, and disables Back when no earlier view is available.
        /// Example: with three pages, page 0 selected, views[1] unavailable and views[2] available,
        /// the forward scan stops at 2 so Next stays enabled, while Back is disabled because the
        /// index is already 0. Assumes every views entry is non-null.
        /// </summary>
        private void UpdateBackNextButtons()
        {
            int nextForwardIndex = wizardControl.SelectedIndex;
            int nextBackwardIndex = wizardControl.SelectedIndex;
            wizardControl.EnableBackButton = Status.Default;
            wizardControl.EnableNextButton = Status.Default;
            
            // process next button
            if (!views[wizardControl.SelectedIndex].WizardNextAllowed)
            {
                wizardControl.EnableNextButton = Status.No;
            }
            else
            {
                bool found = false;
                // The tab page count equals the number of views, so nextForwardIndex never passes
                // the last view.
                while (!found && (nextForwardIndex < (wizardControl.TabControl.TabPages.Count -1)))
                {
                    nextForwardIndex++;
                    found = views[nextForwardIndex].Available;
                }
                if (!found)
                {
                    wizardControl.EnableNextButton = Status.No;
                }
            }

            // process back button
            bool backFound = false;
            while (!backFound && (nextBackwardIndex > 0))
            {
                nextBackwardIndex--;
                backFound = views[nextBackwardIndex].Available;
            }
            if (!backFound)
            {
                wizardControl.EnableBackButton = Status.No;
            }
        }
        
        /// <summary>
        /// Bound to both the Cancel and the Close button.
        /// </summary>
        private void wizardControl_CancelClick(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void wizardControl_WizardPageEnter(Crownwood.DotNetMagic.Controls.WizardPage wp, Crownwood.DotNetMagic.Controls.WizardControl wc)
        {
            wizardControl.Title = wp.CaptionTitle;
            
            // The page's position in the control locates its view, because pages were added in
            // descriptor order.
            BasePropertyView view = views[wc.WizardPages.IndexOf(wp)];

            if (null != view)
                view.OnWizardPageEnter();
       }

        private void CreateObjectWizard_Enter(object sender, System.EventArgs e)
        {
            // Replays the page-enter handling for the first page whenever the form's Enter event
            // fires.
            wizardControl_WizardPageEnter(wizardPages[0], wizardControl);
        }

        /// <summary>
        /// Finds the page's index by reference, then lets the view react to leaving and writes its
        /// edits into the model.
        /// </summary>
        private void wizardControl_WizardPageLeave(Crownwood.DotNetMagic.Controls.WizardPage wp, Crownwood.DotNetMagic.Controls.WizardControl wc)
        {
            int  indexWizardPage = 0;
            foreach(WizardPage page in  wc.WizardPages)
            {
                if( (object)page == (object)wp )
                    break;
                indexWizardPage++;
            }
            if (null != views[indexWizardPage])
            {
                views[indexWizardPage].OnWizardPageLeave();
                views[indexWizardPage].UpdateModelItemCollection();
            }
        }

        /// <summary>
        /// Tab from the view's last control wraps to Cancel, the first button in tab order.
        /// </summary>
        private void view_LastControlTabPressed(object sender, System.EventArgs e)
        {
            wizardControl.CancelButton.Focus();
        }

        /// <summary>
        /// Shift+Tab from the view's first control moves to the last focusable button, trying Help,
        /// Finish and Next before falling back to Back.
        /// </summary>
        private void view_FirstControlShiftTabPressed(object sender, System.EventArgs e)
        {
            if (wizardControl.HelpButton.CanFocus)
            {
                wizardControl.HelpButton.Focus();
            }
            else if (wizardControl.FinishButton.CanFocus)
            {
                wizardControl.FinishButton.Focus();
            }
            else if (wizardControl.NextButton.CanFocus)
            {
                wizardControl.NextButton.Focus();
            }
            else
            {
                wizardControl.BackButton.Focus();
            }
        }

        /// <summary>
        /// Tab handled at form level moves focus into the selected view: forward to its first
        /// control, backward to its last.
        /// </summary>
        protected override bool ProcessTabKey(bool forward) 
        {
            BasePropertyView view = views[wizardControl.SelectedIndex];

            if (forward)
            {
                view.FirstControl.Focus();
            }
            else
            {
                view.LastControl.Focus();
            }
            // tell Windows XP that we've handled the Tab, so it doesn't try to switch controls on the form
            return true;
        }

        private void NavigateButton_Enter(object sender, System.EventArgs e)
        {
            // Pressing Enter then activates the navigation button that currently has focus rather
            // than always Finish.
            this.AcceptButton = (sender as Button);
        }


        /// <summary>
        /// Detaches the stored delegates before closing each view, then drops the controller
        /// references; null views are skipped.
        /// </summary>
        private void GenericWizardForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Close all Views
            for (int i = 0; i < views.Length; i++)
            {
                if (null == views[i])
                    continue;
                views[i].LastControlTabPressed -= viewLastControlTabPressed;
                views[i].FirstControlShiftTabPressed -= viewFirstControlShiftTabPressed;
                views[i].LeaveAllowedChanged -= viewLeaveAllowedChanged;
                views[i].WizardNextAllowedChanged -= viewWizardNextAllowedChanged;
                views[i].CancelAllowedChanged -= viewCancelAllowedChanged;
                views[i].Close();
                views[i].CleanUp();
            }
            controller = null;
            controllerToEdit = null;
        }
        #endregion


        /// <summary>
        /// The built-in page change is always cancelled; this handler picks the target page itself.
        /// The current view's model update may veto the move through its ViewResult, in which case
        /// a non-empty message is reported as a user error and the page stays. Otherwise the next
        /// available view is selected; when none follows, the selection is kept.
        /// </summary>
        private void WizardControl_NextClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Cursor  originalCursor = Cursor.Current;
            // A wait cursor covers the model update below and is restored at the end.
            Cursor.Current = Cursors.WaitCursor;
            e.Cancel = true;

            if (!views[wizardControl.SelectedIndex].WizardNextAllowed)
            {
                return;
            }

            bool found = false;
            int nextForwardIndex = wizardControl.SelectedIndex;
            ViewResult viewResult = null;
            if (null != views[wizardControl.SelectedIndex])
            {
                viewResult = views[wizardControl.SelectedIndex].UpdateModelItemCollection();
            }
            if (viewResult == null || viewResult.WizardNextAllowed)
            {
                while (!found && nextForwardIndex < (wizardControl.TabControl.TabPages.Count -1))
                {
                    nextForwardIndex++;
                    found = views[nextForwardIndex].Available;
                }
                if (found)
                {
                    wizardControl.SelectedIndex = nextForwardIndex;
                }
            }
            else
            {
                if (viewResult.Message != null && viewResult.Message != "")
                {
                    MessageEvent messageEvent = new MessageEvent(this, viewResult.Message, MessageEventType.UserError);
                    controller.ProcessAppEvent(messageEvent);
                }
            }

            UpdateBackNextButtons();

            Cursor.Current = originalCursor;
        }

        /// <summary>
        /// Writes the current view's edits into its model, then moves to the nearest earlier
        /// available view; unlike Next, no result can stop the move.
        /// </summary>
        private void WizardControl_BackClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            bool found = false;
            int nextBackwardIndex = wizardControl.SelectedIndex;
            if (null != views[wizardControl.SelectedIndex])
            {
                views[wizardControl.SelectedIndex].UpdateModelItemCollection();
            }
            while (!found && nextBackwardIndex > 0)
            {
                nextBackwardIndex--;
                found = views[nextBackwardIndex].Available;
            }

            if (found)
            {
                wizardControl.SelectedIndex = nextBackwardIndex;
            }
            UpdateBackNextButtons();
        }

        /// <summary>
        /// The Finish state follows whichever view raised the event last, not the combination of
        /// all views.
        /// </summary>
        private void view_LeaveAllowedChanged(object sender, System.EventArgs e)
        {
            BasePropertyView view = sender as BasePropertyView;
            if (view.LeaveAllowed)
            {
                wizardControl.EnableFinishButton = Status.Default;
            }
            else
            {
                wizardControl.EnableFinishButton = Status.No;
            }
        }

        private void view_WizardNextAllowedChanged(object sender, System.EventArgs e)
        {
            BasePropertyView someView = sender as BasePropertyView;
            BasePropertyView currentView = views[wizardControl.SelectedIndex];
            // Changes from views other than the selected one are ignored, since the buttons only
            // reflect the current page.
            if ((object) someView == (object) currentView)
            {
                UpdateBackNextButtons();
            }
        }

        /// <summary>
        /// Like Finish, the Cancel state follows the latest view to report a change.
        /// </summary>
        private void view_CancelAllowedChanged(object sender, System.EventArgs e)
        {
            BasePropertyView view = sender as BasePropertyView;
            if (view.CancelAllowed)
            {
                wizardControl.EnableCancelButton = Status.Default;
            }
            else
            {
                wizardControl.EnableCancelButton = Status.No;
            }
        }

        /// <summary>
        /// Restores the saved client rectangle, then notifies the selected view that its page was
        /// entered, guarding the index against an empty wizard.
        /// </summary>
        private void GenericWizardForm_Load(object sender, System.EventArgs e)
        {
            UserSettings.SetControlClientRectFromRect(this, clientRect);

            if (0 <= wizardControl.SelectedIndex && wizardControl.SelectedIndex < views.Length)
            {
                BasePropertyView view = views[wizardControl.SelectedIndex];

                if (null != view)
                    view.OnWizardPageEnter();
            }
         }
    }
}
