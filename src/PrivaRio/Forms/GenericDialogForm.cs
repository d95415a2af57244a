/*
 * Shows a property view, built by reflection from a ViewDescriptor, inside a modal dialog with OK,
 * Cancel and Help buttons. The full constructor stores its arguments and lays out the designer
 * controls. It then calls InitializeComponentEx, which creates and sizes the view, applies the
 * read-only and button-mode settings, binds the controller collection and hooks the view's
 * focus-wrap and LeaveAllowed events. OK pushes the control data into the model, validates it and
 * reports any failure through the controller. Load restores the saved client rectangle and tells
 * the view its page was entered. Closing unhooks the same handler instances, closes and cleans up
 * the view, and drops the controller references.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;


namespace AlraVia.Cafe.Forms
{

    /// <summary>
    /// GenericDialogForm is used as a generic dialog form to display a view.
    /// </summary>
    public class GenericDialogForm : System.Windows.Forms.Form
    {
        #region Private Variables
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Stays null when CreateView fails; in that case no view events are hooked and OK is
        /// disabled.
        /// </summary>
        private BasePropertyView view;
        /// <summary>
        /// The delegates are kept in fields so that GenericDialogForm_Closing can unsubscribe the
        /// exact instances that were added.
        /// </summary>
        private EventHandler viewLastControlTabPressed=null;
        private EventHandler viewFirstControlShiftTabPressed=null;
        private ViewDescriptor viewDescriptor;
        private IController controller;
        private Panel panelBottom;
        private Panel panelTop;
        private Button buttonCancel;
        private Button buttonOK;
        private ControllerCollection controllerCollection=null;
        private bool useWorkingCopy = false;
        /// <summary>
        /// Handed to UserSettings.SetControlClientRectFromRect on Load, after CreateView has
        /// already resized the form.
        /// </summary>
        private Rectangle clientRect = new Rectangle( 0, 0, 0, 0 );
        private Button buttonHelp;
        private EventHandler viewLeaveAllowedChanged=null;

        private DialogButtonMode dialogButtonMode = DialogButtonMode.OKCancel;

#endregion

#region Constructor, Init, Dispose

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="controllerCollection"></param>
        /// <param name="viewDescriptor">ViewDescriptor of the view to display</param>
        /// <param name="title">The Window title</param>
        /// <param name="useWorkingCopy">Indicates if we should use the WorkingCopy of the ItemModel</param>
        /// <param name="clientRect">Client rectangle of form. If empty, will use default.</param>
        /// <param name="dialogButtonMode">Button mode for the dialog.</param>
        public GenericDialogForm(
            IController controller,
            ControllerCollection controllerCollection,
            ViewDescriptor viewDescriptor,
            string title,
			bool useWorkingCopy,
            System.Drawing.Rectangle clientRect,
            DialogButtonMode dialogButtonMode)
		{
			this.controller = controller;
            this.Text = title;
            this.viewDescriptor = viewDescriptor;
            this.controllerCollection = controllerCollection;
            this.useWorkingCopy = useWorkingCopy;
            this.clientRect = clientRect;
            this.dialogButtonMode = dialogButtonMode;

			// Must run before InitializeComponentEx, which reads the buttons, panelBottom and the
			// designer ClientSize that this call creates.
			InitializeComponent();
            BasePropertyView.SetRunTimeFont(this);

			//
			// Initialize My Component
			//
			InitializeComponentEx();
		}
        /// <summary>
        /// Default Constructor
        /// </summary>
		public GenericDialogForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

#endregion
		
#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericDialogForm));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonHelp);
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 289);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(451, 40);
            this.panelBottom.TabIndex = 1;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonHelp.Location = new System.Drawing.Point(369, 8);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 2;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(208, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(288, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            // 
            // panelTop
            // 
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(451, 289);
            this.panelTop.TabIndex = 0;
            // 
            // GenericDialogForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(451, 329);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenericDialogForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.GenericDialogForm_Closing);
            this.Load += new System.EventHandler(this.GenericDialogForm_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);

		}
#endregion

#region Private Functions
		private void InitializeComponentEx()
		{
            //Create the view here.
            view = CreateView(viewDescriptor);
            // Without a view the dialog keeps only Cancel and Help usable, and none of the wiring
            // below takes place.
            if (view == null)
            {
                buttonOK.Enabled = false;
                return;
            }
            
            //Adjust control for some stuff
            if (viewDescriptor.XmlAttributes != null)
            {
                foreach (XmlAttribute xa in viewDescriptor.XmlAttributes)
                {
                    // The first ReadOnly="true" attribute makes the view read-only and turns
                    // Cancel into a Close button; the loop stops there.
                    if (xa.Name == "ReadOnly" && xa.Value == "true")
                    {
                        view.ReadOnly = true;
                        buttonOK.Visible = false;
                        buttonCancel.Text = IXCafe.GetString("GenericDialogForm.ButtonClose.Text");
                        break;
                    }
                }
            }

            // Close mode hides OK even when the descriptor does not mark the view read-only.
            if (dialogButtonMode == DialogButtonMode.Close)
            {
                buttonOK.Visible = false;
                buttonCancel.Text = IXCafe.GetString("GenericDialogForm.ButtonClose.Text");
            }


            view.Visible = true;
            panelTop.Controls.Add(view);
            
            view.SetControllerCollection(null, false);
            view.SetControllerCollection(controllerCollection, useWorkingCopy);
            
            viewLastControlTabPressed = new EventHandler(view_LastControlTabPressed);
            viewFirstControlShiftTabPressed = new EventHandler(view_FirstControlShiftTabPressed);
            view.LastControlTabPressed += viewLastControlTabPressed;
            view.FirstControlShiftTabPressed += viewFirstControlShiftTabPressed;

            //The view can change LeaveAllowed so that we can enable/disable OK button if necessary.
            viewLeaveAllowedChanged = new EventHandler(view_LeaveAllowedChanged);
            view.LeaveAllowedChanged += viewLeaveAllowedChanged;
            
            // Only the starting state is set here; later changes arrive through
            // view_LeaveAllowedChanged.
            buttonOK.Enabled = view.LeaveAllowed;
        }

		/// <summary>
		/// CreateView
		/// </summary>
		/// <param name="viewDescriptor">ViewDescriptor</param>
		/// <returns>BasePropertyView</returns>
		private BasePropertyView CreateView(ViewDescriptor viewDescriptor)
		{
			try
			{
				// The view class needs a constructor that accepts these three arguments: the first
				// controller, a null second argument and the descriptor.
				object[] parameters = new object[3];
				parameters[0] = controllerCollection[0];
				parameters[2] = viewDescriptor;
				//
				object view = Activator.CreateInstance(
					viewDescriptor.AssemblyName,viewDescriptor.ClassName,false,
					System.Reflection.BindingFlags.Default, null,parameters,null,null,null ).Unwrap();

				if( view != null && view is BasePropertyView)
				{
					BasePropertyView propView = (view as BasePropertyView);
					propView.Dock = System.Windows.Forms.DockStyle.Fill;
					propView.Name = "view";
					propView.TabIndex = 1;

					//Adjust form's dimension to fit the view
					int viewWidth = viewDescriptor.InitialWidth;
					// Width falls back in order: descriptor, then the view's MinimumSize, then the
					// current client width. With 0 and 0 it keeps the designer width of 451.
					if( viewWidth == 0 )
					{
						viewWidth = propView.MinimumSize.Width;
					}
					if( viewWidth == 0 )
					{
						viewWidth = this.ClientSize.Width;
					}

					int viewHeight = viewDescriptor.InitialHeight;
					if( viewHeight == 0 )
					{
						viewHeight = propView.MinimumSize.Height;
					}
					// With both height sources at 0, the height becomes 329 - 40 = 289, the
					// designer client height minus the button panel.
					if( viewHeight == 0 )
					{
						viewHeight = this.ClientSize.Height - this.panelBottom.Height;
					}

					// The button panel is added back under the view, so a 289-pixel view gives a
					// client height of 329.
					this.ClientSize = new Size( viewWidth, viewHeight + this.panelBottom.Height );

					propView.AutoUpdateModelItemCollection = false;
					propView.Active = true;

					return propView;
				}
				else
				{
                    // Reached when the created object is not a BasePropertyView. The log message
                    // uses the wizard form's resource key.
                    CafeLog.WriteMessage(LogType.UserWarning, IXCafe.GetString("GenericWizardForm.BasePropertyViewNotCreated"));
					return null;
				}				
			}
			catch(CafeException e)
			{
				string message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", e.Message );
				AlraVia.Cafe.Events.MessageEvent ev = new AlraVia.Cafe.Events.MessageEvent(this, message, e, AlraVia.Cafe.Events.MessageEventType.SystemErrorDetails);
				controller.ProcessAppEvent( ev );
				return null;
			}
			catch(System.Reflection.TargetInvocationException e)
			{
				// A constructor invoked through reflection has its exceptions wrapped in
				// TargetInvocationException. A CafeException inside is unwrapped so that its own
				// message is reported along with details.
				if(e.InnerException is CafeException)
				{
					CafeException exp = e.InnerException as AlraVia.Cafe.Exceptions.CafeException;
					string message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", exp.Message );

					AlraVia.Cafe.Events.MessageEvent ev = new AlraVia.Cafe.Events.MessageEvent(this, message, exp, AlraVia.Cafe.Events.MessageEventType.SystemErrorDetails);
					controller.ProcessAppEvent( ev );
					return null;
				}
                string message1 = IXCafe.FormatString("ViewHandler.CreateViewFailed", e.Message);
				AlraVia.Cafe.Events.MessageEvent ev1 = new AlraVia.Cafe.Events.MessageEvent(this, message1, AlraVia.Cafe.Events.MessageEventType.SystemError );
				controller.ProcessAppEvent( ev1 );
				return null;
			}
			catch(System.Exception e)
			{
				// Any other failure is both reported to the controller and written to the log;
				// like the other branches, it returns null.
				string message = IXCafe.FormatString("ViewHandler.CreateViewFailed", e.Message);
				AlraVia.Cafe.Events.MessageEvent ev = new AlraVia.Cafe.Events.MessageEvent(this, message, AlraVia.Cafe.Events.MessageEventType.SystemError );
				controller.ProcessAppEvent( ev );
                CafeLog.WriteMessage(LogType.UserWarning, e, false);
				return null;
			}
		}
#endregion

#region Override Functions and Event Handlers

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Focusing OK takes focus off the view's editing control before the view's data is
            // read.
            buttonOK.Focus();
            System.Windows.Forms.DialogResult dr = DialogResult.OK;

            //Update the dialog and its child dialogs (if any)
            //with the data currently in the controls.
            ViewResult result = view.UpdateModelItemCollection();
            // Validation after the update runs only when the update returned null or reported OK.
            if(result == null || result.OK)
            {
                result = view.ValidateViewAfterUpdateModelItemCollection();
            }

            if (result != null && result.OK == false)
            {
                // A failing result supplies its own DialogResult. This replaces the OK that the
                // button set, so the failure decides whether the dialog closes.
                dr = result.DialogResult;
                string msg = "";
                if (result.Message != "")
                {
                    msg = result.Message;
                }
                else
                {
                    msg = IXCafe.GetString("GenericDialogForm.DialogHasError");
                }

                MessageEventType met = AlraVia.Cafe.Events.MessageEventType.UserError;
                // When the result asks about continuing, the message becomes a Yes/No question
                // instead of a plain user error.
                if (result.ShowDoYouWantToContinueMessage)
                {
                    msg = msg + "\n\n" + IXCafe.GetString("GenericDialogForm.ContinueQuestion");
                    met = AlraVia.Cafe.Events.MessageEventType.YesNo;
                }

                AlraVia.Cafe.Events.MessageEvent ev =
                    new AlraVia.Cafe.Events.MessageEvent(
                    this,
                    msg,
                    met);

                controller.ProcessAppEvent(ev);

                // ev.Result is read after ProcessAppEvent returns. A Yes finishes the view and
                // closes the dialog with OK despite the error.
                if (result.ShowDoYouWantToContinueMessage && ev.Result == DialogResult.Yes)
                {
                    view.OnWizardFinish();
                    dr = DialogResult.OK;
                }
            }

            // Assigning DialogResult on a modal form closes it unless the value is None.
            DialogResult = dr;
        }

        /// <summary>
        /// Tabbing past the view's last control wraps focus into the button row: OK first, then
        /// Cancel, then Help.
        /// </summary>
        private void view_LastControlTabPressed(object sender, System.EventArgs e)
        {
            //We assume user wants to go back to top so that he can go through control collecitons one by one.
            if (this.buttonOK.CanFocus)
                this.buttonOK.Focus();
            else if (this.buttonCancel.CanFocus)
                this.buttonCancel.Focus();
            else if (this.buttonHelp.CanFocus)
                this.buttonHelp.Focus();
        }        

        /// <summary>
        /// Shift+Tab before the view's first control wraps to the buttons in reverse order: Help,
        /// Cancel, OK.
        /// </summary>
        private void view_FirstControlShiftTabPressed(object sender, System.EventArgs e)
        {
            //We assume user wants to go back to bottom so that he can go through control collecitons one by one.
            if (this.buttonHelp.CanFocus)
                this.buttonHelp.Focus();
            else if (this.buttonCancel.CanFocus)
                this.buttonCancel.Focus();
            else if (this.buttonOK.CanFocus)
                this.buttonOK.Focus();
        }

        /// <summary>
        /// CancelEventArgs is not consulted here, so the view is torn down every time Closing is
        /// raised.
        /// </summary>
        private void GenericDialogForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (view != null)
            {
                view.LastControlTabPressed -= viewLastControlTabPressed;
                view.FirstControlShiftTabPressed -= viewFirstControlShiftTabPressed;
                view.LeaveAllowedChanged -= viewLeaveAllowedChanged;

                // The handlers are removed first, so Close and CleanUp cannot raise events back
                // into this form.
                view.Close();
                view.CleanUp();
                view = null;
            }

            controller = null;
            controllerCollection = null;
        }
        /// <summary>
        /// Keeps OK enabled only while the view reports that leaving is allowed.
        /// </summary>
        private void view_LeaveAllowedChanged(object sender, System.EventArgs e)
        {
            buttonOK.Enabled = view.LeaveAllowed;
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            string helpStr = viewDescriptor.HelpContext;
            // HelpContext holds a help file and a page separated by the first ':' or ';'. For
            // example, "app.chm;page.htm" gives "app.chm" and "page.htm".
            if (!string.IsNullOrEmpty(helpStr))
            {
                //Split popupkey into chm file path and htm page path.
                string[] popup = helpStr.Split(new char[] { ':', ';' }, 2);
                // The help file path is resolved against the application's startup folder.
                Help.ShowHelp(this.view, System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, popup[0]), popup[1]);
            }

        }

        private void GenericDialogForm_Load(object sender, EventArgs e)
        {
            // Runs at Load, so the saved or passed rectangle overrides the size CreateView
            // computed.
            UserSettings.SetControlClientRectFromRect(this, clientRect);

            if (view != null)
                view.OnWizardPageEnter();
        }

#endregion
	}
}
