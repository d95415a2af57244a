/*
 * Modal progress window that runs an IProgressAction on a background thread while showing text
 * lines, an image and an animation. Load starts the worker, which calls Start, keeps any exception
 * and closes the form. The form is built off-screen with its image panel hidden, and the single
 * timer tick centers it unless the worker has already stopped. Close requests are refused while
 * work runs; when cancelling is allowed, the first request stops the action instead. The text and
 * image setters marshal onto the UI thread so the action can call them from the worker.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BELRAVEL.Imaging;
using DrabeTix.Runtime.Design.Animation;
using DrabeTix.Runtime.Design.Progress;

namespace DrabeTix.Runtime.Design
{
	public class ProgressDialog : System.Windows.Forms.Form, IProgressDialog
	{
		#region Fields

		private const int MF_BYPOSITION = 0x400;
		private const int MF_REMOVE = 0x1000;
		private const int MF_DISABLED = 0x0002;

		private bool canCancel = true;
		private bool showImage = true;
		private IProgressAction progressAction;
		private Thread worker;
		private WaitCursor waitCursor;

		/// <summary>
		/// canceled marks a user cancel; workDone and forceClose let ProgressDialog_FormClosing
		/// accept a close. CancelAction sets workDone, and StartAction sets both.
		/// </summary>
		private bool canceled;
		private bool workDone;
		private bool forceClose;

		private Exception exception;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.Label labelLine2;
		private System.Windows.Forms.Label labelLine1;
		private CGAnimation cgAnimation;
		private System.Windows.Forms.Label labelLine3;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelImage;
		private BELRAVEL.Imaging.ImageControl imageControl;
		private System.Windows.Forms.Panel panelInfos;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors and Destructors

		public ProgressDialog()
		{
			// Created first so the wait cursor shows from the start; StopWaitCursor later disposes
			// it.
			this.waitCursor = new WaitCursor();
			
			this.InitializeComponent();
			this.UpdateDialog();
			
			int imageWidth = this.panelImage.Size.Width;
			int controlWidth = this.panelInfos.Width;
			
			// The image panel starts hidden and the form narrows by its designer width of 104,
			// with panelInfos moved to 9,9 to fill the gap.
			this.panelImage.Visible = false;
			this.imageControl.Visible= false;

			this.Width = Size.Width - imageWidth;
			this.panelInfos.Location = new Point(9, 9);
			this.panelInfos.Width = controlWidth;
			
			// Kept off-screen until timer_Tick centers it, so a task that finishes before the
			// first tick closes without ever appearing.
			this.Location = new Point(-1000, -1000);

			this.Image = null;

			this.imageControl.Margin = 0;
			
			// Reading Handle forces the window handle to exist now, which InvokeRequired and
			// Invoke from the worker thread rely on.
			IntPtr handle = Handle;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
		}

		#endregion

		#region Properties

		public IProgressAction ProgressAction
		{
			get{ return this.progressAction;}
			set{ this.progressAction = value;}
		}
	
		public bool CanCancel
		{
			get
			{	
				return this.canCancel;
			}
			// Takes effect at once by showing or hiding the cancel button; timer_Tick also reads
			// it to decide whether to strip the system menu.
			set
			{	
				this.canCancel = value;
				UpdateDialog();
			}
		}

		public bool ShowImage
		{
			get
			{	
				return this.showImage;
			}
			set
			{	
				this.showImage = value;
			}
		}

		public bool Canceled
		{
			get { return this.canceled;}
		}

		public string Caption
		{
			get { return this.Text; }
			// Caption and the three Line setters go through SetSaveText so the action may set them
			// from its worker thread.
			set { this.SetSaveText(this,value); }
		}

		public string Line1
		{ 
			set { this.SetSaveText(this.labelLine1, value); }
		}

		public string Line2
		{
			set { this.SetSaveText(this.labelLine2, value); }
		}

		public string Line3
		{
			set { this.SetSaveText(this.labelLine3, value); }
		}

		public BELRAVEL.Imaging.Image Image
		{
			set {	this.SetSaveImage(value); }
		}
		private delegate void ImageCallback(BELRAVEL.Imaging.Image image);
		/// <summary>
		/// Re-enters itself through Invoke when called off the UI thread. A null image clears the
		/// control and darkens its background; otherwise the image is fitted to the window.
		/// </summary>
		private void SetSaveImage(BELRAVEL.Imaging.Image image)
		{
			if (this.InvokeRequired)
			{
				ImageCallback d = new ImageCallback(SetSaveImage);
				this.Invoke(d, new object[] {image });
			}
			else
			{
				if(image!=null)
				{
					this.imageControl.BackColor = Color.FromKnownColor(KnownColor.Control);
					this.imageControl.FitStyle = BELRAVEL.FitStyle.FitToWindowStyle;
					this.imageControl.Image = image;
				}
				else
				{
					this.imageControl.Image = null;
					this.imageControl.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
				}
			}
		}
		
		
		public ProgressDialogAVIFileType AVIFileType
		{
			get
			{	
				// Converts between the two enums by underlying value, so their members must keep
				// matching numbers.
				return (ProgressDialogAVIFileType)this.cgAnimation.AVIFileType;
			}
			set
			{	
				this.cgAnimation.AVIFileType = (DrabeTix.Runtime.Design.Animation.CGAVIFileType)value;
			}
		}

		
		public Exception Exception
		{
			get { return this.exception; }
		}

		#endregion

		#region Methods

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			this.buttonCancel.Enabled = false;
		}

		private void UpdateDialog()
		{
			this.buttonCancel.Visible = this.canCancel;
		}
		
		private delegate void TextCallback(Control control, string text);
		/// <summary>
		/// Runs on the UI thread through SetSaveText; label text is first shortened by CompactPath,
		/// while other controls get the text as is.
		/// </summary>
		private void SetSaveTextCallback(Control control, string text)
		{
			if (control is Label)
				text = CompactPath(text, control);
			
			control.Text = text;
		}
		
		[DllImport("shlwapi.dll", CharSet=CharSet.Auto)]
		static extern bool PathCompactPath(IntPtr hDC, [In, Out] System.Text.StringBuilder pszPath, int dx);
		
		/// <summary>
		/// The shell shortens the path in place to fit 1.25 times the control width, so 354 pixels
		/// becomes 442. On failure the original path is returned.
		/// </summary>
		private string CompactPath(string path, Control control)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(path);
			this.Font = control.Font;
			Graphics graphics = this.CreateGraphics();
			IntPtr hdc = graphics.GetHdc();
			bool success = PathCompactPath(hdc, stringBuilder, (int)((float)control.Width*1.25));
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();

			if (!success)
				return path;
			
			return stringBuilder.ToString();
		}
		
		private void SetSaveText(Control control, string text)
		{
			// Off the UI thread the call is marshalled through SetSaveTextCallback, which also
			// compacts label text; on the UI thread the text is set directly.
			if (control.InvokeRequired)
			{
				TextCallback d = new TextCallback(SetSaveTextCallback);
				control.Invoke(d, new object[] {control, text });
			}
			else
			{
				control.Text = text;
			}
		}

	
		/// <summary>
		/// Worker-thread body started by ProgressDialog_Load. After Start returns, DialogResult
		/// becomes Cancel if CancelAction ran, otherwise OK.
		/// </summary>
		private void StartAction()
		{
			try
			{
				this.progressAction.Start();
				this.DialogResult = canceled ? DialogResult.Cancel : DialogResult.OK;
			}
			catch(Exception ex)
			{
				// A failing action leaves DialogResult unset and is reported only through the
				// Exception property.
				this.exception = ex;
			}
			finally
			{
				this.timer.Enabled = false;
				this.timer.Stop();
				
				if (this.InvokeRequired && waitCursor!=null)
				{
					StopWaitCursorCallback d = new StopWaitCursorCallback(StopWaitCursor);
					this.Invoke(d, null);
				}
				else
				{
					this.StopWaitCursor();
				}

				// Both flags must be set before Close, otherwise ProgressDialog_FormClosing would
				// cancel the close.
				this.workDone = true;
				this.forceClose = true;
				this.worker = null;
				// Close is called from the worker thread with the cross-thread check switched off,
				// and the previous setting is restored afterwards.
				bool check = Control.CheckForIllegalCrossThreadCalls;
				Control.CheckForIllegalCrossThreadCalls = false;
				this.Close();
				Control.CheckForIllegalCrossThreadCalls = check;
			}
		}
		private delegate void StopWaitCursorCallback();
		/// <summary>
		/// Called from both timer_Tick and StartAction; the lock and the null assignment make any
		/// later call do nothing.
		/// </summary>
		private void StopWaitCursor()
		{
			lock (this)
			{
				if (this.waitCursor != null)
					((IDisposable)this.waitCursor).Dispose();
				this.waitCursor = null;
			}
		}
		#endregion

		#region Events

		private void ProgressDialog_Load(object sender, EventArgs e)
		{
			if (this.progressAction != null)
			{
				// The worker copies the application culture, so text the action formats matches
				// the UI.
				this.worker = new Thread(new ThreadStart(this.StartAction));
				this.worker.CurrentUICulture = Application.CurrentCulture;
				this.worker.CurrentCulture = Application.CurrentCulture;
				this.worker.Start();
			}
		}

		/// <SUMMARY>
		/// Bounding rectangle of a window in screen coordinates.
		/// </SUMMARY>
		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <SUMMARY>
		/// Provides a Win32IWindow wrapper for a handle.
		/// </SUMMARY>
		private class Win32Window : IWin32Window
		{
			/// <SUMMARY>
			/// An IWin32Window with a zero handle.
			/// </SUMMARY>
			public static readonly Win32Window ZeroWindow = new Win32Window(IntPtr.Zero);

			protected IntPtr handle;

			public Win32Window(IntPtr handle)
			{
				this.handle = handle;
			}

		
			/// <SUMMARY>
			/// Gets the main window of the application, or the one set in <see cref="MainWindowHandle"/>.
			/// </SUMMARY>
			public static Win32Window TopLevelWindow
			{
				get
				{
					// A handle set through MainWindowHandle wins. Otherwise the process main
					// window is used, and a failure yields a zero handle.
					if (mainHandle != IntPtr.Zero)
						return new Win32Window(mainHandle);

					System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
					if (process == null)
						return ZeroWindow;
					try
					{ 
						IntPtr handle = process.MainWindowHandle;
						IntPtr mainHandle = handle;
						return new Win32Window(mainHandle);
					}
					catch (Exception)
					{
						return new Win32Window(new IntPtr(0));
					}
				}
			}

			/// <SUMMARY>
			/// Gets or sets the handle of the window
			/// we want to display a dialog from.
			/// </SUMMARY>
			public static IntPtr MainWindowHandle
			{
				get { return mainHandle; }
				set { mainHandle = value; }
			}
		
			/// <SUMMARY>
			/// Gets the handle to the window represented by the implementer.
			/// </SUMMARY>
			public IntPtr Handle
			{
				get { return this.handle; }
			}
		
			private static IntPtr mainHandle = IntPtr.Zero;
		}
		
		/// <summary>
		/// Removes the X from the Progress Dialog.
		/// </summary>
		[DllImport("User32.Dll")]
		private static extern IntPtr RemoveMenu(IntPtr hMenu, int nPosition, int wFlags);

		[DllImport("User32.Dll" )]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
		
		[DllImport("User32.Dll")]
		private static extern IntPtr GetMenuItemCount(IntPtr hMenu);

		[DllImport("User32.Dll")]
		private static extern IntPtr DrawMenuBar(IntPtr hwnd);
		
		/// <summary>
		/// Gets the bounding rectangle of a window.
		/// </summary>
		[DllImport("User32.dll")]
		private static extern IntPtr GetWindowRect(IntPtr hwnd, out RECT rc);

		private void timer_Tick(object sender, EventArgs e)
		{
			
			// The timer runs at 500 ms and disables itself here, so this is its only tick. The
			// wait cursor ends now even if the worker is still busy.
			this.StopWaitCursor();

			lock(this)
			{
				this.timer.Enabled = false;
				this.timer.Stop();
				
				// If the worker has already stopped, the dialog is left off-screen and not set up.
				if(this.worker!=null && (this.worker.ThreadState == ThreadState.Stopped))
					return;
				
				this.cgAnimation.Open();

				if(!this.canCancel)
					this.DisableCloseButton();
				
				if(!this.showImage)
				{
					// The constructor already removed the image panel width.
					this.panelImage.Visible = false;
					this.panelInfos.Location = new Point(10 , this.panelInfos.Location.Y);
				}

				//Form Position
				RECT rcWin;
				Form mdiForm = null;
				// The first open form other than this dialog serves as the rectangle to center on.
				foreach(Form openForm in Application.OpenForms)
				{
					if(openForm != this)
					{
						mdiForm = openForm;
						break;
					}
				}
				if(mdiForm != null)
				{
					Rectangle rect = new Rectangle(mdiForm.Location, mdiForm.Size);
					rcWin.left = rect.Left;
					rcWin.top = rect.Top;
					rcWin.bottom = rect.Bottom;
					rcWin.right = rect.Right;
				}
				else
				{
					// TopLevelWindow falls back to the process main window, or to a zero handle;
					// without a window other than the dialog it centers on the screen.
					IntPtr topHandle = ProgressDialog.Win32Window.TopLevelWindow.Handle;
					if(topHandle != this.Handle && topHandle != IntPtr.Zero)
					{
						GetWindowRect(topHandle, out rcWin);
					}
					else
					{
						Rectangle area = Screen.PrimaryScreen.WorkingArea;
						rcWin.left = area.Left;
						rcWin.top = area.Top;
						rcWin.bottom = area.Bottom;
						rcWin.right = area.Right;
					}
				}
				

				// Centers on the reference rectangle. With left 100, right 900, top 50, bottom 650
				// and a 500×190 dialog, x = 100 + 400 - 250 = 250 and y = 50 + 300 - 95 = 255.
				this.Location = new Point( rcWin.left + (rcWin.right-rcWin.left)/2 -  (Size.Width/2), rcWin.top + (rcWin.bottom-rcWin.top)/2 - (Size.Height/2));
				
			}
		}

		/// <summary>
		/// The close passes through ProgressDialog_FormClosing, which turns it into a cancel while
		/// work is running.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Clears the display, shows the clean-up text, disables cancel and stops the action.
		/// Setting workDone lets the close that StartAction issues once Start returns go through.
		/// </summary>
		private void CancelAction()
		{	
			this.ResetLinesAndImage();
			
			Line1 = Strings.ProgressDialogCleaningUp;
			this.canceled = true;
			this.buttonCancel.Enabled = false;
			this.buttonCancel.Invalidate();
			this.ProgressAction.Stop();
			this.workDone = true;
			this.DisableCloseButton();
		}

		/// <summary>
		/// Removes the last two system-menu entries by position, the higher one first so the lower
		/// position is still valid. With 7 items, positions 6 and then 5 go.
		/// </summary>
		private void DisableCloseButton()
		{
			IntPtr handle = this.Handle;
			IntPtr menu = GetSystemMenu(handle, false);
			IntPtr count = GetMenuItemCount(menu);
			RemoveMenu(menu, count.ToInt32()-1, MF_BYPOSITION | MF_DISABLED);
			RemoveMenu(menu, count.ToInt32()-2, MF_BYPOSITION | MF_DISABLED);
			IntPtr result = DrawMenuBar(handle);
		}

		private void ResetLinesAndImage()
		{
			Line1 = Line2 = Line3 = string.Empty;
			this.Image = null;
		}

		private void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close is refused until the work ends. If cancelling is allowed, the first
			// refusal calls CancelAction, and later requests pass because workDone is then true.
			if (! (this.forceClose || this.workDone))
			{
				e.Cancel = true;
				if (this.canCancel)
					CancelAction();
			}		
		}
		#endregion

		#region AutoGenerated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.panelContent = new System.Windows.Forms.Panel();
			this.panelInfos = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelLine3 = new System.Windows.Forms.Label();
			this.labelLine2 = new System.Windows.Forms.Label();
			this.labelLine1 = new System.Windows.Forms.Label();
			this.panelImage = new System.Windows.Forms.Panel();
			this.imageControl = new BELRAVEL.Imaging.ImageControl();
			this.cgAnimation = new DrabeTix.Runtime.Design.Animation.CGAnimation();
			this.panelContent.SuspendLayout();
			this.panelInfos.SuspendLayout();
			this.panelImage.SuspendLayout();
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 500;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.panelInfos);
			this.panelContent.Controls.Add(this.panelImage);
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(482, 149);
			this.panelContent.TabIndex = 9;
			// 
			// panelInfos
			// 
			this.panelInfos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelInfos.Controls.Add(this.buttonCancel);
			this.panelInfos.Controls.Add(this.labelLine3);
			this.panelInfos.Controls.Add(this.labelLine2);
			this.panelInfos.Controls.Add(this.cgAnimation);
			this.panelInfos.Controls.Add(this.labelLine1);
			this.panelInfos.Location = new System.Drawing.Point(119, 9);
			this.panelInfos.Name = "panelInfos";
			this.panelInfos.Size = new System.Drawing.Size(363, 140);
			this.panelInfos.TabIndex = 11;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonCancel.Location = new System.Drawing.Point(281, 110);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// labelLine3
			// 
			this.labelLine3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelLine3.AutoEllipsis = true;
			this.labelLine3.BackColor = System.Drawing.SystemColors.Control;
			this.labelLine3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelLine3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelLine3.Location = new System.Drawing.Point(0, 113);
			this.labelLine3.Name = "labelLine3";
			this.labelLine3.Size = new System.Drawing.Size(273, 16);
			this.labelLine3.TabIndex = 9;
			// 
			// labelLine2
			// 
			this.labelLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelLine2.AutoEllipsis = true;
			this.labelLine2.BackColor = System.Drawing.SystemColors.Control;
			this.labelLine2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelLine2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelLine2.Location = new System.Drawing.Point(0, 61);
			this.labelLine2.Name = "labelLine2";
			this.labelLine2.Size = new System.Drawing.Size(354, 16);
			this.labelLine2.TabIndex = 8;
			// 
			// labelLine1
			// 
			this.labelLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelLine1.AutoEllipsis = true;
			this.labelLine1.BackColor = System.Drawing.SystemColors.Control;
			this.labelLine1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelLine1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelLine1.Location = new System.Drawing.Point(0, 87);
			this.labelLine1.Name = "labelLine1";
			this.labelLine1.Size = new System.Drawing.Size(354, 17);
			this.labelLine1.TabIndex = 7;
			this.labelLine1.Text = "testetGGGGGggggg";
			// 
			// panelImage
			// 
			this.panelImage.Controls.Add(this.imageControl);
			this.panelImage.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelImage.Location = new System.Drawing.Point(6, 12);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new System.Drawing.Size(104, 128);
			this.panelImage.TabIndex = 10;
			// 
			// imageControl
			// 
			this.imageControl.BackColor = System.Drawing.SystemColors.ControlDark;
			this.imageControl.Center = false;
			this.imageControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imageControl.FitStyle = BELRAVEL.FitStyle.FitToWindowStyle;
			this.imageControl.Image = null;
			this.imageControl.Location = new System.Drawing.Point(0, 0);
			this.imageControl.Name = "imageControl";
			this.imageControl.ScaleToGrey = true;
			this.imageControl.Size = new System.Drawing.Size(104, 128);
			this.imageControl.TabIndex = 0;
			// 
			// cgAnimation
			// 
			this.cgAnimation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cgAnimation.AVIFileType = DrabeTix.Runtime.Design.Animation.CGAVIFileType.CopySettings;
			this.cgAnimation.Location = new System.Drawing.Point(0, 0);
			this.cgAnimation.Name = "cgAnimation";
			this.cgAnimation.Size = new System.Drawing.Size(354, 48);
			this.cgAnimation.TabIndex = 5;
			this.cgAnimation.TabStop = false;
			// 
			// ProgressDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(482, 149);
			this.Controls.Add(this.panelContent);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Please wait...";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressDialog_FormClosing);
			this.Load += new System.EventHandler(this.ProgressDialog_Load);
			this.panelContent.ResumeLayout(false);
			this.panelInfos.ResumeLayout(false);
			this.panelImage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
