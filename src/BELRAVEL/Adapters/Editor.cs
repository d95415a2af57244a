using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.GUI;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	/// <summary>
	/// Provides the editor for the BELRAVEL control. The editor is a simple
    /// text ctrl. A xp scroll bar is already implemented.
	/// </summary>
    public class Editor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Creates a new instance of the <see cref="Editor" /> class.
        /// </summary>
        /// <param name="field">A field</param>
        /// <param name="text">The text of this field to edit</param>
        /// <param name="font">The font used to render the text</param>
        public Editor(IField field, string text, System.Drawing.Font font)
        {
            //Load the designer controls
            InitializeComponent();

            // Set the title of the form
            if (field != null)
                this.Text = field.Caption;
            else
                this.Text = Lannevia.Version.Product.Name;

            // Set the font of the form
            this.Font = font;

            // Selecting all the text means the first keystroke replaces the whole value.
            EditCtrl.Text = text;
            EditCtrl.Focus();
            EditCtrl.SelectAll();

            // Load the form state object
            windowState = new FormState();
            // The saved state lives under the product's registry base. Loading the state raises
            // the event that positions the window near the cursor.
            windowState.Parent = (System.Windows.Forms.Form) this;
            windowState.RegistryPath = Lannevia.Version.Product.RegistryBase + "\\StandardAdapter\\EditorWindowState";
            windowState.LoadPositionEvent += new FormState.WindowStateDelegate(windowState_LoadStateEvent);

            EditCtrl.KeyDown += new KeyEventHandler(editctrl_KeyDown);
        }

        /// <summary>
        /// Provides the distance used to render the form left and above the position of the cursor.
        /// This property allows to changes this distance.
        /// </summary>
        public Size DistanceToCursor { get; set; } = new System.Drawing.Size( 10, 20 );
        
        /// <summary>
        /// Provides the text box object for modifying the text
        /// </summary>
        public RichTextBox EditCtrl { get; private set; }

        /// <summary>
        /// Take the text from the text box and return it
        /// </summary>
        /// <value>a string which represent the changed text from the text box</value>
        public string FieldText
        {
            get
            {
                return EditCtrl.Text;
            }
        }


        // handles a special enter key to commit the result
        private void editctrl_KeyDown(object sender, KeyEventArgs e) 
        {
            // Ctrl+Enter falls through to the rich text box as a normal line break. Marking plain
            // Enter as handled keeps it from inserting a newline into the committed text.
            if ( e.KeyCode == Keys.Return && ! e.Control ) 
            {

                this.DialogResult = DialogResult.OK;

                this.Close();

                e.Handled = true;
            }

            // Escape closes with Cancel, so callers must check DialogResult before reading
            // FieldText.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;

                this.Close();
            }
        }

        private readonly FormState windowState;

        private void windowState_LoadStateEvent(object sender, Microsoft.Win32.RegistryKey key)
        {
            // The window is placed at the cursor plus the distance. For example, a cursor at (100,
            // 700) with distance (10, 20) gives (110, 720).
            Point pp = Control.MousePosition;
            Size ds = DistanceToCursor;

            pp.Offset(ds.Width, ds.Height);

            // Find out the appropriate monitor to use by using the working area of the screen under the cursor
            Rectangle dsp = Screen.FromPoint(Control.MousePosition).WorkingArea;

            // Check if we are right of the max working area limit and adjust if necessary
            if (pp.X + this.Width > dsp.Right)
            {
                // The right edge is clamped to the working area; the left edge is not checked.
                pp.X = dsp.Right - this.Width;
            }

            // Check if we are below the max working area limit and adjust if necessary
            if (pp.Y + this.Height > dsp.Bottom)
            {
                // The window flips above the cursor instead of clamping. With a height of 118, 720
                // becomes 720 - 118 - 20 = 582, so the bottom edge lands on the cursor row.
                pp.Y = pp.Y - this.Height - ds.Height;
            }

            // Set the editor to the new position
            Location = pp;
        }
        
        /// <summary>
        /// Dispose the rich text box
        /// </summary>
        /// <param name="disposing">indicates if the object is being disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The components field is never assigned, so this only disposes when a designer
            // container is added.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Needed from CF 2.0 to compile.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Initialises the editor control
        /// </summary>
        private void InitializeComponent()
        {
            this.EditCtrl = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // editctrl
            // 
            this.EditCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EditCtrl.Location = new System.Drawing.Point(0, 0);
            this.EditCtrl.Name = "editctrl";
            this.EditCtrl.Size = new System.Drawing.Size(584, 118);
            this.EditCtrl.TabIndex = 0;
            this.EditCtrl.Text = "";
            // 
            // Editor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(584, 118);
            this.Controls.Add(this.EditCtrl);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Editor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
