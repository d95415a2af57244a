/*
 * Edits application settings in a modal dialog whose visible options depend on the role. The
 * constructor fills the language list and lays out labels, the caller sets Role before the other
 * properties, and the Shown handler clears the change flags. Color results stay in flags until OK,
 * while a changed database connection is saved at once. OK applies the chosen culture for users
 * and stores colors through ProjectManager; a tab-key substitute is captured by the text box
 * handlers.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using DrabeTix.Localization;
using DalmeVia.Common;

#endregion

namespace Lorvidex
{
    #region Class ShellSettingsDialog

    /// <summary>
    /// ShellSettingsDialog.
    /// </summary>
    public partial class ShellSettingsDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// Set by the language combo's selection handler, which can already fire when the
        /// constructor preselects the current culture; the Shown handler therefore clears it.
        /// </summary>
        private bool cultureChanged;
        private bool colorChanged;
        /// <summary>
        /// Whether the color dialog last ended in the reset state; Shown starts it at true and
        /// button1_Click overwrites it after an OK from that dialog.
        /// </summary>
        private bool defaultColor;
        /// <summary>
        /// False until Role is set to Role.User; ClickToSubmit and the OK handler branch on it.
        /// </summary>
        private bool user;
        /// <summary>
        /// Key captured as tab substitute; Keys.None means none is set.
        /// </summary>
        private Keys pressedKey;
        /// <summary>
        /// Guards textBox1_TextChanged against the TextChanged it raises itself when it rewrites
        /// the text.
        /// </summary>
        private bool iamchanging;
        private CultureManager cultureManager = CultureManager.Instance;
        private List<Keys> ignore = new List<Keys> { Keys.ControlKey, Keys.ShiftKey, Keys.Escape, Keys.Alt };

        #endregion Private Fields

        #region Constructors (1)

        /// <summary>
        /// Creates a new ShellSettingsDialog object.
        /// </summary>
        public ShellSettingsDialog()
        {
            this.InitializeComponent();
            this.groupBox1.Enabled = true;
            this.groupBox2.Enabled = true;
            this.Shown += new EventHandler(this.ShellSettingsDialog_Shown);

            foreach (CultureInfo culture in this.cultureManager.AvailableCultures)
            {
                // Items are CultureInfo objects shown by their NativeName, so buttonOK_Click can
                // cast SelectedItem straight back to CultureInfo.
                this.cmb_Language.Items.Add(culture);
            }
            this.cmb_Language.DisplayMember = "NativeName";
            this.cmb_Language.SelectedIndexChanged += new EventHandler(this.cb_SelectedIndexChanged);
            this.cmb_Language.SelectedItem = this.cultureManager.CurrentCulture;

            this.label2.SizeChanged += new EventHandler(this.label2_SizeChanged);
            this.label1.SizeChanged += new EventHandler(this.label1_SizeChanged);
            this.MouseLeave += new EventHandler(this.ShellSettingsDialog_MouseLeave);
            // The size handlers ignore their arguments, so calling them with null applies the
            // initial layout before any label resizes.
            this.label1_SizeChanged(null, null);
            this.label2_SizeChanged(null, null);

            bool projectInUse = false;
            // One used project is enough to disable the database connection button; the loop stops
            // at the first.
            foreach (ProjectDescriptor descriptor in ProjectManager.Instance.ProjectDescriptors)
            {
                if (descriptor.IsUsed())
                {
                    projectInUse = true;
                    break;
                }
            }
            if (projectInUse)
            {
                this.button2.Enabled = false;
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Sets the role and shows the matching options.
        /// </summary>
        public Role Role
        {
            set
            {
                // Every role other than Role.User gets groupBox1 with the database button; users
                // get groupBox2 with language and polling options and an auto-sized color button.
                this.user = value == Role.User;
                if (!this.user)
                {
                    this.groupBox2.Visible = false;
                    this.groupBox1.Visible = true;
                    this.button2.Visible = true;
                    return;
                }
                this.groupBox2.Visible = true;
                this.groupBox1.Visible = false;
                this.button2.Visible = false;
                this.button1.AutoSize = true;
                this.button1.Invalidate();
            }
        }

        /// <summary>
        /// Gets/sets the click to submit option.
        /// </summary>
        public bool ClickToSubmit
        {
            get
            {
                // Reads a different check box per role, so Role must be set first or the value
                // goes to the non-user box.
                if (this.user)
                {
                    return this.cbClickToSubmitV.Checked;
                }
                return this.cbCliclToSubmitC.Checked;
            }
            set
            {
                if (this.user)
                {
                    this.cbClickToSubmitV.Checked = value;
                    return;
                }
                this.cbCliclToSubmitC.Checked = value;
            }
        }

        /// <summary>
        /// Gets/sets the SAP validation option.
        /// </summary>
        public bool SAPValiInCust
        {
            get { return this.cbSAPValiInCust.Checked; }
            set { this.cbSAPValiInCust.Checked = value; }
        }

        /// <summary>
        /// Gets/sets the polling option; the check box shows the inverted value.
        /// </summary>
        public bool DeactivatePolling
        {
            // Inverted: a checked box means polling stays on, so DeactivatePolling returns false.
            get { return !this.cbDeactivatePolling.Checked; }
            set { this.cbDeactivatePolling.Checked = !value; }
        }

        /// <summary>
        /// Gets/sets the key that acts as tab key.
        /// </summary>
        public Keys TabKey
        {
            get { return this.pressedKey; }
            set
            {
                this.pressedKey = value;
                // Setting Text raises TextChanged, which rewrites the same key name. Unchecking
                // cbTabKey calls back into this setter with Keys.None; the box is then already
                // unchecked, so no further event fires.
                this.textBox1.Text = this.pressedKey.ToString();
                if (this.pressedKey == Keys.None)
                {
                    this.cbTabKey.Checked = false;
                    return;
                }
                this.cbTabKey.Checked = true;
            }
        }

        #endregion Properties

        #region GUI Events

        private void label1_SizeChanged(object sender, EventArgs e)
        {
            // Places the text box 18 pixels right of label1 and shrinks it by any overlap to keep
            // its right edge. Example: a label at 10 with width 100 gives left 128, and a box at
            // 120 with width 200 becomes 192 wide at 128. The box never widens, so a narrower
            // label moves it left and shortens it.
            int left = this.label1.Left + this.label1.Width + 18;
            int width = this.textBox1.Width;
            if (left > this.textBox1.Left)
            {
                width -= left - this.textBox1.Left;
            }
            this.textBox1.Width = width;
            this.textBox1.Left = left;
        }

        private void label2_SizeChanged(object sender, EventArgs e)
        {
            // Same placement rule as label1_SizeChanged, applied to the language combo after
            // label2.
            int left = this.label2.Left + this.label2.Width + 18;
            int width = this.cmb_Language.Width;
            if (left > this.cmb_Language.Left)
            {
                width -= left - this.cmb_Language.Left;
            }
            this.cmb_Language.Width = width;
            this.cmb_Language.Left = left;
        }

        private void ShellSettingsDialog_MouseLeave(object sender, EventArgs e)
        {
            // Turns tool tips off when the pointer really left the form, and keeps them on when
            // MouseLeave came from moving onto a child control. border is the frame width of both
            // sides together and caption the title height: a 400 by 300 form with a 384 by 262
            // client area gives border 16 and caption 300 - 262 - 8 = 30.
            Point mousePosition = Control.MousePosition;
            int right = this.Location.X + this.Width;
            int bottom = this.Location.Y + this.Height;
            int border = this.Width - this.ClientRectangle.Width;
            int caption = this.Height - this.ClientRectangle.Height - border / 2;
            if (mousePosition.X < this.Location.X + border
                || mousePosition.Y < this.Location.Y + caption
                || mousePosition.X > right - border
                || mousePosition.Y > bottom - border)
            {
                this.toolTip1.Active = false;
                return;
            }
            this.toolTip1.Active = true;
        }

        private void ShellSettingsDialog_Shown(object sender, EventArgs e)
        {
            // Flags are reset here so that events raised while the constructor and the caller
            // prepared the controls do not count as user changes.
            this.cultureChanged = false;
            this.colorChanged = false;
            this.defaultColor = true;
            // The constructor enables groupBox2 and nothing shown here disables it, so focus goes
            // to the SAP check box.
            if (this.groupBox2.Enabled)
            {
                this.cbSAPValiInCust.Focus();
                return;
            }
            this.cmb_Language.Focus();
        }

        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.cultureChanged = true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The culture is applied only in the user role, where the language combo is visible;
            // the RestartApp message is shown before the culture is stored.
            if (this.user && this.cultureChanged)
            {
                MessageBox.Show(Lorvidex.Properties.Resources.RestartApp, Lorvidex.Properties.Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.cultureManager.CurrentCulture = (CultureInfo)this.cmb_Language.SelectedItem;
            }
            if (this.colorChanged)
            {
                // defaultColor picks between restoring defaults and saving the edited colors;
                // GroupColorChanged is raised either way.
                if (this.defaultColor)
                {
                    ProjectManager.Instance.SetDefaultFieldGroupColor(true);
                }
                else
                {
                    ProjectManager.Instance.SaveCurrentFieldGroupColors(true);
                }
                ProjectManager.Instance.GroupColorChanged = true;
            }
            // Setting DialogResult closes the modal dialog; buttonOK has no DialogResult of its
            // own.
            this.DialogResult = DialogResult.OK;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ColorizeFieldGroups colorDialog = new ColorizeFieldGroups();
            // The colors are written into the fetched dictionary only after OK; storing them
            // through ProjectManager waits for buttonOK_Click, driven by the copied flags.
            Dictionary<BusinessFieldGroup, Color> groupColors = ProjectManager.Instance.GroupColors;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                groupColors[BusinessFieldGroup.Vendor] = colorDialog.ColorControl.VendorGroupColor;
                groupColors[BusinessFieldGroup.Recipient] = colorDialog.ColorControl.CompanyCodeGroupColor;
                groupColors[BusinessFieldGroup.Amount] = colorDialog.ColorControl.AmountGroupColor;
                groupColors[BusinessFieldGroup.Table] = colorDialog.ColorControl.TableGroupColor;
                groupColors[BusinessFieldGroup.Standard] = colorDialog.ColorControl.StandardGroupColor;
                groupColors[BusinessFieldGroup.SelectedOk] = colorDialog.ColorControl.SelectedFieldOkColor;
                groupColors[BusinessFieldGroup.SelectedError] = colorDialog.ColorControl.SelectedFieldErrorColor;
                groupColors[BusinessFieldGroup.SelectedRow] = colorDialog.ColorControl.SelectedTableRowColor;
                groupColors[BusinessFieldGroup.Shipto] = colorDialog.ColorControl.ShipToGroupColor;
                groupColors[BusinessFieldGroup.Remitto] = colorDialog.ColorControl.RemitToGroupColor;
                // Cancelling the child dialog leaves both flags untouched.
                this.colorChanged = colorDialog.ColorControl.ColorChanged;
                this.defaultColor = colorDialog.ColorControl.DefaultColor;
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            SqlConnectionDialog connectionDialog = new SqlConnectionDialog();
            connectionDialog.ConnectionString = ProjectManager.Instance.DatabaseConnectionNoCheck.ConnectionString;
            SecureString previousConnectionString = connectionDialog.ConnectionString;
            // Saves only when the dialog returns OK and its ConnectionString property no longer
            // yields the same object that was assigned.
            if (connectionDialog.ShowDialog(this) == DialogResult.OK
                && !object.ReferenceEquals(connectionDialog.ConnectionString, previousConnectionString))
            {
                // Writes the default connection first, then builds a DatabaseConnection from the
                // builder's fields for ProjectManager.
                new DefaultDatabaseConnection { ConnectionString = connectionDialog.ConnectionString }.Save();
                DatabaseConnection connection = new DatabaseConnection { IntegratedSecurity = connectionDialog.SqlConnectionStringBuilder.IntegratedSecurity };
                if (!connection.IntegratedSecurity)
                {
                    connection.User = connectionDialog.SqlConnectionStringBuilder.UserID;
                    using (SecString secString = new SecString())
                    {
                        secString.String = connectionDialog.SqlConnectionStringBuilder.Password;
                        connection.Password = secString.SecureString;
                    }
                }
                SqlConnectionStringBuilder builder = connectionDialog.SqlConnectionStringBuilder;
                connection.Database = builder.InitialCatalog;
                // DataSource is split at the backslash: server\instance gives Server server and
                // Instance instance, a plain name gives only Server. Split returns at least one
                // element, so Server is always set.
                string[] dataSource = connectionDialog.SqlConnectionStringBuilder.DataSource.Split('\\');
                if (dataSource.Length > 1)
                {
                    connection.Instance = dataSource[1];
                }
                if (dataSource.Length != 0)
                {
                    connection.Server = dataSource[0];
                }
                connection.Encrypt = builder.Encrypt;

                // The new connection goes to ProjectManager and the database manager first, then
                // its fields are copied onto DatabaseConnectionNoCheck before ProjectManager.Save
                // persists it.
                ProjectManager.Instance.SetInternalDatabaseConnection(connection);
                ProjectManager.Instance.DatabaseManager.Init(connection);
                ProjectManager.Instance.DatabaseConnectionNoCheck.IntegratedSecurity = connection.IntegratedSecurity;
                if (!connection.IntegratedSecurity)
                {
                    ProjectManager.Instance.DatabaseConnectionNoCheck.User = connection.User;
                    ProjectManager.Instance.DatabaseConnectionNoCheck.Password = connection.Password;
                }
                ProjectManager.Instance.DatabaseConnectionNoCheck.Database = connection.Database;
                ProjectManager.Instance.DatabaseConnectionNoCheck.Instance = connection.Instance;
                ProjectManager.Instance.DatabaseConnectionNoCheck.Server = connection.Server;
                ProjectManager.Instance.Save();
            }
        }

        private void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Key codes below 31 (such as Tab, Enter, Shift, Control, Alt and Escape) and 91 to 93
            // (the Windows and Apps keys) are not captured.
            if (e.KeyValue < 31 || (e.KeyValue >= 91 && e.KeyValue <= 93))
            {
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                this.pressedKey = Keys.None;
            }
            else
            {
                this.pressedKey = e.KeyCode;
            }
            // Appending a space raises TextChanged, whose handler replaces the text with the key
            // name; pressing F5 shows F5, Delete shows None.
            this.textBox1.Text = this.textBox1.Text + " ";
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Any text typed into the box, not only the appended space, is overwritten with the
            // captured key name.
            if (!this.iamchanging)
            {
                this.iamchanging = true;
                this.textBox1.Text = this.pressedKey.ToString();
                this.iamchanging = false;
            }
        }

        private void cbTabKey_CheckedChanged(object sender, EventArgs e)
        {
            // Checking enables and focuses the box for capture; unchecking disables it and clears
            // the key through TabKey.
            if (this.cbTabKey.Checked)
            {
                this.textBox1.Enabled = true;
                this.textBox1.Focus();
                return;
            }
            this.textBox1.Enabled = false;
            this.TabKey = Keys.None;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Shows the tab key help on the text box for 10000 ms, independent of the 50000 ms
            // delays configured for hovering.
            this.toolTip1.Show(Lorvidex.Properties.Resources.TabKeyToolTip, this.textBox1, 10000);
        }

        #endregion GUI Events
    }

    #endregion Class ShellSettingsDialog
}
