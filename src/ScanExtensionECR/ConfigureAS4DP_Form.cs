/*
 * Shows an administrator the incoming AS and Notif host and port values for the AS4 document
 * pipeline next to the station's current ones, and lets them choose which values to sync. The
 * parameterized constructor puts the new values into read-only text boxes. It attaches each old
 * value as the tooltip of a marker icon, shows that icon where the two values differ, and restores
 * each checkbox from a stored admin preference through AS4DP. On OK, the checkbox states are saved
 * back as preferences and passed as DpSyncOptions, together with the new config, to
 * AS4DP.UpdateDpConfig.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace ScanExtensionECR
{
    //adjust the application settings of the scan station AND adjust the connection of the scan station to the AS4 document pipeline
    public class ConfigureAS4DP_Form : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label m_label_AS_protocol;

        private System.Windows.Forms.Label m_label_AS_port;
        private System.Windows.Forms.Label m_label_AS_host;
        private System.Windows.Forms.Label m_label_NOTIFY_protocol;

        private System.Windows.Forms.Label m_label_NOTIFY_PORT;
        private System.Windows.Forms.Label m_label_NOTIFY_host;

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox m_textBox_AS_host_NEW;
        private System.Windows.Forms.TextBox m_textBox_AS_port_NEW;
        private System.Windows.Forms.ComboBox m_combo_AS_protocol_NEW;
        private System.Windows.Forms.TextBox m_textBox_Notif_host_NEW;
        private System.Windows.Forms.TextBox m_textBox_Notif_port_NEW;
        private System.Windows.Forms.ComboBox m_combo_Notif_protocol_NEW;
        /// <summary>
        /// Marker next to a new AS host value; its tooltip carries the old value, and the
        /// constructor shows it only when old and new differ.
        /// </summary>
        private System.Windows.Forms.PictureBox m_icon_AS_host_OLD;
        private System.Windows.Forms.ToolTip toolTip_CurrentValue;
        /// <summary>
        /// Checked means this value is included in the sync; the state is loaded from and saved to
        /// an admin preference.
        /// </summary>
        private System.Windows.Forms.CheckBox m_checkbox_AS_host_NEW;
        private System.Windows.Forms.CheckBox m_checkbox_AS_port_NEW;
        private System.Windows.Forms.PictureBox m_icon_AS_port_OLD;
        private System.Windows.Forms.CheckBox m_checkbox_AS_protocol_NEW;
        private System.Windows.Forms.PictureBox m_icon_AS_protocol_OLD;
        private System.Windows.Forms.CheckBox m_checkbox_Notif_host_NEW;
        private System.Windows.Forms.PictureBox m_icon_Notif_host_OLD;
        private System.Windows.Forms.CheckBox m_checkbox_Notif_port_NEW;
        private System.Windows.Forms.PictureBox m_icon_Notif_port_OLD;
        private System.Windows.Forms.CheckBox m_checkbox_Notif_protocol_NEW;
        private System.Windows.Forms.PictureBox m_icon_Notif_protocol_OLD;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.GroupBox groupBoxAS;
        private System.Windows.Forms.GroupBox groupBoxNS;

        /// <summary>
        /// The new set supplies the displayed values and is what OK passes to UpdateDpConfig; the
        /// old set only feeds the tooltips and the change markers.
        /// </summary>
        public AsConfigParams  m_asConfigNew, m_asConfigOld;

        /// <summary>
        /// Owns the tooltip component, so disposing it in Dispose also releases the tooltip.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Used both for the admin preferences and for applying the config; only the parameterized
        /// constructor assigns it.
        /// </summary>
        AS4DP m_as4dp;

        /// <summary>
        /// Builds the controls only and leaves the config fields and m_as4dp unassigned.
        /// </summary>
        public ConfigureAS4DP_Form()
        {
            InitializeComponent();
        }


        public ConfigureAS4DP_Form(ref AS4DP dp, AsConfigParams configNew, AsConfigParams configOld)
        {
            InitializeComponent();
			
			m_asConfigNew = configNew;
			m_asConfigOld = configOld;
			// The reference is stored, so later preference and update calls act on the caller's
			// AS4DP instance.
			m_as4dp = dp;
			 
			// fill the text fields for NEW config
			m_textBox_AS_host_NEW.Text = m_asConfigNew.sAlHost;
			m_textBox_AS_port_NEW.Text = m_asConfigNew.sAlPort;
			
			m_textBox_Notif_host_NEW.Text = m_asConfigNew.sNotifHost;
			m_textBox_Notif_port_NEW.Text = m_asConfigNew.sNotifPort;
			
			string toolTipText = "";
			// If the 'ToolTip_CurrentValue' is empty or not set in the string table, toolTip_CurrentValue.ToolTipTitle will not be changed.
            // The default title will appear.
            toolTipText = Nordaza.Clients.CommonLibrary.StringTable.GetString("ToolTip_CurrentValue");
			if (!string.IsNullOrEmpty(toolTipText))
			{
				toolTip_CurrentValue.ToolTipTitle = toolTipText;
			}

			// These tooltips replace the ones set from resources in InitializeComponent.
			toolTip_CurrentValue.SetToolTip(m_icon_AS_host_OLD, m_asConfigOld.sAlHost);
			toolTip_CurrentValue.SetToolTip(m_icon_AS_port_OLD, m_asConfigOld.sAlPort);
			toolTip_CurrentValue.SetToolTip(m_icon_Notif_host_OLD, m_asConfigOld.sNotifHost);
			toolTip_CurrentValue.SetToolTip(m_icon_Notif_port_OLD, m_asConfigOld.sNotifPort);

			// mark changed settings
			if (String.Compare(m_asConfigNew.sAlHost, m_asConfigOld.sAlHost) != 0)
				m_icon_AS_host_OLD.Visible = true; 
			// String.Compare with two strings is case-sensitive, so a port or host differing only
			// in letter case still counts as changed.
			if (String.Compare(m_asConfigNew.sAlPort, m_asConfigOld.sAlPort) != 0)
				m_icon_AS_port_OLD.Visible = true; 
			if (String.Compare(m_asConfigNew.sNotifHost, m_asConfigOld.sNotifHost) != 0)
				m_icon_Notif_host_OLD.Visible = true; 
			if (String.Compare(m_asConfigNew.sNotifPort, m_asConfigOld.sNotifPort) != 0)
				m_icon_Notif_port_OLD.Visible = true; 
				                         
			// get stored admin preferences about which settings shall be sync with new values
			// from pipeline when restarting the station
			m_checkbox_AS_host_NEW.Checked = m_as4dp.LoadAdminPreference(AS4DP.sRegSyncAsHost);
		    // These loaded values override the checked default set by the designer.
		    m_checkbox_AS_port_NEW.Checked = m_as4dp.LoadAdminPreference(AS4DP.sRegSyncAsPort);
			m_checkbox_Notif_host_NEW.Checked = m_as4dp.LoadAdminPreference(AS4DP.sRegSyncNotifHost);
			m_checkbox_Notif_port_NEW.Checked = m_as4dp.LoadAdminPreference(AS4DP.sRegSyncNotifPort);

		}

       
        // save admin selections and update the application settings
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            //store admin selections
			m_as4dp.StoreAdminPreference(AS4DP.sRegSyncAsHost, m_checkbox_AS_host_NEW.Checked);
			// Preferences are written before the update, so they persist even when UpdateDpConfig
			// throws.
			m_as4dp.StoreAdminPreference(AS4DP.sRegSyncAsPort, m_checkbox_AS_port_NEW.Checked );
			m_as4dp.StoreAdminPreference(AS4DP.sRegSyncNotifHost, m_checkbox_Notif_host_NEW.Checked );
			m_as4dp.StoreAdminPreference(AS4DP.sRegSyncNotifPort, m_checkbox_Notif_port_NEW.Checked );
			
            //update station settings
			DpSyncOptions syncOptions = new DpSyncOptions();

			// Each flag mirrors its checkbox, for example an unchecked Notif port gives bNotifPort
			// false.
			syncOptions.bAsHost = m_checkbox_AS_host_NEW.Checked;
			syncOptions.bAsPort = m_checkbox_AS_port_NEW.Checked;
			syncOptions.bNotifHost = m_checkbox_Notif_host_NEW.Checked;
			syncOptions.bNotifPort = m_checkbox_Notif_port_NEW.Checked;

            try
            {
                m_as4dp.UpdateDpConfig(m_asConfigNew, syncOptions);
            }
            catch (Exception ex)
            {
                // The first argument is the message and the second is the trace category.
                Trace.WriteLine("failed to update the DP config: " + ex.Message, "2.LOGSEV");

                Trace.WriteLine("displaying error message to scan operator", "4.LOGSEV");
                MessageBox.Show(ex.Message, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                // buttonOK carries DialogResult.OK from the designer; this overrides it so the
                // caller sees Cancel after a failed update.
                this.DialogResult = DialogResult.Cancel;
            }
            // Runs on both paths, so the dialog closes even after an error.
            this.Close();
        }


        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // buttonCancel already has DialogResult.Cancel from the designer, so the caller sees
            // Cancel.
            this.Close();
        }


        private void ConfigureAS4DP_Form_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            // Opens the HTML help topic with this fixed id, with the form as owner; the event
            // arguments are not used.
            Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.Help(this, 193078u);
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            // Passes null for the event arguments, which the handler ignores.
            ConfigureAS4DP_Form_HelpRequested(sender, null);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureAS4DP_Form));
			this.m_label_AS_protocol = new System.Windows.Forms.Label();
			this.m_label_AS_port = new System.Windows.Forms.Label();
			this.m_label_AS_host = new System.Windows.Forms.Label();
			this.m_label_NOTIFY_protocol = new System.Windows.Forms.Label();
			this.m_label_NOTIFY_PORT = new System.Windows.Forms.Label();
			this.m_label_NOTIFY_host = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.m_textBox_AS_host_NEW = new System.Windows.Forms.TextBox();
			this.m_textBox_AS_port_NEW = new System.Windows.Forms.TextBox();
			this.m_combo_AS_protocol_NEW = new System.Windows.Forms.ComboBox();
			this.m_textBox_Notif_host_NEW = new System.Windows.Forms.TextBox();
			this.m_textBox_Notif_port_NEW = new System.Windows.Forms.TextBox();
			this.m_combo_Notif_protocol_NEW = new System.Windows.Forms.ComboBox();
			this.m_icon_AS_host_OLD = new System.Windows.Forms.PictureBox();
			this.toolTip_CurrentValue = new System.Windows.Forms.ToolTip(this.components);
			this.m_icon_AS_port_OLD = new System.Windows.Forms.PictureBox();
			this.m_icon_AS_protocol_OLD = new System.Windows.Forms.PictureBox();
			this.m_icon_Notif_host_OLD = new System.Windows.Forms.PictureBox();
			this.m_icon_Notif_port_OLD = new System.Windows.Forms.PictureBox();
			this.m_icon_Notif_protocol_OLD = new System.Windows.Forms.PictureBox();
			this.m_checkbox_AS_host_NEW = new System.Windows.Forms.CheckBox();
			this.m_checkbox_AS_port_NEW = new System.Windows.Forms.CheckBox();
			this.m_checkbox_AS_protocol_NEW = new System.Windows.Forms.CheckBox();
			this.m_checkbox_Notif_host_NEW = new System.Windows.Forms.CheckBox();
			this.m_checkbox_Notif_port_NEW = new System.Windows.Forms.CheckBox();
			this.m_checkbox_Notif_protocol_NEW = new System.Windows.Forms.CheckBox();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxAS = new System.Windows.Forms.GroupBox();
			this.groupBoxNS = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_host_OLD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_port_OLD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_protocol_OLD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_host_OLD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_port_OLD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_protocol_OLD)).BeginInit();
			this.groupBoxAS.SuspendLayout();
			this.groupBoxNS.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_label_AS_protocol
			// 
			this.m_label_AS_protocol.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_AS_protocol, "m_label_AS_protocol");
			this.m_label_AS_protocol.Name = "m_label_AS_protocol";
			// 
			// m_label_AS_port
			// 
			this.m_label_AS_port.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_AS_port, "m_label_AS_port");
			this.m_label_AS_port.Name = "m_label_AS_port";
			// 
			// m_label_AS_host
			// 
			this.m_label_AS_host.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_AS_host, "m_label_AS_host");
			this.m_label_AS_host.Name = "m_label_AS_host";
			// 
			// m_label_NOTIFY_protocol
			// 
			this.m_label_NOTIFY_protocol.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_NOTIFY_protocol, "m_label_NOTIFY_protocol");
			this.m_label_NOTIFY_protocol.Name = "m_label_NOTIFY_protocol";
			// 
			// m_label_NOTIFY_PORT
			// 
			this.m_label_NOTIFY_PORT.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_NOTIFY_PORT, "m_label_NOTIFY_PORT");
			this.m_label_NOTIFY_PORT.Name = "m_label_NOTIFY_PORT";
			// 
			// m_label_NOTIFY_host
			// 
			this.m_label_NOTIFY_host.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_label_NOTIFY_host, "m_label_NOTIFY_host");
			this.m_label_NOTIFY_host.Name = "m_label_NOTIFY_host";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// m_textBox_AS_host_NEW
			// 
			resources.ApplyResources(this.m_textBox_AS_host_NEW, "m_textBox_AS_host_NEW");
			this.m_textBox_AS_host_NEW.Name = "m_textBox_AS_host_NEW";
			this.m_textBox_AS_host_NEW.ReadOnly = true;
			// 
			// m_textBox_AS_port_NEW
			// 
			resources.ApplyResources(this.m_textBox_AS_port_NEW, "m_textBox_AS_port_NEW");
			this.m_textBox_AS_port_NEW.Name = "m_textBox_AS_port_NEW";
			this.m_textBox_AS_port_NEW.ReadOnly = true;
			// 
			// m_combo_AS_protocol_NEW
			// 
			this.m_combo_AS_protocol_NEW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_combo_AS_protocol_NEW.FormattingEnabled = true;
			resources.ApplyResources(this.m_combo_AS_protocol_NEW, "m_combo_AS_protocol_NEW");
			this.m_combo_AS_protocol_NEW.Name = "m_combo_AS_protocol_NEW";
			// 
			// m_textBox_Notif_host_NEW
			// 
			resources.ApplyResources(this.m_textBox_Notif_host_NEW, "m_textBox_Notif_host_NEW");
			this.m_textBox_Notif_host_NEW.Name = "m_textBox_Notif_host_NEW";
			this.m_textBox_Notif_host_NEW.ReadOnly = true;
			// 
			// m_textBox_Notif_port_NEW
			// 
			resources.ApplyResources(this.m_textBox_Notif_port_NEW, "m_textBox_Notif_port_NEW");
			this.m_textBox_Notif_port_NEW.Name = "m_textBox_Notif_port_NEW";
			this.m_textBox_Notif_port_NEW.ReadOnly = true;
			// 
			// m_combo_Notif_protocol_NEW
			// 
			this.m_combo_Notif_protocol_NEW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_combo_Notif_protocol_NEW.FormattingEnabled = true;
			resources.ApplyResources(this.m_combo_Notif_protocol_NEW, "m_combo_Notif_protocol_NEW");
			this.m_combo_Notif_protocol_NEW.Name = "m_combo_Notif_protocol_NEW";
			// 
			// m_icon_AS_host_OLD
			// 
			resources.ApplyResources(this.m_icon_AS_host_OLD, "m_icon_AS_host_OLD");
			this.m_icon_AS_host_OLD.Name = "m_icon_AS_host_OLD";
			this.m_icon_AS_host_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_AS_host_OLD, resources.GetString("m_icon_AS_host_OLD.ToolTip"));
			this.toolTip_CurrentValue.ToolTipTitle = "Current value:";
			// 
			// m_icon_AS_port_OLD
			// 
			resources.ApplyResources(this.m_icon_AS_port_OLD, "m_icon_AS_port_OLD");
			this.m_icon_AS_port_OLD.Name = "m_icon_AS_port_OLD";
			this.m_icon_AS_port_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_AS_port_OLD, resources.GetString("m_icon_AS_port_OLD.ToolTip"));
			// 
			// m_icon_AS_protocol_OLD
			// 
			resources.ApplyResources(this.m_icon_AS_protocol_OLD, "m_icon_AS_protocol_OLD");
			this.m_icon_AS_protocol_OLD.Name = "m_icon_AS_protocol_OLD";
			this.m_icon_AS_protocol_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_AS_protocol_OLD, resources.GetString("m_icon_AS_protocol_OLD.ToolTip"));
			// 
			// m_icon_Notif_host_OLD
			// 
			resources.ApplyResources(this.m_icon_Notif_host_OLD, "m_icon_Notif_host_OLD");
			this.m_icon_Notif_host_OLD.Name = "m_icon_Notif_host_OLD";
			this.m_icon_Notif_host_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_Notif_host_OLD, resources.GetString("m_icon_Notif_host_OLD.ToolTip"));
			// 
			// m_icon_Notif_port_OLD
			// 
			resources.ApplyResources(this.m_icon_Notif_port_OLD, "m_icon_Notif_port_OLD");
			this.m_icon_Notif_port_OLD.Name = "m_icon_Notif_port_OLD";
			this.m_icon_Notif_port_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_Notif_port_OLD, resources.GetString("m_icon_Notif_port_OLD.ToolTip"));
			// 
			// m_icon_Notif_protocol_OLD
			// 
			resources.ApplyResources(this.m_icon_Notif_protocol_OLD, "m_icon_Notif_protocol_OLD");
			this.m_icon_Notif_protocol_OLD.Name = "m_icon_Notif_protocol_OLD";
			this.m_icon_Notif_protocol_OLD.TabStop = false;
			this.toolTip_CurrentValue.SetToolTip(this.m_icon_Notif_protocol_OLD, resources.GetString("m_icon_Notif_protocol_OLD.ToolTip"));
			// 
			// m_checkbox_AS_host_NEW
			// 
			resources.ApplyResources(this.m_checkbox_AS_host_NEW, "m_checkbox_AS_host_NEW");
			this.m_checkbox_AS_host_NEW.Checked = true;
			this.m_checkbox_AS_host_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_AS_host_NEW.Name = "m_checkbox_AS_host_NEW";
			this.m_checkbox_AS_host_NEW.UseVisualStyleBackColor = true;
			// 
			// m_checkbox_AS_port_NEW
			// 
			resources.ApplyResources(this.m_checkbox_AS_port_NEW, "m_checkbox_AS_port_NEW");
			this.m_checkbox_AS_port_NEW.Checked = true;
			this.m_checkbox_AS_port_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_AS_port_NEW.Name = "m_checkbox_AS_port_NEW";
			this.m_checkbox_AS_port_NEW.UseVisualStyleBackColor = true;
			// 
			// m_checkbox_AS_protocol_NEW
			// 
			resources.ApplyResources(this.m_checkbox_AS_protocol_NEW, "m_checkbox_AS_protocol_NEW");
			this.m_checkbox_AS_protocol_NEW.Checked = true;
			this.m_checkbox_AS_protocol_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_AS_protocol_NEW.Name = "m_checkbox_AS_protocol_NEW";
			this.m_checkbox_AS_protocol_NEW.UseVisualStyleBackColor = true;
			// 
			// m_checkbox_Notif_host_NEW
			// 
			resources.ApplyResources(this.m_checkbox_Notif_host_NEW, "m_checkbox_Notif_host_NEW");
			this.m_checkbox_Notif_host_NEW.Checked = true;
			this.m_checkbox_Notif_host_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_Notif_host_NEW.Name = "m_checkbox_Notif_host_NEW";
			this.m_checkbox_Notif_host_NEW.UseVisualStyleBackColor = true;
			// 
			// m_checkbox_Notif_port_NEW
			// 
			resources.ApplyResources(this.m_checkbox_Notif_port_NEW, "m_checkbox_Notif_port_NEW");
			this.m_checkbox_Notif_port_NEW.Checked = true;
			this.m_checkbox_Notif_port_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_Notif_port_NEW.Name = "m_checkbox_Notif_port_NEW";
			this.m_checkbox_Notif_port_NEW.UseVisualStyleBackColor = true;
			// 
			// m_checkbox_Notif_protocol_NEW
			// 
			resources.ApplyResources(this.m_checkbox_Notif_protocol_NEW, "m_checkbox_Notif_protocol_NEW");
			this.m_checkbox_Notif_protocol_NEW.Checked = true;
			this.m_checkbox_Notif_protocol_NEW.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_checkbox_Notif_protocol_NEW.Name = "m_checkbox_Notif_protocol_NEW";
			this.m_checkbox_Notif_protocol_NEW.UseVisualStyleBackColor = true;
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// groupBoxAS
			// 
			this.groupBoxAS.Controls.Add(this.m_checkbox_AS_protocol_NEW);
			this.groupBoxAS.Controls.Add(this.m_icon_AS_protocol_OLD);
			this.groupBoxAS.Controls.Add(this.m_checkbox_AS_port_NEW);
			this.groupBoxAS.Controls.Add(this.m_icon_AS_port_OLD);
			this.groupBoxAS.Controls.Add(this.m_checkbox_AS_host_NEW);
			this.groupBoxAS.Controls.Add(this.m_icon_AS_host_OLD);
			this.groupBoxAS.Controls.Add(this.m_combo_AS_protocol_NEW);
			this.groupBoxAS.Controls.Add(this.m_textBox_AS_port_NEW);
			this.groupBoxAS.Controls.Add(this.m_textBox_AS_host_NEW);
			this.groupBoxAS.Controls.Add(this.m_label_AS_protocol);
			this.groupBoxAS.Controls.Add(this.m_label_AS_port);
			this.groupBoxAS.Controls.Add(this.m_label_AS_host);
			resources.ApplyResources(this.groupBoxAS, "groupBoxAS");
			this.groupBoxAS.Name = "groupBoxAS";
			this.groupBoxAS.TabStop = false;
			// 
			// groupBoxNS
			// 
			this.groupBoxNS.Controls.Add(this.m_checkbox_Notif_protocol_NEW);
			this.groupBoxNS.Controls.Add(this.m_icon_Notif_protocol_OLD);
			this.groupBoxNS.Controls.Add(this.m_checkbox_Notif_port_NEW);
			this.groupBoxNS.Controls.Add(this.m_icon_Notif_port_OLD);
			this.groupBoxNS.Controls.Add(this.m_checkbox_Notif_host_NEW);
			this.groupBoxNS.Controls.Add(this.m_icon_Notif_host_OLD);
			this.groupBoxNS.Controls.Add(this.m_combo_Notif_protocol_NEW);
			this.groupBoxNS.Controls.Add(this.m_textBox_Notif_port_NEW);
			this.groupBoxNS.Controls.Add(this.m_textBox_Notif_host_NEW);
			this.groupBoxNS.Controls.Add(this.m_label_NOTIFY_protocol);
			this.groupBoxNS.Controls.Add(this.m_label_NOTIFY_PORT);
			this.groupBoxNS.Controls.Add(this.m_label_NOTIFY_host);
			resources.ApplyResources(this.groupBoxNS, "groupBoxNS");
			this.groupBoxNS.Name = "groupBoxNS";
			this.groupBoxNS.TabStop = false;
			// 
			// ConfigureAS4DP_Form
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.groupBoxNS);
			this.Controls.Add(this.groupBoxAS);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigureAS4DP_Form";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConfigureAS4DP_Form_HelpRequested);
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_host_OLD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_port_OLD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_AS_protocol_OLD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_host_OLD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_port_OLD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icon_Notif_protocol_OLD)).EndInit();
			this.groupBoxAS.ResumeLayout(false);
			this.groupBoxAS.PerformLayout();
			this.groupBoxNS.ResumeLayout(false);
			this.groupBoxNS.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
