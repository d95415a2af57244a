/*
 * Hosts an editor for a directory of binary TIFF logos. The left viewer shows the logos in a
 * two-column grid, and the right viewer edits the current logo with drawn strokes, rectangle cuts
 * and automatic filters. Each edit replaces the logo's image, re-shows it through SetEditImage and
 * pushes an undo entry with the zoom, scroll and filter counters. FormLogoEditor_Load builds the
 * toolbar and starts a one-shot timer, and the timer lists the directory once the form is up.
 * Toolbar_ItemClicked dispatches every button by its Name, and the mouse handlers run strokes and
 * cuts according to the checked buttons. The form shares the selected logo, the meta image and the
 * LogoGlobal counters and dirty flag across all these paths, and it saves every logo before the
 * directory changes, before a test and when the form closes.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LogoEditor
{
	/// <summary>
	/// The form is internal. OpenDirectory, ShowImage, ShowLogo and DrawingButtonPressed are its
	/// public members and the only ones other code can call. All other behaviour starts from its
	/// own control, form and timer events.
	/// </summary>
	internal class FormLogoEditor : System.Windows.Forms.Form
	{

		#region Windows Form Designer generated code

		/// <summary>
		/// Form-level events are attached here. Control events are attached by the property setters
		/// below, which run when InitializeComponent assigns each control. Load, the timer tick and
		/// the mouse handlers therefore all exist before the form is first shown.
		/// </summary>
		public FormLogoEditor()
		{
			Load += FormLogoEditor_Load;
			FormClosing += FormLogoEditor_FormClosing;
			this.Resize += FormLogoEditor_Resize;
			FormClosed += FormLogoEditor_FormClosed;

			// The grid stays null until ClearList first runs, from Load or from a directory
			// change. Code that reads m_ImageGrid before then, such as SaveDirectory, checks for
			// null first.
			m_ImageGrid = null;
			m_MetaImage = new RensaNor.MetaImageClass();
			m_Polygon = new int[4];
			m_UndoBuffer = new ClassUndoBuffer();
			// The flag lets FormLogoEditor_Resize ignore resizes raised while the designer code
			// runs.
			IsInitializing = true;
			InitializeComponent();
			IsInitializing = false;
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool Disposing)
		{
			// The components container holds the tooltip, both image lists and the timer created
			// against it in InitializeComponent, so disposing it releases them. Child controls are
			// disposed by the base Form.
			if (Disposing)
			{
				if (components is object)
				{
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}
		private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
        private System.Windows.Forms.Button _CmdClose;

        public virtual System.Windows.Forms.Button CmdClose
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _CmdClose;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Replacing the control moves the Click handler from the old control to the new
                // one, so a handler is never attached to both. The other control properties follow
                // the same pattern.
                EventHandler eventHandler = CmdClose_Click;
                if (_CmdClose is object)
                {
                    _CmdClose.Click -= eventHandler;
                }

                _CmdClose = value;
                if (_CmdClose is object)
                {
                    _CmdClose.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.VScrollBar _VScroll1;
        public virtual System.Windows.Forms.VScrollBar VScroll1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _VScroll1;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _VScroll1 = value;
            }
        }

        private System.Windows.Forms.ImageList _ImageListEnable;
        public virtual System.Windows.Forms.ImageList ImageListEnable
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ImageListEnable;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ImageListEnable = value;
            }
        }

        private System.Windows.Forms.ImageList _ImageListDisable;
        public virtual System.Windows.Forms.ImageList ImageListDisable
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ImageListDisable;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ImageListDisable = value;
            }
        }

        /// <summary>
        /// The designer sets Interval to 10 ms. Timer1_Tick turns the timer off on its first tick,
        /// so it acts as a short one-shot delay after Load rather than a repeating clock.
        /// </summary>
        private System.Windows.Forms.Timer _Timer1;
        public virtual System.Windows.Forms.Timer Timer1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Timer1;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Timer1_Tick;
                if (_Timer1 is object)
                {
                    _Timer1.Tick -= eventHandler;
                }

                _Timer1 = value;
                if (_Timer1 is object)
                {
                    _Timer1.Tick += eventHandler;
                }
            }
        }
        /// <summary>
        /// This dialog offers only .tif files. OpenFile sets its start folder from g_ImageDirectory
        /// before every use, so the folder last stored there is where the dialog opens.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog DlgFileOpenOpen;
        private System.Windows.Forms.Button _CmdBrowse;

        public virtual System.Windows.Forms.Button CmdBrowse
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _CmdBrowse;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = CmdBrowse_Click;
                if (_CmdBrowse is object)
                {
                    _CmdBrowse.Click -= eventHandler;
                }

                _CmdBrowse = value;
                if (_CmdBrowse is object)
                {
                    _CmdBrowse.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.Label _LabelDirectory;
        public virtual System.Windows.Forms.Label LabelDirectory
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _LabelDirectory;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _LabelDirectory = value;
            }
        }

        /// <summary>
        /// The directory viewer raises DrawingSelect when a grid cell is picked and DrawingUnselect
        /// when the pick is cleared. These two events are what drive SelectLogo and UnselectLogo
        /// from the grid side.
        /// </summary>
        private AxRensaNor.AxWelrilixImageView _ViewDirectory;
        public virtual AxRensaNor.AxWelrilixImageView ViewDirectory
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ViewDirectory;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                AxRensaNor._WelrilixImageViewEvents_DrawingSelectEventHandler eventHandler = ViewDirectory_DrawingSelect;
                AxRensaNor._WelrilixImageViewEvents_DrawingUnselectEventHandler eventHandler1 = ViewDirectory_DrawingUnselect;
                if (_ViewDirectory is object)
                {
                    _ViewDirectory.DrawingSelect -= eventHandler;
                    _ViewDirectory.DrawingUnselect -= eventHandler1;
                }

                _ViewDirectory = value;
                if (_ViewDirectory is object)
                {
                    _ViewDirectory.DrawingSelect += eventHandler;
                    _ViewDirectory.DrawingUnselect += eventHandler1;
                }
            }
        }

        private System.Windows.Forms.Label _Label1;
        public virtual System.Windows.Forms.Label Label1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Label1;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }


        // Required by the Windows Form Designer
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLogoEditor));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            CmdBrowse = new System.Windows.Forms.Button();
            CmdClose = new System.Windows.Forms.Button();
            MenuViewLogo = new System.Windows.Forms.ContextMenuStrip(components);
            MenuShowWholeImage = new System.Windows.Forms.ToolStripMenuItem();
            MenuMagnifyImage = new System.Windows.Forms.ToolStripMenuItem();
            MenuZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            MenuZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            VScroll1 = new System.Windows.Forms.VScrollBar();
            ImageListEnable = new System.Windows.Forms.ImageList(components);
            ImageListDisable = new System.Windows.Forms.ImageList(components);
            Timer1 = new System.Windows.Forms.Timer(components);
            DlgFileOpenOpen = new System.Windows.Forms.OpenFileDialog();
            LabelDirectory = new System.Windows.Forms.Label();
            Label1 = new System.Windows.Forms.Label();
            SplitContainer1 = new System.Windows.Forms.SplitContainer();
            FrameDir = new System.Windows.Forms.GroupBox();
            EditLogoName = new System.Windows.Forms.TextBox();
            ViewDirectory = new AxRensaNor.AxWelrilixImageView();
            Toolbar = new System.Windows.Forms.ToolStrip();
            FrameEditor = new System.Windows.Forms.GroupBox();
            ViewLogo = new AxRensaNor.AxWelrilixImageView();
            LabelFileName = new System.Windows.Forms.Label();
            MenuViewLogo.SuspendLayout();
            SplitContainer1.Panel1.SuspendLayout();
            SplitContainer1.Panel2.SuspendLayout();
            SplitContainer1.SuspendLayout();
            FrameDir.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ViewDirectory).BeginInit();
            FrameEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ViewLogo).BeginInit();
            this.SuspendLayout();
            // 
            // CmdBrowse
            // 
            CmdBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            CmdBrowse.BackColor = System.Drawing.SystemColors.Control;
            CmdBrowse.Cursor = System.Windows.Forms.Cursors.Default;
            CmdBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            CmdBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            CmdBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
            CmdBrowse.Location = new System.Drawing.Point(595, 466);
            CmdBrowse.Name = "CmdBrowse";
            CmdBrowse.RightToLeft = System.Windows.Forms.RightToLeft.No;
            CmdBrowse.Size = new System.Drawing.Size(29, 21);
            CmdBrowse.TabIndex = 2;
            CmdBrowse.Text = "...";
            ToolTip1.SetToolTip(CmdBrowse, "Select logo directory");
            CmdBrowse.UseVisualStyleBackColor = false;
            // 
            // CmdClose
            // 
            CmdClose.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            CmdClose.BackColor = System.Drawing.SystemColors.Control;
            CmdClose.Cursor = System.Windows.Forms.Cursors.Default;
            CmdClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            CmdClose.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            CmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            CmdClose.Location = new System.Drawing.Point(632, 466);
            CmdClose.Name = "CmdClose";
            CmdClose.RightToLeft = System.Windows.Forms.RightToLeft.No;
            CmdClose.Size = new System.Drawing.Size(65, 21);
            CmdClose.TabIndex = 12;
            CmdClose.Text = "Close";
            CmdClose.UseVisualStyleBackColor = false;
            // 
            // MenuViewLogo
            // 
            MenuViewLogo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MenuShowWholeImage, MenuMagnifyImage, MenuZoomIn, MenuZoomOut });
            MenuViewLogo.Name = "ContextMenuStrip1";
            MenuViewLogo.ShowImageMargin = false;
            MenuViewLogo.Size = new System.Drawing.Size(152, 92);
            // 
            // MenuShowWholeImage
            // 
            MenuShowWholeImage.Name = "MenuShowWholeImage";
            MenuShowWholeImage.Size = new System.Drawing.Size(151, 22);
            MenuShowWholeImage.Text = "Show Whole Image";
            // 
            // MenuMagnifyImage
            // 
            MenuMagnifyImage.Name = "MenuMagnifyImage";
            MenuMagnifyImage.Size = new System.Drawing.Size(151, 22);
            MenuMagnifyImage.Text = "Magnify Image";
            // 
            // MenuZoomIn
            // 
            MenuZoomIn.Name = "MenuZoomIn";
            MenuZoomIn.Size = new System.Drawing.Size(151, 22);
            MenuZoomIn.Text = "Zoom In";
            // 
            // MenuZoomOut
            // 
            MenuZoomOut.Name = "MenuZoomOut";
            MenuZoomOut.Size = new System.Drawing.Size(151, 22);
            MenuZoomOut.Text = "Zoom Out";
            // 
            // VScroll1
            // 
            VScroll1.Cursor = System.Windows.Forms.Cursors.Default;
            VScroll1.LargeChange = 1;
            VScroll1.Location = new System.Drawing.Point(-120, 8);
            VScroll1.Maximum = 32767;
            VScroll1.Name = "VScroll1";
            VScroll1.Size = new System.Drawing.Size(17, 41);
            VScroll1.TabIndex = 4;
            VScroll1.TabStop = true;
            // 
            // ImageListEnable
            // 
            ImageListEnable.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ImageListEnable.ImageStream");
            ImageListEnable.TransparentColor = System.Drawing.Color.FromArgb(192, 192, 192);
            ImageListEnable.Images.SetKeyName(0, "01_Open.bmp");
            ImageListEnable.Images.SetKeyName(1, "02_Zoom.bmp");
            ImageListEnable.Images.SetKeyName(2, "03_ZoomIn.bmp");
            ImageListEnable.Images.SetKeyName(3, "04_ZoomOut.bmp");
            ImageListEnable.Images.SetKeyName(4, "05_ZoomNot.bmp");
            ImageListEnable.Images.SetKeyName(5, "06_Undo.bmp");
            ImageListEnable.Images.SetKeyName(6, "07_Redo.bmp");
            ImageListEnable.Images.SetKeyName(7, "08_Cut.bmp");
            ImageListEnable.Images.SetKeyName(8, "09_Clean.bmp");
            ImageListEnable.Images.SetKeyName(9, "10_Repair.bmp");
            ImageListEnable.Images.SetKeyName(10, "11_CutAuto.bmp");
            ImageListEnable.Images.SetKeyName(11, "12_CleanAuto.bmp");
            ImageListEnable.Images.SetKeyName(12, "13_RepairAuto.bmp");
            ImageListEnable.Images.SetKeyName(13, "14_FillBlack.bmp");
            ImageListEnable.Images.SetKeyName(14, "15_FillWhite.bmp");
            ImageListEnable.Images.SetKeyName(15, "");
            ImageListEnable.Images.SetKeyName(16, "16_AddLogo.bmp");
            ImageListEnable.Images.SetKeyName(17, "17_Delete.bmp");
            ImageListEnable.Images.SetKeyName(18, "18_Test.bmp");
            // 
            // ImageListDisable
            // 
            ImageListDisable.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ImageListDisable.ImageStream");
            ImageListDisable.TransparentColor = System.Drawing.Color.FromArgb(192, 192, 192);
            ImageListDisable.Images.SetKeyName(0, "01_Open.bmp");
            ImageListDisable.Images.SetKeyName(1, "02_Zoom.bmp");
            ImageListDisable.Images.SetKeyName(2, "03_ZoomIn.bmp");
            ImageListDisable.Images.SetKeyName(3, "04_ZoomOut.bmp");
            ImageListDisable.Images.SetKeyName(4, "05_ZoomNot.bmp");
            ImageListDisable.Images.SetKeyName(5, "06_Undo.bmp");
            ImageListDisable.Images.SetKeyName(6, "07_Redo.bmp");
            ImageListDisable.Images.SetKeyName(7, "08_Cut.bmp");
            ImageListDisable.Images.SetKeyName(8, "09_Clean.bmp");
            ImageListDisable.Images.SetKeyName(9, "10_Repair.bmp");
            ImageListDisable.Images.SetKeyName(10, "11_CutAuto.bmp");
            ImageListDisable.Images.SetKeyName(11, "12_CleanAuto.bmp");
            ImageListDisable.Images.SetKeyName(12, "13_RepairAuto.bmp");
            ImageListDisable.Images.SetKeyName(13, "14_FillBlack.bmp");
            ImageListDisable.Images.SetKeyName(14, "15_FillWhite.bmp");
            ImageListDisable.Images.SetKeyName(15, "");
            ImageListDisable.Images.SetKeyName(16, "16_AddLogo.bmp");
            ImageListDisable.Images.SetKeyName(17, "17_Delete.bmp");
            ImageListDisable.Images.SetKeyName(18, "18_Test.bmp");
            // 
            // Timer1
            // 
            Timer1.Interval = 10;
            // 
            // DlgFileOpenOpen
            // 
            DlgFileOpenOpen.DefaultExt = "tif";
            DlgFileOpenOpen.Filter = "TIFF files (*.tif)|*.tif";
            DlgFileOpenOpen.Title = "Open Image File";
            // 
            // LabelDirectory
            // 
            LabelDirectory.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            LabelDirectory.BackColor = System.Drawing.SystemColors.Control;
            LabelDirectory.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            LabelDirectory.Cursor = System.Windows.Forms.Cursors.Default;
            LabelDirectory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            LabelDirectory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            LabelDirectory.ForeColor = System.Drawing.SystemColors.ControlText;
            LabelDirectory.Location = new System.Drawing.Point(62, 466);
            LabelDirectory.Name = "LabelDirectory";
            LabelDirectory.RightToLeft = System.Windows.Forms.RightToLeft.No;
            LabelDirectory.Size = new System.Drawing.Size(527, 19);
            LabelDirectory.TabIndex = 10;
            // 
            // Label1
            // 
            Label1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            Label1.BackColor = System.Drawing.SystemColors.Control;
            Label1.Cursor = System.Windows.Forms.Cursors.Default;
            Label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            Label1.Location = new System.Drawing.Point(8, 466);
            Label1.Name = "Label1";
            Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            Label1.Size = new System.Drawing.Size(58, 19);
            Label1.TabIndex = 1;
            Label1.Text = "Directory:";
            // 
            // SplitContainer1
            // 
            SplitContainer1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            SplitContainer1.Location = new System.Drawing.Point(11, 10);
            SplitContainer1.Name = "SplitContainer1";
            // 
            // SplitContainer1.Panel1
            // 
            SplitContainer1.Panel1.Controls.Add(FrameDir);
            // 
            // SplitContainer1.Panel2
            // 
            SplitContainer1.Panel2.Controls.Add(Toolbar);
            SplitContainer1.Panel2.Controls.Add(FrameEditor);
            SplitContainer1.Panel2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            SplitContainer1.Size = new System.Drawing.Size(688, 450);
            SplitContainer1.SplitterDistance = 242;
            SplitContainer1.TabIndex = 14;
            // 
            // FrameDir
            // 
            FrameDir.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            FrameDir.BackColor = System.Drawing.SystemColors.Control;
            FrameDir.Controls.Add(EditLogoName);
            FrameDir.Controls.Add(ViewDirectory);
            FrameDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
            FrameDir.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            FrameDir.ForeColor = System.Drawing.SystemColors.ControlText;
            FrameDir.Location = new System.Drawing.Point(5, 2);
            FrameDir.Name = "FrameDir";
            FrameDir.RightToLeft = System.Windows.Forms.RightToLeft.No;
            FrameDir.Size = new System.Drawing.Size(230, 445);
            FrameDir.TabIndex = 6;
            FrameDir.TabStop = false;
            FrameDir.Text = "Directory";
            // 
            // EditLogoName
            // 
            EditLogoName.AcceptsReturn = true;
            EditLogoName.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            EditLogoName.BackColor = System.Drawing.SystemColors.Control;
            EditLogoName.Cursor = System.Windows.Forms.Cursors.IBeam;
            EditLogoName.Enabled = false;
            EditLogoName.ForeColor = System.Drawing.SystemColors.WindowText;
            EditLogoName.Location = new System.Drawing.Point(7, 419);
            EditLogoName.MaxLength = 16;
            EditLogoName.Name = "EditLogoName";
            EditLogoName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            EditLogoName.Size = new System.Drawing.Size(218, 21);
            EditLogoName.TabIndex = 7;
            // 
            // ViewDirectory
            // 
            ViewDirectory.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            ViewDirectory.Enabled = true;
            ViewDirectory.Location = new System.Drawing.Point(7, 17);
            ViewDirectory.Name = "ViewDirectory";
            ViewDirectory.OcxState = (System.Windows.Forms.AxHost.State)resources.GetObject("ViewDirectory.OcxState");
            ViewDirectory.Size = new System.Drawing.Size(218, 397);
            ViewDirectory.TabIndex = 6;
            // 
            // Toolbar
            // 
            Toolbar.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            Toolbar.Dock = System.Windows.Forms.DockStyle.None;
            Toolbar.GripMargin = new System.Windows.Forms.Padding(1);
            Toolbar.ImageList = ImageListEnable;
            Toolbar.ImageScalingSize = new System.Drawing.Size(24, 24);
            Toolbar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            Toolbar.Location = new System.Drawing.Point(5, 4);
            Toolbar.Name = "Toolbar";
            Toolbar.Padding = new System.Windows.Forms.Padding(0);
            Toolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            Toolbar.Size = new System.Drawing.Size(25, 109);
            Toolbar.TabIndex = 18;
            // 
            // FrameEditor
            // 
            FrameEditor.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            FrameEditor.BackColor = System.Drawing.SystemColors.Control;
            FrameEditor.Controls.Add(ViewLogo);
            FrameEditor.Controls.Add(LabelFileName);
            FrameEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            FrameEditor.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            FrameEditor.ForeColor = System.Drawing.SystemColors.ControlText;
            FrameEditor.Location = new System.Drawing.Point(43, 2);
            FrameEditor.Name = "FrameEditor";
            FrameEditor.RightToLeft = System.Windows.Forms.RightToLeft.No;
            FrameEditor.Size = new System.Drawing.Size(394, 449);
            FrameEditor.TabIndex = 17;
            FrameEditor.TabStop = false;
            FrameEditor.Text = "Editor";
            // 
            // ViewLogo
            // 
            ViewLogo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            ViewLogo.ContextMenuStrip = MenuViewLogo;
            ViewLogo.Enabled = true;
            ViewLogo.Location = new System.Drawing.Point(6, 16);
            ViewLogo.Name = "ViewLogo";
            ViewLogo.OcxState = (System.Windows.Forms.AxHost.State)resources.GetObject("ViewLogo.OcxState");
            ViewLogo.Size = new System.Drawing.Size(382, 402);
            ViewLogo.TabIndex = 17;
            // 
            // LabelFileName
            // 
            LabelFileName.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            LabelFileName.BackColor = System.Drawing.SystemColors.Control;
            LabelFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            LabelFileName.Cursor = System.Windows.Forms.Cursors.Default;
            LabelFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            LabelFileName.ForeColor = System.Drawing.SystemColors.ControlText;
            LabelFileName.Location = new System.Drawing.Point(5, 423);
            LabelFileName.Name = "LabelFileName";
            LabelFileName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            LabelFileName.Size = new System.Drawing.Size(384, 20);
            LabelFileName.TabIndex = 11;
            // 
            // FormLogoEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(706, 494);
            Controls.Add(SplitContainer1);
            this.Controls.Add(VScroll1);
            Controls.Add(CmdClose);
            Controls.Add(CmdBrowse);
            this.Controls.Add(LabelDirectory);
            this.Controls.Add(Label1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(4, 23);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 524);
            this.Name = "FormLogoEditor";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Logo Editor";
            this.MenuViewLogo.ResumeLayout(false);
            this.SplitContainer1.Panel1.ResumeLayout(false);
            this.SplitContainer1.Panel2.ResumeLayout(false);
            this.SplitContainer1.Panel2.PerformLayout();
            this.SplitContainer1.ResumeLayout(false);
            this.FrameDir.ResumeLayout(false);
            this.FrameDir.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewDirectory)).EndInit();
            this.FrameEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ViewLogo)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This is an auto-property, so swapping the menu wires nothing. Its four items carry the
        /// click handlers through their own setters, and ViewLogo_RButtonDown opens the menu.
        /// </summary>
        internal virtual System.Windows.Forms.ContextMenuStrip MenuViewLogo { get; set; }
        private System.Windows.Forms.ToolStripMenuItem _MenuShowWholeImage;

        internal virtual System.Windows.Forms.ToolStripMenuItem MenuShowWholeImage
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuShowWholeImage;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuShowWholeImage_Click;
                if (_MenuShowWholeImage is object)
                {
                    _MenuShowWholeImage.Click -= eventHandler;
                }

                _MenuShowWholeImage = value;
                if (_MenuShowWholeImage is object)
                {
                    _MenuShowWholeImage.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _MenuMagnifyImage;

        /// <summary>
        /// This item's setter attaches MenuMagnify_Click, which switches the viewer to the Zoom
        /// tool until the next left-button release.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem MenuMagnifyImage
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuMagnifyImage;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuMagnify_Click;
                if (_MenuMagnifyImage is object)
                {
                    _MenuMagnifyImage.Click -= eventHandler;
                }

                _MenuMagnifyImage = value;
                if (_MenuMagnifyImage is object)
                {
                    _MenuMagnifyImage.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _MenuZoomIn;

        internal virtual System.Windows.Forms.ToolStripMenuItem MenuZoomIn
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuZoomIn;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuZoomIn_Click;
                if (_MenuZoomIn is object)
                {
                    _MenuZoomIn.Click -= eventHandler;
                }

                _MenuZoomIn = value;
                if (_MenuZoomIn is object)
                {
                    _MenuZoomIn.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _MenuZoomOut;

        internal virtual System.Windows.Forms.ToolStripMenuItem MenuZoomOut
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuZoomOut;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuZoomOut_Click;
                if (_MenuZoomOut is object)
                {
                    _MenuZoomOut.Click -= eventHandler;
                }

                _MenuZoomOut = value;
                if (_MenuZoomOut is object)
                {
                    _MenuZoomOut.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.SplitContainer _SplitContainer1;

        internal virtual System.Windows.Forms.SplitContainer SplitContainer1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _SplitContainer1;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _SplitContainer1 = value;
            }
        }

        private System.Windows.Forms.GroupBox _FrameDir;
        public virtual System.Windows.Forms.GroupBox FrameDir
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _FrameDir;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _FrameDir = value;
            }
        }

        private System.Windows.Forms.TextBox _EditLogoName;

        /// <summary>
        /// Enter and Escape are handled in KeyPress. Leaving the box raises Validating, which can
        /// cancel the focus change. Both paths end in CheckLogoName.
        /// </summary>
        public virtual System.Windows.Forms.TextBox EditLogoName
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _EditLogoName;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.KeyPressEventHandler eventHandler = EditLogoName_KeyPress;
                System.ComponentModel.CancelEventHandler eventHandler1 = EditLogoName_Validating;
                if (_EditLogoName is object)
                {
                    _EditLogoName.KeyPress -= eventHandler;
                    _EditLogoName.Validating -= eventHandler1;
                }

                _EditLogoName = value;
                if (_EditLogoName is object)
                {
                    _EditLogoName.KeyPress += eventHandler;
                    _EditLogoName.Validating += eventHandler1;
                }
            }
        }

        private System.Windows.Forms.GroupBox _FrameEditor;
        public virtual System.Windows.Forms.GroupBox FrameEditor
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _FrameEditor;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _FrameEditor = value;
            }
        }

        private AxRensaNor.AxWelrilixImageView _ViewLogo;
        /// <summary>
        /// The four mouse events form the stroke and cut cycle. A left press may start a stroke, a
        /// move stretches it, a release finishes either the stroke or a pending rectangle cut, and
        /// a right press opens MenuViewLogo.
        /// </summary>
        public virtual AxRensaNor.AxWelrilixImageView ViewLogo
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ViewLogo;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                AxRensaNor._WelrilixImageViewEvents_LButtonDownEventHandler eventHandler = ViewLogo_LButtonDown;
                AxRensaNor._WelrilixImageViewEvents_LButtonUpEventHandler eventHandler1 = ViewLogo_LButtonUp;
                AxRensaNor._WelrilixImageViewEvents_MouseMoveEventHandler eventHandler2 = ViewLogo_MouseMoveEvent;
                AxRensaNor._WelrilixImageViewEvents_RButtonDownEventHandler eventHandler3 = ViewLogo_RButtonDown;
                if (_ViewLogo is object)
                {
                    _ViewLogo.LButtonDown -= eventHandler;
                    _ViewLogo.LButtonUp -= eventHandler1;
                    _ViewLogo.MouseMoveEvent -= eventHandler2;
                    _ViewLogo.RButtonDown -= eventHandler3;
                }

                _ViewLogo = value;
                if (_ViewLogo is object)
                {
                    _ViewLogo.LButtonDown += eventHandler;
                    _ViewLogo.LButtonUp += eventHandler1;
                    _ViewLogo.MouseMoveEvent += eventHandler2;
                    _ViewLogo.RButtonDown += eventHandler3;
                }
            }
        }

        private System.Windows.Forms.Label _LabelFileName;
        public virtual System.Windows.Forms.Label LabelFileName
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _LabelFileName;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _LabelFileName = value;
            }
        }

        private System.Windows.Forms.ToolStrip _Toolbar;
        /// <summary>
        /// Every toolbar entry goes through this one ItemClicked handler. The buttons built by
        /// AddButton get no Click handlers of their own, so this setter is the only place toolbar
        /// clicks are wired.
        /// </summary>
        public virtual System.Windows.Forms.ToolStrip Toolbar
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Toolbar;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.ToolStripItemClickedEventHandler eventHandler = Toolbar_ItemClicked;
                if (_Toolbar is object)
                {
                    _Toolbar.ItemClicked -= eventHandler;
                }

                _Toolbar = value;
                if (_Toolbar is object)
                {
                    _Toolbar.ItemClicked += eventHandler;
                }
            }
        }

        #endregion

        /// <summary>
        /// True only while the constructor is inside InitializeComponent.
        /// </summary>
        private bool IsInitializing;
        // --------------------------------------------------------------

        // Selected logo data

        private ClassLogo m_SelectedLogo;
        // --------------------------------------------------------------

        // Directory data

        private RensaNor.ImageGrid m_ImageGrid;
        // --------------------------------------------------------------

        // Drawing data

        private RensaNor.MetaImage m_MetaImage;
        /// <summary>
        /// This drawing object in m_MetaImage carries the raster image being edited. SetEditImage
        /// creates it once and then only swaps its Image, and GetEditImage reads that image back
        /// for CreateLogo.
        /// </summary>
        private RensaNor.DrawingObject m_DrawingImage;

        /// <summary>
        /// This is the stroke in progress. It is non-null only between DrawFirst and DrawLast or
        /// DrawNothing, and the left-release and move handlers test it to decide whether a stroke
        /// is active.
        /// </summary>
        private RensaNor.DrawingObject m_DrawingPixel;
        /// <summary>
        /// One line segment: start X and Y at slots 0 and 1, end X and Y at slots 2 and 3.
        /// </summary>
        private int[] m_Polygon;
        /// <summary>
        /// An OLE colour value read by DrawFirst for each new stroke. CleanLogo sets it to white
        /// and RepairLogo to black.
        /// </summary>
        private int m_DrawingColor;
        // --------------------------------------------------------------

        // Buffered undo/redo

        private ClassUndoBuffer m_UndoBuffer;
        // --------------------------------------------------------------

        // Toolbar buttons

        private System.Windows.Forms.ToolStripButton m_EmptyButton;

        /// <summary>
        /// These four are kept so their state can be read or changed later. Delete is enabled per
        /// selection, and the checked states of Cut, Clean and Repair decide in
        /// DrawingButtonPressed whether a press starts a stroke. All four stay null until
        /// FormLogoEditor_Load builds the toolbar.
        /// </summary>
        private System.Windows.Forms.ToolStripButton m_DeleteButton;
        private System.Windows.Forms.ToolStripButton m_CutButton;
        private System.Windows.Forms.ToolStripButton m_RepairButton;
        private System.Windows.Forms.ToolStripButton m_CleanButton;
        // --------------------------------------------------------------

        // Drawing methods

        private void DrawFirst(ref int X, ref int Y)
        {
            // The press point becomes the segment start. Slots 2 and 3 still hold the end of the
            // previous stroke until DrawNext overwrites them, and the drawing object's Polygon is
            // not written until then.
            m_Polygon[0] = X;
            m_Polygon[1] = Y;
            if (m_DrawingPixel is null)
            {
                ViewLogo.MouseTool = "Select";
                // The stroke object is created on the first press of a stroke and dropped again by
                // DrawNothing.
                m_DrawingPixel = m_MetaImage.NewObject();
            }

            // Colour and width are applied on every press, not only when the object is created. A
            // stroke started after switching from Clean to Repair therefore already uses black.
            m_DrawingPixel.BorderColor = Conversions.ToUInteger(m_DrawingColor);
            m_DrawingPixel.BorderWidth = 4;

        }

        /// <summary>
        /// Runs on every mouse move while a stroke is active, and once more from DrawLast with the
        /// release point.
        /// </summary>
        private void DrawNext(ref int X, ref int Y)
        {
            // Only the end point moves. The stroke is therefore always one straight segment from
            // the press point to the current mouse point, not a freehand path.
            m_Polygon[2] = X;
            m_Polygon[3] = Y;
            // The whole four-value array is copied on every move, so the drawing object always
            // holds start and end together.
            Array.Copy(m_Polygon, (Array)m_DrawingPixel.Polygon, m_Polygon.Length);
        }

        /// <summary>
        /// Ends a stroke on left release. The segment is burned into the logo's raster, which
        /// replaces the logo image and becomes one undo step.
        /// </summary>
        private void DrawLast(ref int X, ref int Y)
        {
            // Because the release point goes through DrawNext first, a press and release at the
            // same spot still yields a segment whose start and end are the same point.
            DrawNext(ref X, ref Y);
            // The stroke is flattened into the image at scale 1, so the result keeps the logo's
            // pixel size whatever the zoom is. The view's zoom is put back afterwards.
            var oldScale = ViewLogo.ScalingFactor;
            ViewLogo.ScalingFactor = 1f;
            m_MetaImage.ScalingFactor = 1f;
            // PixelType 1 applies only while this raster is taken. ShowLogo below goes through
            // SetEditImage, which sets PixelType back to 8 for display.
            m_MetaImage.PixelType = 1;
            // The raster is taken before DrawNothing removes the stroke from the viewer. Swapping
            // these two steps would drop the drawn line from the result.
            CGKIMAGINGLib.CgkImage image = (CGKIMAGINGLib.CgkImage)m_MetaImage.RasterImage;
            DrawNothing();
            ViewLogo.ScalingFactor = oldScale;
            // The rendered raster replaces the logo's image. Every later tool, undo entry and save
            // therefore works on the image with the line in it.
            m_SelectedLogo.Image = image;
            ShowLogo(m_SelectedLogo);
            // The undo entry is pushed after the edit, so each entry holds the state produced by
            // that step.
            SaveEditState();
        }

        /// <summary>
        /// Does nothing when no stroke is active. Toolbar_ItemClicked can therefore call it on
        /// every click, and DrawLast can call it without checking.
        /// </summary>
        private void DrawNothing()
        {
            if (m_DrawingPixel is null)
                return;
            m_DrawingPixel.RemoveFromViewer();
            m_DrawingPixel = null;
        }

        /// <summary>
        /// Returns false until the toolbar exists, because m_CutButton is still null then. With
        /// Clean checked and Cut unchecked it returns true. With Cut checked it returns false
        /// whatever else is checked.
        /// </summary>
        public bool DrawingButtonPressed()
        {
            bool DrawingButtonPressedRet = default;
            // The cut toggle takes precedence. While it is checked, no stroke is drawn even if
            // clean or repair is also checked.
            if (m_CutButton is not null && !m_CutButton.Checked)
            {
                DrawingButtonPressedRet = m_RepairButton.Checked || m_CleanButton.Checked;
            }

            return DrawingButtonPressedRet;
        }

        // --------------------------------------------------------------

        // Datenbereitstellung / ‑verarbeitung

        private CGKIMAGINGLib.CgkImage GetEditImage()
        {
            // Null until SetEditImage has attached an image.
            if (m_DrawingImage is not null)
                return (CGKIMAGINGLib.CgkImage)m_DrawingImage.Image;
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Called for every change of the shown image, from ShowImage, ShowLogo and RestoreState.
        /// The viewer gets the meta image rather than the raster itself, so strokes created as
        /// further objects of the same meta image are shown along with it.
        /// </summary>
        private void SetEditImage(ref CGKIMAGINGLib.CgkImage Image)
        {
            // The meta image is sized to the image before the image is attached. One drawing
            // object is created once and reused for every image shown afterwards.
            m_MetaImage.Width = Image.Width;
            m_MetaImage.Height = Image.Height;
            m_MetaImage.PixelType = 8;
            m_MetaImage.ResolutionX = Image.ResolutionX;
            m_MetaImage.ResolutionY = Image.ResolutionY;
            if (m_DrawingImage is null)
                m_DrawingImage = m_MetaImage.NewObject();
            m_DrawingImage.Image = Image;
            ViewLogo.Image = m_MetaImage;
            // Fitting resets the zoom. Callers that need a stored zoom must set it after this.
            ViewLogo.FitImageToWindow();
        }

        /// <summary>
        /// Starts a new edit history for an image that has just become current. The counters are
        /// zeroed before the base entry is pushed, so an undo back to this entry also restarts the
        /// auto-filter stepping at size 1.
        /// </summary>
        private void InitEditSequence()
        {
            ResetImageFilterParameters();
            m_UndoBuffer.Clear();
            // The undo buffer is cleared first, and then the current state is pushed as its base
            // entry. The first undo can then go back no further than the state at selection.
            SaveEditState();
        }

        /// <summary>
        /// Requires m_SelectedLogo to be set. Every caller reaches this after ShowLogo, ShowImage
        /// or SelectLogo has made a logo current. Zoom and scroll are stored as well, so undo
        /// restores the view along with the image.
        /// </summary>
        private void SaveEditState()
        {
            var entry = m_UndoBuffer.Push();
            entry.m_Image = m_SelectedLogo.Image;
            entry.m_ScalingFactor = ViewLogo.ScalingFactor;
            entry.m_ScrollOffsetX = ViewLogo.ScrollOffsetX;
            entry.m_ScrollOffsetY = ViewLogo.ScrollOffsetY;
            // The auto-filter counters are recorded with the image. Undo therefore also rolls back
            // the filter size the next auto clean or auto repair will use.
            entry.m_DespecleWidth = LogoGlobal.g_DespecleWidth;
            entry.m_DespecleHeight = LogoGlobal.g_DespecleHeight;
            entry.m_CloseHorizontal = LogoGlobal.g_CloseHorizontal;
            entry.m_CloseVertical = LogoGlobal.g_CloseVertical;
        }

        /// <summary>
        /// Shared by Undo and Redo. It pushes no entry of its own, and the zoom and scroll it
        /// applies are the ones stored with that entry, not the current ones.
        /// </summary>
        private void RestoreState(ref ClassEditState State)
        {
            m_SelectedLogo.Image = State.m_Image;
            // SetEditImage fits the image to the window. The stored zoom and scroll offsets must
            // be applied after it, or the fit would overwrite them.
            SetEditImage(ref State.m_Image);
            ViewLogo.ScalingFactor = State.m_ScalingFactor;
            ViewLogo.ScrollOffsetX = State.m_ScrollOffsetX;
            ViewLogo.ScrollOffsetY = State.m_ScrollOffsetY;
            LogoGlobal.g_DespecleWidth = State.m_DespecleWidth;
            LogoGlobal.g_DespecleHeight = State.m_DespecleHeight;
            LogoGlobal.g_CloseHorizontal = State.m_CloseHorizontal;
            LogoGlobal.g_CloseVertical = State.m_CloseVertical;
        }

        /// <summary>
        /// The undo buffer decides which state comes back. This method only applies it, and it does
        /// nothing when the buffer reports no undo state.
        /// </summary>
        private void Undo()
        {
            if (!m_UndoBuffer.HasUndoImage())
                return;
            ClassEditState State = m_UndoBuffer.GetUndoState();
            RestoreState(ref State);
        }

        /// <summary>
        /// Mirrors Undo. It does nothing when the buffer reports no redo state.
        /// </summary>
        private void Redo()
        {
            if (!m_UndoBuffer.HasRedoImage())
                return;
            ClassEditState State = m_UndoBuffer.GetRedoState();
            RestoreState(ref State);
        }

        /// <summary>
        /// Zero means the next auto clean or auto repair starts with size 1. This runs whenever a
        /// new image or logo becomes current.
        /// </summary>
        private void ResetImageFilterParameters()
        {
            LogoGlobal.g_DespecleWidth = 0;
            LogoGlobal.g_DespecleHeight = 0;
            LogoGlobal.g_CloseHorizontal = 0;
            LogoGlobal.g_CloseVertical = 0;
        }

        /// <summary>
        /// Each call appends to the end of Toolbar.Items. The order of calls in FormLogoEditor_Load
        /// is therefore the top-to-bottom order of the vertical toolbar.
        /// </summary>
        private System.Windows.Forms.ToolStripButton AddButton(ref string ButtonCmd, ref int ImageIndex, ref string ToolTipText, [Optional, DefaultParameterValue(default(System.Windows.Forms.ToolBarButtonStyle))] ref System.Windows.Forms.ToolBarButtonStyle Style)
        {
            var Button = new System.Windows.Forms.ToolStripButton();
            Button.ImageIndex = ImageIndex;
            // The Name set here is the command that Toolbar_ItemClicked switches on. ImageIndex
            // selects the image from ImageListEnable.
            Button.Name = ButtonCmd;
            Toolbar.Items.Add(Button);
            Button.ToolTipText = ToolTipText;
            return Button;
        }

        private void AddSeparator()
        {
            // The separator is a blank ToolStripButton rather than a ToolStripSeparator. This
            // keeps every entry in Toolbar.Items a ToolStripButton, which the loops in
            // Toolbar_ItemClicked and ResetToolbarButtons cast each item to.
            var Button = new System.Windows.Forms.ToolStripButton();
            Button.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            Toolbar.Items.Add(Button);
        }

        /// <summary>
        /// UnselectLogo runs first, so the editor's name box, labels and Delete button are cleared
        /// before the grid cells behind them are removed.
        /// </summary>
        private void ClearList()
        {
            UnselectLogo();
            if (m_ImageGrid is null)
            {
                m_ImageGrid = new RensaNor.ImageGridClass();
                // The grid is created once, on first use, and shows two logos per row. Later calls
                // only empty it.
                m_ImageGrid.ImageView = ViewDirectory.GetOcx();
                m_ImageGrid.GridColumnCount = 2;
            }

            m_ImageGrid.Clear();
        }

        /// <summary>
        /// Returns true only for a directory with at most 8 .tif files whose names all pass
        /// CheckLogoFileName. An existing directory with no .tif files returns true with an empty
        /// grid. Every false case returns after ClearList, so the grid is empty.
        /// </summary>
        private bool ListDirectory(string LogoDirectory)
        {
            bool ListDirectoryRet = default;
            ClearList();
            LogoGlobal.g_LogoDirectory = LogoDirectory;
            LabelDirectory.Text = LogoGlobal.g_LogoDirectory;
            if (Operators.CompareString(LogoGlobal.g_LogoDirectory, "", false) == 0)
            {
                return ListDirectoryRet;
            }

            // A path that is not a directory returns false without a message. LabelDirectory
            // already shows the rejected path at this point.
            if (!LogoGlobal.IsDirectory(ref LogoGlobal.g_LogoDirectory))
                return ListDirectoryRet;
            int Count = 0;
            // First pass: check every file name and count the files before any logo is loaded. A
            // bad name or too many files leaves the grid empty, because ClearList has already run.
            // g_LogoDirectory keeps the new path even when this pass fails.
            string FileName = FileSystem.Dir(LogoGlobal.g_LogoDirectory + @"\*.tif", FileAttribute.Normal);
            while (Operators.CompareString(FileName, "", false) != 0)
            {
                if (!CheckLogoFileName(ref FileName))
                {
                    string InfoText = "Invalid logo directory: the logo file name " + FileName + " is invalid.";
                    LogoGlobal.TellInfo(ref InfoText);
                    return ListDirectoryRet;
                }

                Count = checked(Count + 1);
                FileName = FileSystem.Dir();
            }

            // At most 8 logos per directory, the same limit CreateLogo keeps. Nine files reject
            // the whole directory.
            if (Count > 8)
            {
                string InfoText = "Invalid logo directory: the number of logos is limited to " + Conversion.Str(8) + ", here are " + Conversions.ToString(Count);
                LogoGlobal.TellInfo(ref InfoText);
                return ListDirectoryRet;
            }

            // Dir() continues the previous search. A second full pass needs a fresh Dir call with
            // the pattern.
            FileName = FileSystem.Dir(LogoGlobal.g_LogoDirectory + @"\*.tif", FileAttribute.Normal);
            while (Operators.CompareString(FileName, "", false) != 0)
            {
                // Each file becomes a new ClassLogo that is loaded into the shared grid. Dir
                // yields bare file names without the directory part, in the order the file system
                // lists them.
                var Logo = new ClassLogo();
                Logo.Load(ref FileName, ref m_ImageGrid);
                FileName = FileSystem.Dir();
            }

            ViewDirectory.FitImageToWindow();
            // ShowImage makes a logo without a grid cell current. After a successful listing, the
            // editor therefore shows the setup image rather than one of the grid logos.
            if (LogoGlobal.g_SetupImage is not null)
                ShowImage(LogoGlobal.g_SetupImage);
            SetViewDirectoryPosition();
            ListDirectoryRet = true;
            return ListDirectoryRet;
        }

        private bool CheckLogoFileName(ref string FileName)
        {
            bool CheckLogoFileNameRet = default;
            // The pattern is not anchored. It only requires a dot, four digits and ".tif" to
            // appear somewhere in the name, and the length step below then removes the last nine
            // characters.
            if (!Regex.IsMatch(FileName, @"\.[0-9]{4}\.tif"))
            {
                return CheckLogoFileNameRet;
            }

            // Strips the nine trailing characters of a ".dddd.tif" ending. For example,
            // "Logo_A.0001.tif" leaves "Logo_A", which must then pass the logo name rules. A name
            // of nine characters or fewer is rejected.
            int Length = Strings.Len(FileName) - 9;
            // "x.0001.tif" has 10 characters and leaves "x". ".0001.tif" has 9 and leaves nothing,
            // so it is rejected here.
            if (Length <= 0)
                return CheckLogoFileNameRet;
            string StringFileName = FileName.Substring(0, Length);
            CheckLogoFileNameRet = CheckLogoNameString(ref StringFileName);
            return CheckLogoFileNameRet;
        }

        private bool ChangeLogoDirectory(string NewLogoDirectory)
        {
            ProjectData.ClearProjectError();
            bool ChangeLogoDirectoryRet = default;
            try
            {
                // A path that is not a directory returns false and leaves the current list and
                // directory as they are. Otherwise the current directory is saved before the new
                // one is listed.
                if (LogoGlobal.IsDirectory(ref NewLogoDirectory))
                {
                    if (Operators.CompareString(LogoGlobal.g_LogoDirectory, "", false) != 0)
                    {
                        SaveDirectory();
                        LogoGlobal.g_LogoDirectory = "";
                    }

                    // The listing result becomes this method's result. A directory that exists but
                    // holds a badly named file or more than 8 files still returns false, and
                    // callers such as Timer1_Tick and CmdBrowse_Click then fall back to another
                    // directory.
                    ChangeLogoDirectoryRet = ListDirectory(NewLogoDirectory);
                }
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    // Any failure while switching leaves an empty list and returns false.
                    ClearList();
                    ProjectData.ClearProjectError();
                }
            }

            return ChangeLogoDirectoryRet;
        }

        /// <summary>
        /// Does nothing before the grid exists. Each cell's AppData is cast to ClassLogo, the same
        /// object ListDirectory or CreateLogo put into the grid.
        /// </summary>
        private void SaveDirectory()
        {
            if (m_ImageGrid is null)
                return;
            // Every logo's Backup runs before the first Save, so all backups exist before any file
            // is rewritten.
            foreach (RensaNor.ImageCell Cell in (IEnumerable)m_ImageGrid.Cells)
            {
                var Logo = (ClassLogo)Cell.AppData;
                Logo.Backup();
            }

            foreach (RensaNor.ImageCell Cell in (IEnumerable)m_ImageGrid.Cells)
            {
                var Logo = (ClassLogo)Cell.AppData;
                Logo.Save();
                // The file name label is read again after Save, so it shows the name the save left
                // on the logo.
                if (Logo == m_SelectedLogo)
                    LabelFileName.Text = m_SelectedLogo.FileName;
            }
        }

        /// <summary>
        /// Image is replaced with a new instance before loading, so the caller's object is dropped
        /// even when loading fails. Load errors are reported with TellError and a non-binary image
        /// with TellInfo, and both return false.
        /// </summary>
        private bool LoadImage(ref string PathName, ref CGKIMAGINGLib.CgkImage Image)
        {
            bool LoadImageRet = default;
            ProjectData.ClearProjectError();
            try
            {
                Image = new CGKIMAGINGLib.CgkImageClass();
                Image.Load(PathName, "");
                // The comparison is case-sensitive, because the third argument false selects a
                // binary compare. A PixelType of "Binary" would therefore be rejected.
                if (Operators.CompareString(Image.PixelType, "binary", false) != 0)
                {
                    string InfoText = "Logo image must be binary";
                    LogoGlobal.TellInfo(ref InfoText);
                    // A non-binary image returns false even though it loaded.
                    return LoadImageRet;
                }

                LoadImageRet = true;
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    string ErrorText = "Cannot load image " + PathName;
                    LogoGlobal.TellError(ref ErrorText);
                    ProjectData.ClearProjectError();
                }
            }

            return LoadImageRet;
        }

        /// <summary>
        /// Every exception is caught and dropped without a message. LoadImage reports its own
        /// failures before this outer catch is reached.
        /// </summary>
        private void OpenFile()
        {
            ProjectData.ClearProjectError();
            try
            {
                CGKIMAGINGLib.CgkImage Image = new CGKIMAGINGLib.CgkImageClass();
                // Filter counters restart for the opened file. If the load succeeds, the file
                // becomes the current unsaved logo with a fresh undo history.
                ResetImageFilterParameters();
                DlgFileOpenOpen.InitialDirectory = LogoGlobal.g_ImageDirectory;
                // The counters were reset just before the dialog. A cancelled open therefore still
                // restarts the auto-filter stepping, but leaves the current logo, the labels and
                // g_ImageDirectory unchanged.
                if (DlgFileOpenOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.Windows.Forms.OpenFileDialog Dialog = DlgFileOpenOpen;
                    string PathName = DlgFileOpenOpen.FileName;
                    // PathName is passed by reference and copied back into the dialog's FileName,
                    // which is the text LabelFileName shows on success.
                    bool Success = LoadImage(ref PathName, ref Image);
                    Dialog.FileName = PathName;
                    if (Success)
                    {
                        // The old selection is cleared before ShowImage replaces m_SelectedLogo.
                        // The name box and Delete button are therefore off for the opened image,
                        // which has no grid cell.
                        UnselectLogo();
                        ShowImage(Image);
                        InitEditSequence();
                        LabelFileName.Text = DlgFileOpenOpen.FileName;
                    }

                    // The current directory at this point is remembered as the start folder for
                    // the next open.
                    LogoGlobal.g_ImageDirectory = FileSystem.CurDir();
                }
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Returns false in both paths. Selected is cleared on the logo before the reference is
        /// dropped, so the logo object itself no longer reports being selected.
        /// </summary>
        private bool UnselectLogo()
        {
            if (m_SelectedLogo is null)
                return default;
            EditLogoName.Enabled = false;
            EditLogoName.BackColor = System.Drawing.SystemColors.Control;
            LabelFileName.Text = "";
            m_DeleteButton.Enabled = false;
            m_SelectedLogo.Selected = false;
            m_SelectedLogo = null;
            // Clearing the selection disables the name box and Delete, and empties both labels.
            // Nothing happens when no logo is selected.
            ViewLogo.FileName = "";
            EditLogoName.Text = "";
            LabelFileName.Text = "";
            return default;
        }

        /// <summary>
        /// A null logo only clears the selection. Otherwise the logo is marked selected, shown,
        /// fitted to the window and given a fresh undo history that starts from its current image.
        /// </summary>
        private void SelectLogo(ref ClassLogo Logo)
        {
            UnselectLogo();
            if (Logo is null)
                return;
            Logo.Selected = true;
            ShowLogo(Logo);
            ViewLogo.FitImageToWindow();
            m_UndoBuffer.Clear();
            // A logo without a grid cell, such as an opened or setup image, can be edited but not
            // renamed or deleted. m_SelectedLogo was set by ShowLogo just above, so this reads the
            // newly selected logo.
            bool LogoNameAllowed = m_SelectedLogo.Cell is not null;
            m_DeleteButton.Enabled = LogoNameAllowed;
            EditLogoName.Enabled = LogoNameAllowed;
            if (LogoNameAllowed)
                EditLogoName.BackColor = System.Drawing.Color.White;
            InitEditSequence();
            LabelFileName.Text = m_SelectedLogo.FileName;
        }

        private void CutLogo()
        {
            if (m_SelectedLogo is null)
                return;
            // The database is marked changed as soon as cut mode starts, even if no cut is
            // finished. The cut itself completes on mouse release in ViewLogo_LButtonUp.
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            ViewLogo.MouseTool = "Rectangle";
        }

        /// <summary>
        /// Called from ViewLogo_LButtonUp after a Rectangle drag. The cut button is unchecked
        /// first, so the mode ends whether or not the selection leads to a cut.
        /// </summary>
        private void FinishCut()
        {
            m_CutButton.Checked = false;
            CGKIMAGINGLib.CgkGeometry Selection = (CGKIMAGINGLib.CgkGeometry)ViewLogo.Selection;
            if (Selection is null)
                return;
            if (Selection.Valid == 0)
                return;
            // Corners 0 and 2 are taken as opposite corners of the rectangle. A selection under 10
            // pixels in either direction is ignored, so 8 by 50 cuts nothing. The cut button is
            // unchecked even then.
            int Width = checked(Selection.get_CornerX(2) - Selection.get_CornerX(0));
            if (Width < 10)
                return;
            int Height = checked(Selection.get_CornerY(2) - Selection.get_CornerY(0));
            if (Height < 10)
                return;
            // Cut receives the selection by reference. ShowLogo then re-reads the logo's image,
            // and the fit runs before SaveEditState, so the undo entry records the fitted zoom.
            m_SelectedLogo.Cut(ref Selection);
            ShowLogo(m_SelectedLogo);
            ViewLogo.FitImageToWindow();
            SaveEditState();
        }

        /// <summary>
        /// Runs the shared outer-rectangle operator on the current logo in one step, with no mouse
        /// interaction.
        /// </summary>
        private void CutLogoAuto()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Width, Height and RemoveEdgeObjects are set on every call, because the operator
            // object lives in LogoGlobal and is shared. Unlike auto clean and auto repair, no
            // counter is stepped, so repeated presses use the same settings.
            DrabeTix.IdsKernel.IInt IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_OuterRectangleOp.Params["Width"];
            IntParam.Value = 0;
            IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_OuterRectangleOp.Params["Height"];
            IntParam.Value = 0;
            DrabeTix.IdsKernel.IBool BoolParam = (DrabeTix.IdsKernel.IBool)LogoGlobal.g_OuterRectangleOp.Params["RemoveEdgeObjects"];
            BoolParam.Value = true;
            m_SelectedLogo.Work(ref LogoGlobal.g_OuterRectangleOp);
            ShowLogo(m_SelectedLogo);
            ViewLogo.FitImageToWindow();
            SaveEditState();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Only prepares a mode. The cleaning itself happens on each left release, when DrawLast
        /// burns the white stroke into the image.
        /// </summary>
        private void CleanLogo()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            // White strokes clean and black strokes repair. DrawFirst applies this colour to the
            // next stroke.
            m_DrawingColor = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.White);
            ViewLogo.MouseTool = "Select";
        }

        private void CleanLogoAuto()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Each press grows the despeckle size by one and applies it to the current, already
            // filtered image. Two presses run 1x1 and then 2x2. After one undo the counters are
            // back at 1, so the next press runs 2x2 again.
            LogoGlobal.g_DespecleWidth = checked(LogoGlobal.g_DespecleWidth + 1);
            LogoGlobal.g_DespecleHeight = checked(LogoGlobal.g_DespecleHeight + 1);
            // Width and height always step together, so the despeckle region stays square as it
            // grows, for example 3x3 on the third press.
            DrabeTix.IdsKernel.IInt IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_DespecleOp.Params["Width"];
            IntParam.Value = LogoGlobal.g_DespecleWidth;
            IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_DespecleOp.Params["Height"];
            IntParam.Value = LogoGlobal.g_DespecleHeight;
            m_SelectedLogo.Work(ref LogoGlobal.g_DespecleOp);
            ShowLogo(m_SelectedLogo);
            SaveEditState();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Like CleanLogo, this only prepares a mode. Black strokes drawn afterwards do the repair
        /// when the left button is released.
        /// </summary>
        private void RepairLogo()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            m_DrawingColor = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);
            ViewLogo.MouseTool = "Select";
        }

        private void RepairLogoAuto()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Same stepping as the auto clean: the first press closes with 1 in each direction,
            // the second with 2, and ResetImageFilterParameters starts the count again at 0.
            LogoGlobal.g_CloseHorizontal = checked(LogoGlobal.g_CloseHorizontal + 1);
            LogoGlobal.g_CloseVertical = checked(LogoGlobal.g_CloseVertical + 1);
            DrabeTix.IdsKernel.IInt IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_MorphologyOp.Params["Horizontal"];
            IntParam.Value = LogoGlobal.g_CloseHorizontal;
            IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_MorphologyOp.Params["Vertical"];
            IntParam.Value = LogoGlobal.g_CloseVertical;
            // Type is set to 2 on every call along with both step sizes, because the morphology
            // operator is shared through LogoGlobal.
            IntParam = (DrabeTix.IdsKernel.IInt)LogoGlobal.g_MorphologyOp.Params["Type"];
            IntParam.Value = 2;
            m_SelectedLogo.Work(ref LogoGlobal.g_MorphologyOp);
            ShowLogo(m_SelectedLogo);
            SaveEditState();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void FillBlackLogo()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            ShowLogo(m_SelectedLogo);
            SaveEditState();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void FillWhiteLogo()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            ShowLogo(m_SelectedLogo);
            SaveEditState();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Needs a current logo, because the new logo takes the image shown in the editor. With
        /// nothing shown, it returns at once and leaves the dirty flag alone.
        /// </summary>
        private void CreateLogo()
        {
            if (m_SelectedLogo is null)
                return;
            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            // The counters are reset before the limit check, so a press refused because of 8
            // existing logos still restarts the auto-filter stepping.
            ResetImageFilterParameters();
            // The count of 8 matches the limit ListDirectory enforces when loading.
            if (m_ImageGrid.CellCount >= 8)
            {
                string InfoText = "Number of logos is limited to " + Conversion.Str(8);
                LogoGlobal.TellInfo(ref InfoText);
            }
            else
            {
                var Logo = new ClassLogo();
                // The new logo takes the image currently in the editor, so any edits made to it
                // are carried over.
                Logo.Image = GetEditImage();
                Logo.Create(ref m_ImageGrid);
                SelectLogo(ref Logo);
                SetViewDirectoryPosition();
                // The undo history restarts at the new logo; SelectLogo already built a base
                // entry, and this pushes the state after positioning.
                m_UndoBuffer.Clear();
                SaveEditState();
            }
        }

        /// <summary>
        /// A logo without a grid cell, such as an opened file or the setup image, cannot be
        /// deleted, and the method returns without asking.
        /// </summary>
        private void DeleteLogo()
        {
            if (m_SelectedLogo is null)
                return;
            if (m_SelectedLogo.Cell is null)
                return;
            string InfoText = "Delete the logo '" + m_SelectedLogo.Cell.Text + "' (Filename: " + m_SelectedLogo.FileName + ")?";
            if (LogoGlobal.Ask(ref InfoText) == MsgBoxResult.No)
                return;

            LogoGlobal.g_DirtyFlagLogoDataBase = true;
            ResetImageFilterParameters();
            m_UndoBuffer.Clear();
            // All logos are saved before the selected one is deleted, so edits to the others are
            // on disk first. Any answer except No goes ahead.
            SaveDirectory();
            // Delete runs while m_SelectedLogo still points at the logo. UnselectLogo then clears
            // the editor's name box, labels and Delete button.
            m_SelectedLogo.Delete();
            UnselectLogo();
        }

        /// <summary>
        /// m_SelectedLogo may be null or a logo without a grid cell here, and it is passed to the
        /// tester as it is. The grid handed over is the one just saved.
        /// </summary>
        private void TestLogo()
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // The directory is saved before the tester opens. The tester is modal and is disposed
            // once it closes.
            SaveDirectory();
            var Form = new FormLogoTester();
            Form.ImageGrid = m_ImageGrid;
            Form.SelectedLogo = m_SelectedLogo;
            Form.ShowDialog(this);
            Form.Dispose();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Replaces m_SelectedLogo without calling UnselectLogo, so the name box and Delete button
        /// keep their previous state. OpenFile calls UnselectLogo first for that reason. Selected
        /// is not set on the new logo, and the undo buffer is left to the caller.
        /// </summary>
        public void ShowImage(CGKIMAGINGLib.CgkImage Image)
        {
            ProjectData.ClearProjectError();
            try
            {
                // The image is wrapped in a new ClassLogo that has no grid cell. It becomes the
                // current logo so the edit tools and CreateLogo work on it, while renaming and
                // deleting stay off.
                m_SelectedLogo = new ClassLogo();
                m_SelectedLogo.Image = Image;
                SetEditImage(ref Image);
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    string ErrorText = "Cannot show setup image";
                    LogoGlobal.TellError(ref ErrorText);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Used both to switch to another logo and to refresh the current one after an edit.
        /// m_SelectedLogo is set before the image step, so it points at Logo even when showing the
        /// image fails and the error is reported.
        /// </summary>
        public void ShowLogo(ClassLogo Logo)
        {
            ProjectData.ClearProjectError();
            try
            {
                EditLogoName.Text = Logo.LogoName;
                m_SelectedLogo = Logo;
                CGKIMAGINGLib.CgkImage LogoImage = Logo.Image;
                SetEditImage(ref LogoImage);
                // SetEditImage takes the image by reference, so the local copy is written back to
                // the logo after the call.
                Logo.Image = LogoImage;
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    string ErrorText = "Cannot show logo image";
                    LogoGlobal.TellError(ref ErrorText);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// All logos are saved before the folder dialog opens. Any exception ends the handler
        /// without a message.
        /// </summary>
        private void CmdBrowse_Click(object eventSender, EventArgs eventArgs)
        {
            {
                ProjectData.ClearProjectError();
                try
                {
                    SaveDirectory();
                    string OldDirectory = LogoGlobal.g_LogoDirectory;
                    var Dialog = new System.Windows.Forms.FolderBrowserDialog();
                    Dialog.Description = "Select a directory for any Logos:";
                    Dialog.SelectedPath = LogoGlobal.g_LogoDirectory;
                    Dialog.ShowDialog();
                    // If the dialog is cancelled, SelectedPath still holds the old directory,
                    // which is simply listed again. If the new one cannot be listed, the old one
                    // is restored.
                    if (!ChangeLogoDirectory(Dialog.SelectedPath))
                        ChangeLogoDirectory(OldDirectory);
                }
                catch (Exception exc)
                {
                    ProjectData.SetProjectError(exc);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Close goes through FormLogoEditor_FormClosing, which can cancel it for an invalid name
        /// or to run a test first.
        /// </summary>
        private void CmdClose_Click(object eventSender, EventArgs eventArgs)
        {
            Close();
        }

        private void EditLogoName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs eventArgs)
        {
            // The key's character code decides the path: 13 is Enter and 27 is Escape. Typing "a"
            // gives 97, which is written back unchanged with Handled left false.
            short KeyAscii = checked((short)Strings.Asc(eventArgs.KeyChar));
            // With no logo selected, every key passes through to the text box unchanged.
            if (m_SelectedLogo is null)
            {
            }
            else if ((int)KeyAscii == 13)
            {
                CheckLogoName();
                // Enter commits and Escape reverts. Setting the key to 0 marks it handled, so
                // neither character reaches the text box.
                KeyAscii = 0;
            }
            else if ((int)KeyAscii == 27)
            {
                EditLogoName.Text = m_SelectedLogo.LogoName;
                KeyAscii = 0;
            }

            eventArgs.KeyChar = Strings.Chr(KeyAscii);
            if ((int)KeyAscii == 0)
                eventArgs.Handled = true;
        }

        /// <summary>
        /// The incoming Cancel value is kept, so a cancel set by an earlier handler is not undone
        /// here.
        /// </summary>
        private void EditLogoName_Validating(object sender, System.ComponentModel.CancelEventArgs eventArgs)
        {
            bool Cancel = eventArgs.Cancel;
            // Cancelling keeps the focus in the name box when the name fails the check.
            if (!CheckLogoName())
                Cancel = true;
            eventArgs.Cancel = Cancel;
        }

        /// <summary>
        /// Called on Enter, on validation and on closing. Returns false only for an enabled name
        /// box whose text fails CheckLogoNameString.
        /// </summary>
        private bool CheckLogoName()
        {
            bool CheckLogoNameRet = default;
            // A disabled name box counts as valid. This covers both no selection and a logo
            // without a grid cell.
            if (!EditLogoName.Enabled)
            {
                CheckLogoNameRet = true;
            }
            else
            {
                string LogoName = EditLogoName.Text;
                bool IsValid = CheckLogoNameString(ref LogoName);
                EditLogoName.Text = LogoName;
                if (IsValid)
                {
                    CheckLogoNameRet = true;
                    // The database is marked changed only when the name actually differs from the
                    // stored one.
                    if (Operators.CompareString(m_SelectedLogo.LogoName, EditLogoName.Text, false) != 0)
                    {
                        LogoGlobal.g_DirtyFlagLogoDataBase = true;
                        m_SelectedLogo.LogoName = EditLogoName.Text;
                    }
                }
                else
                {
                    string InfoText = @"Please use only characters: a-z A-Z 0-9 _ -";
                    LogoGlobal.TellInfo(ref InfoText);
                    // On an invalid name the stored name is restored, so the box never keeps text
                    // that failed the rules.
                    EditLogoName.Text = m_SelectedLogo.LogoName;
                }
            }

            return CheckLogoNameRet;
        }

        /// <summary>
        /// Both checks must pass. "Logo_A-1" is accepted, "Logo A" fails because of the space, and
        /// a 17-character name fails the length check before the pattern runs.
        /// </summary>
        private bool CheckLogoNameString(ref string LogoName)
        {
            bool CheckLogoNameStringRet = default;
            int Length = Strings.Len(LogoName);
            // A logo name has 1 to 16 characters, all letters, digits, underscore or hyphen. The
            // 16 matches EditLogoName.MaxLength.
            if (Length <= 0 | Length > 16)
            {
                return CheckLogoNameStringRet;
            }

            if (Regex.IsMatch(LogoName, @"^[-_a-zA-Z0-9]*$"))
                CheckLogoNameStringRet = true;
            return CheckLogoNameStringRet;
        }

        /// <summary>
        /// The dirty flag is cleared on each load, so only changes made while this form is open
        /// lead to the test prompt on closing.
        /// </summary>
        private void FormLogoEditor_Load(object eventSender, EventArgs eventArgs)
        {
            LogoGlobal.g_DirtyFlagLogoDataBase = false;
            if (Operators.CompareString(LogoGlobal.g_LogoDirectory, "", false) == 0)
                return;
            ResetImageFilterParameters();
            // Index only tracks the image slot. AddButton receives it by reference but never
            // changes it, so each step is made explicitly between calls.
            int Index = 0;
            string argButtonCmd = "OpenFile";
            string argToolTipText = "Open";
            System.Windows.Forms.ToolBarButtonStyle argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle);
            Index = checked(Index + 1);
            AddSeparator();
            Index = checked(Index + 1);
            // Index follows the image slots of ImageListEnable, the toolbar's image list, not the
            // toolbar items. Slots 1 to 4 are skipped here, so Undo gets slot 5 and Redo slot 6.
            // Later, slots 13 to 15 are skipped, so the add button lands on slot 16, delete on 17
            // and test on 18. Adding or removing a button means keeping these counts in step with
            // the key names in the image list.
            Index = checked(Index + 1);
            Index = checked(Index + 1);
            Index = checked(Index + 1);
            AddSeparator();
            {
                argToolTipText = "Undo";
                argButtonCmd = "Undo";
                System.Windows.Forms.ToolBarButtonStyle argStyle1 = default(System.Windows.Forms.ToolBarButtonStyle);
                // The undo and redo buttons are stored in the undo buffer's own fields, so the
                // buffer holds references to them.
                m_UndoBuffer.m_UndoButton = AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle1);
                Index = checked(Index + 1);
                argButtonCmd = "Redo";
                argToolTipText = "Redo";
                argStyle1 = default(System.Windows.Forms.ToolBarButtonStyle);
                m_UndoBuffer.m_RedoButton = AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle1);
            }

            Index = checked(Index + 1);
            AddSeparator();
            argToolTipText = "CutLogo";
            argButtonCmd = "Clip";
            argStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // AddButton takes the command first and the tooltip third, whatever the local
            // variables are called. This call names the button CutLogo, which the toolbar switch
            // matches, and gives it the tooltip Clip. Repair, auto clean, add and test follow the
            // same positional rule.
            m_CutButton = AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle);
            Index = checked(Index + 1);
            argButtonCmd = "CleanLogo";
            argToolTipText = "Clean";
            argStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            m_CleanButton = AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle);
            Index = checked(Index + 1);
            argToolTipText = "RepairLogo";
            argButtonCmd = "Repair";
            argStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            m_RepairButton = AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle);
            Index = checked(Index + 1);
            AddSeparator();
            argButtonCmd = "CutLogoAuto";
            argToolTipText = "Auto clip";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle);
            Index = checked(Index + 1);
            argToolTipText = "CleanLogoAuto";
            argButtonCmd = "Auto clean";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle);
            Index = checked(Index + 1);
            argButtonCmd = "RepairLogoAuto";
            argToolTipText = "Auto repair";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle);
            Index = checked(Index + 1);
            Index = checked(Index + 1);
            Index = checked(Index + 1);
            AddSeparator();
            AddSeparator();
            AddSeparator();
            Index = checked(Index + 1);
            AddSeparator();
            argToolTipText = "CreateLogo";
            argButtonCmd = "Add a logo";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle);
            Index = checked(Index + 1);
            argButtonCmd = "DeleteLogo";
            argToolTipText = "Delete a logo";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            m_DeleteButton = AddButton(ref argButtonCmd, ref Index, ref argToolTipText, ref argStyle);
            Index = checked(Index + 1);
            argToolTipText = "TestLogo";
            argButtonCmd = "Test a logo";
            argStyle = default(System.Windows.Forms.ToolBarButtonStyle);
            AddButton(ref argToolTipText, ref Index, ref argButtonCmd, ref argStyle);
            m_UndoBuffer.Clear();
            // ClearList creates the grid here, so m_ImageGrid exists before Timer1_Tick lists a
            // directory into it.
            ClearList();
            // When g_LogoDirectory is empty, Load returns early above, and no toolbar buttons are
            // added and the timer is never started.
            Timer1.Enabled = true;
        }

        private void FormLogoEditor_FormClosing(object eventSender, System.Windows.Forms.FormClosingEventArgs eventArgs)
        {
            bool Cancel = eventArgs.Cancel;
            System.Windows.Forms.CloseReason Reason = eventArgs.CloseReason;
            // An invalid name in the edit box keeps the form open. CheckLogoName has already put
            // the old name back, so a second close attempt passes this check.
            if (!CheckLogoName())
                Cancel = true;
            // Closing with changes and at least one logo offers a test. Answering Yes cancels this
            // close and opens the tester, so the user has to close again afterwards.
            if (LogoGlobal.g_DirtyFlagLogoDataBase && m_ImageGrid is not null && (m_ImageGrid.CellCount > 0))
            {
                string InfoText = "Logo data base has been changed or is invalid." + '\r' + '\n' + "Do you want to test before closing?";
                if (LogoGlobal.Ask(ref InfoText) == MsgBoxResult.Yes)
                {
                    Cancel = true;
                    TestLogo();
                }
            }

            eventArgs.Cancel = Cancel;
        }

        private void FormLogoEditor_Resize(object eventSender, EventArgs eventArgs)
        {
            // Resize fires while InitializeComponent sets sizes and while the form is minimized,
            // and fitting is skipped in both cases.
            if (IsInitializing)
                return;
            if (WindowState == System.Windows.Forms.FormWindowState.Minimized)
                return;
            ViewLogo.FitImageToWindow();
            ViewDirectory.FitImageToWindow();
        }

        /// <summary>
        /// Chooses the logo directory before listing. A browse-marked path opens a folder dialog at
        /// that path, a path that is not a directory opens one at the current folder, and an
        /// existing directory is used without any dialog.
        /// </summary>
        public bool OpenDirectory()
        {
            ProjectData.ClearProjectError();
            bool OpenDirectoryRet;
            try
            {
                var Dialog = new System.Windows.Forms.FolderBrowserDialog();
                Dialog.Description = "Select a directory for any logos:";
                if (LogoGlobal.IsBrowseDirectory(ref LogoGlobal.g_LogoDirectory))
                {
                    // A browse-marked path loses its last character before it is offered in the
                    // dialog.
                    LogoGlobal.g_LogoDirectory = LogoGlobal.g_LogoDirectory.Substring(0, checked(Strings.Len(LogoGlobal.g_LogoDirectory) - 1));
                    Dialog.SelectedPath = LogoGlobal.g_LogoDirectory;
                    Dialog.ShowDialog();
                    LogoGlobal.g_LogoDirectory = Dialog.SelectedPath;
                    LogoGlobal.g_LogoDirectoryBrowseFlag = false;
                }
                else if (!LogoGlobal.IsDirectory(ref LogoGlobal.g_LogoDirectory))
                {
                    Dialog.SelectedPath = FileSystem.CurDir();
                    Dialog.ShowDialog();
                    LogoGlobal.g_LogoDirectory = Dialog.SelectedPath;
                }

                // An empty path after the dialog is reported and the dialog is shown once more.
                // Whatever that second dialog returns is used without another check.
                if (Operators.CompareString(LogoGlobal.g_LogoDirectory, "", false) == 0)
                {
                    string ErrorText = "Is no directory: " + LogoGlobal.g_LogoDirectory + " . Its only an empty string.";
                    LogoGlobal.TellError(ref ErrorText);
                    Dialog.SelectedPath = FileSystem.CurDir();
                    Dialog.ShowDialog();
                    LogoGlobal.g_LogoDirectory = Dialog.SelectedPath;
                }

                // The result of the switch is not passed on. This method returns false only when
                // an exception is thrown.
                ChangeLogoDirectory(LogoGlobal.g_LogoDirectory);
                OpenDirectoryRet = true;
            }
            catch (Exception exc)
            {
                {
                    ProjectData.SetProjectError(exc);
                    OpenDirectoryRet = false;
                    ProjectData.ClearProjectError();
                }
            }

            return OpenDirectoryRet;
        }

        private void FormLogoEditor_FormClosed(object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            // All logos are saved when the form closes.
            SaveDirectory();
        }

        private void Timer1_Tick(object eventSender, EventArgs eventArgs)
        {
            {
                // The timer is switched off first so this runs only once, after Load has returned.
                // Loading the directory is deferred to here.
                Timer1.Enabled = false;
                // When the browse flag is set, nothing is listed here. The flag is then cleared in
                // either case, so it only affects this first tick.
                if (!LogoGlobal.g_LogoDirectoryBrowseFlag)
                {
                    // If the configured directory cannot be listed, the application's own
                    // directory is tried instead.
                    if (!ChangeLogoDirectory(LogoGlobal.g_LogoDirectory))
                        ChangeLogoDirectory(My.MyProject.Application.Info.DirectoryPath);
                }

                LogoGlobal.g_LogoDirectoryBrowseFlag = false;
                if (LogoGlobal.g_SetupImage is not null)
                    ShowImage(LogoGlobal.g_SetupImage);
            }
        }

        /// <summary>
        /// For example, clicking Clean while Cut is checked checks Clean, unchecks Cut and sets the
        /// tool to Scroll, and CleanLogo then sets Select. A non-mode button such as Undo stays
        /// checked after its click, which unchecks Cut, Clean and Repair and so stops strokes. A
        /// click on a blank separator entry matches no case.
        /// </summary>
        private void Toolbar_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            var button = (System.Windows.Forms.ToolStripButton)e.ClickedItem;
            // The clicked button is checked and all others are unchecked, so at most one mode is
            // active at a time. Any stroke in progress is dropped first.
            button.Checked = true;
            DrawNothing();
            // The loop unchecks the other buttons before the switch runs, so the MouseTool set by
            // the chosen command is the one that remains.
            foreach (System.Windows.Forms.ToolStripButton currentButton in (System.Collections.IEnumerable)Toolbar.Items)
            {
                if (currentButton != button)
                {
                    if (currentButton.Checked)
                    {
                        currentButton.Checked = false;
                        ViewLogo.MouseTool = "Scroll";
                    }
                }
            }

            if (!button.Checked)
                ViewLogo.MouseTool = "Scroll";
            // The switch runs on the button's Name, which AddButton sets from its ButtonCmd
            // argument.
            switch (button.Name ?? "")
            {
                case "OpenFile":
                    {
                        OpenFile();
                        break;
                    }

                case "Zoom":
                    {
                        ViewLogo.MouseTool = "Zoom";
                        break;
                    }

                case "ZoomIn":
                    {
                        // Two steps of 1.4142 about double the scale (1.4142 squared is about
                        // 2.0), and ZoomOut undoes one step exactly.
                        ViewLogo.ScalingFactor = (float)(ViewLogo.ScalingFactor * 1.4142d);
                        break;
                    }

                case "ZoomOut":
                    {
                        ViewLogo.ScalingFactor = (float)(ViewLogo.ScalingFactor / 1.4142d);
                        break;
                    }

                case "ZoomNot":
                    {
                        ViewLogo.FitImageToWindow();
                        break;
                    }

                // Only the undo buffer's state is applied. The checked modes were already cleared
                // by the loop above, so no stroke or cut is pending afterwards.
                case "Undo":
                    {
                        Undo();
                        break;
                    }

                case "Redo":
                    {
                        Redo();
                        break;
                    }

                case "CutLogo":
                    {
                        CutLogo();
                        break;
                    }

                case "CleanLogo":
                    {
                        CleanLogo();
                        break;
                    }

                case "RepairLogo":
                    {
                        RepairLogo();
                        break;
                    }

                case "CutLogoAuto":
                    {
                        CutLogoAuto();
                        break;
                    }

                case "CleanLogoAuto":
                    {
                        CleanLogoAuto();
                        break;
                    }

                case "RepairLogoAuto":
                    {
                        RepairLogoAuto();
                        break;
                    }

                case "FillBlackLogo":
                    {
                        FillBlackLogo();
                        break;
                    }

                case "FillWhiteLogo":
                    {
                        FillWhiteLogo();
                        break;
                    }

                // The new logo is built from the image in the editor at this moment, which
                // CreateLogo reads through GetEditImage.
                case "CreateLogo":
                    {
                        CreateLogo();
                        break;
                    }

                case "DeleteLogo":
                    {
                        DeleteLogo();
                        break;
                    }

                case "TestLogo":
                    {
                        TestLogo();
                        break;
                    }
            }
        }

        /// <summary>
        /// Like the loop in Toolbar_ItemClicked, this casts every toolbar item to ToolStripButton.
        /// That works because AddSeparator also adds buttons.
        /// </summary>
        private void ResetToolbarButtons()
        {
            foreach (System.Windows.Forms.ToolStripButton currentButton in (System.Collections.IEnumerable)Toolbar.Items)
            {
                if (currentButton.Checked)
                {
                    currentButton.Checked = false;
                    // A right click unchecks every mode and returns the mouse to scrolling before
                    // the menu opens.
                    ViewLogo.MouseTool = "Scroll";
                }
            }
        }

        private void ViewDirectory_DrawingSelect(object sender, AxRensaNor._WelrilixImageViewEvents_DrawingSelectEvent e)
        {
            RensaNor.DrawingObject drawingObject = e.drawingObject;
            // Each grid cell's drawing object carries its ClassLogo in AppData. The logo is
            // written back after SelectLogo because it is passed by reference.
            var Logo = (ClassLogo)drawingObject.AppData;
            SelectLogo(ref Logo);
            drawingObject.AppData = Logo;
        }

        /// <summary>
        /// Clearing the pick in the grid runs UnselectLogo, which disables the name box and Delete
        /// button and empties both labels.
        /// </summary>
        private void ViewDirectory_DrawingUnselect(object sender, AxRensaNor._WelrilixImageViewEvents_DrawingUnselectEvent e)
        {
            UnselectLogo();
        }

        private void SetViewDirectoryPosition()
        {
            // When the grid's drawing is shorter than the view, it is centred vertically. For a
            // view 400 high, scale 0.5 and grid height 600, the drawing is 300 high and the offset
            // is 50.
            int DrawingHeight = checked((int)Math.Round((double)(ViewDirectory.ScalingFactor * m_ImageGrid.MetaImage.Height)));
            int OffsetY = checked(ViewDirectory.Height - DrawingHeight);
            // A drawing taller than the view gives a zero or negative offset, which is used
            // without halving. A view 400 high with a drawing 500 high gives -100.
            if (OffsetY > 0)
                OffsetY = checked((int)Math.Round(OffsetY / 2d));
            ViewDirectory.ScrollOffsetY = OffsetY;
        }

        /// <summary>
        /// Coordinates come from the viewer event and are passed by reference as the start of the
        /// stroke. Without a clean or repair mode, the press is left to the viewer's current mouse
        /// tool.
        /// </summary>
        private void ViewLogo_LButtonDown(object sender, AxRensaNor._WelrilixImageViewEvents_LButtonDownEvent eventArgs)
        {
            if (DrawingButtonPressed())
                DrawFirst(ref eventArgs.x, ref eventArgs.y);
        }

        private void ViewLogo_LButtonUp(object sender, AxRensaNor._WelrilixImageViewEvents_LButtonUpEvent eventArgs)
        {
            if (m_DrawingPixel is null)
            {
                // With no stroke in progress, a release ends the one-shot Zoom or Rectangle tool
                // and returns to Scroll. For Rectangle, the cut is finished after the tool is
                // switched back.
                switch (ViewLogo.MouseTool ?? "")
                {
                    case "Zoom":
                        {
                            ViewLogo.MouseTool = "Scroll";
                            break;
                        }

                    case "Rectangle":
                        {
                            ViewLogo.MouseTool = "Scroll";
                            FinishCut();
                            break;
                        }
                }
            }
            else
            {
                DrawLast(ref eventArgs.x, ref eventArgs.y);
            }
        }

        /// <summary>
        /// Moves without an active stroke change nothing here.
        /// </summary>
        private void ViewLogo_MouseMoveEvent(object sender, AxRensaNor._WelrilixImageViewEvents_MouseMoveEvent eventArgs)
        {
            if (m_DrawingPixel is not null)
                DrawNext(ref eventArgs.x, ref eventArgs.y);
        }

        private void ViewLogo_RButtonDown(object sender, AxRensaNor._WelrilixImageViewEvents_RButtonDownEvent eventArgs)
        {
            // The click position is divided by 1.4 before the menu is shown, so a click at x = 140
            // places the menu at 100.
            int X = checked((int)Math.Round(eventArgs.x / 1.4d));
            int Y = checked((int)Math.Round(eventArgs.y / 1.4d));
            ResetToolbarButtons();
            MenuViewLogo.Show(ViewLogo, X, Y);
        }

        /// <summary>
        /// Zoom stays active until the next left release, which ViewLogo_LButtonUp turns back to
        /// Scroll.
        /// </summary>
        private void MenuMagnify_Click(object sender, EventArgs e)
        {
            ViewLogo.MouseTool = "Zoom";
        }

        private void MenuShowWholeImage_Click(object sender, EventArgs e)
        {
            ViewLogo.FitImageToWindow();
        }

        /// <summary>
        /// Uses the same factor as the toolbar's ZoomIn case, so menu and toolbar zoom steps match.
        /// </summary>
        private void MenuZoomIn_Click(object sender, EventArgs e)
        {
            ViewLogo.ScalingFactor = (float)(ViewLogo.ScalingFactor * 1.4142d);
        }

        private void MenuZoomOut_Click(object sender, EventArgs e)
        {
            ViewLogo.ScalingFactor = (float)(ViewLogo.ScalingFactor / 1.4142d);
        }
    }
}
