/*
 * Edits a SharePointSettings object through a WinForms control: the login mode, user name,
 * password, target list and folder hierarchy mode. Assigning Settings fills the controls and
 * builds four hierarchy editors in the combo box. After that, the control events write each edit
 * straight back into the same settings object. Reading Settings first lets the selected hierarchy
 * editor save its values into the Hierarchy member. Passwords pass through the optional
 * DoEncryption and DoDecryption delegates, so the stored value may be the encrypted form while the
 * text box holds plain text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Modules.Common;

namespace DrabeTix.SharePoint.Adapter
{
	/*!	\class SharePointSettingsUC
		\ingroup	SharePointAdapter
		\brief	User control for settings of SharePoint
	 */
	public partial class SharePointSettingsUC : UserControl
	{
		#region Variables

		/// <summary>
		/// SharePoint settings object.
		/// </summary>
		protected SharePointSettings sharePointSettings = new SharePointSettings();

		/// <summary>
		/// Hold SharePoint list & meta.
		/// </summary>
		protected ListInformation list = new ListInformation();

		/// <summary>
		/// flag indicates whether we want to show the folder hierarchy selection
		/// </summary>
		private Boolean showHierarchy = true;

		/// <summary>
		/// Filter for SharePoint lists and libraries.
		/// </summary>
		ListFormat[] filter = new ListFormat[] { ListFormat.CustomList, ListFormat.DocumentLibrary, ListFormat.XmlFormLibrary };

		#endregion

		public delegate string DecryptDelegate(string val);

		public delegate string EncryptDelegate(string val);

		/// <summary>
		/// These hooks are optional; while DoEncryption is null the password is stored as typed,
		/// and while DoDecryption is null the stored value is shown as is.
		/// </summary>
		public EncryptDelegate DoEncryption;

		public DecryptDelegate DoDecryption;

		#region C'tor & GetSettings

		/// <summary>
		/// C'tor
		/// </summary>
		public SharePointSettingsUC()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// returns the height of this user control when the hierarchy is hidden
		/// </summary>
		public int HeightWithoutHierarchy
		{
			get
			{
				// The hierarchy group box is the lowest section, so its top edge is the height
				// that leaves it out.
				return this.groupBoxHierarchy.Top;
			}
		}

		/// <summary>
		/// Sets/gets filter for SharePoint lists and libraries.
		/// </summary>
		public ListFormat[] Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		/// <summary>
		/// returns the settings from this user control
		/// </summary>
		public SharePointSettings Settings
		{
			get
			{
				// Skipped when the section is hidden or nothing is selected, which leaves
				// Hierarchy as it stands.
				if ( showHierarchy && this.cbHierarchies.SelectedItem != null )
				{
					ComboData item = this.cbHierarchies.SelectedItem as ComboData;
					// Each combo item wraps one of the hierarchy editor controls built in the
					// setter, and these are expected to implement IHierarchyConfigure.
					IHierarchyConfigure x = (item as ComboData).UserControlRef as IHierarchyConfigure;
					x.SaveSettingsTo( this.sharePointSettings.Hierarchy );
				}

				return this.sharePointSettings;
			}

			set
			{
				this.sharePointSettings = value;

				// Setting the text boxes fires their TextChanged handlers, which write the values
				// back; for the password, this stores DoEncryption of the decrypted text.
				this.txtName.Text = this.sharePointSettings.User;

				if (DoDecryption != null)
				{
					this.txtPassword.Text = DoDecryption(this.sharePointSettings.Password);
				}
				else
				{
					this.txtPassword.Text = this.sharePointSettings.Password;
				}
				
				// Checking a radio button runs its CheckedChanged handler, which enables or
				// disables the name and password boxes.
				this.RBtLoginCurrentUser.Checked = this.sharePointSettings.LoginWithCurrentUser;
				this.RBtLoginCustomUser.Checked = !this.sharePointSettings.LoginWithCurrentUser;

				if ( this.sharePointSettings.List != null )
				{
					this.txtSourceList.Text = this.sharePointSettings.List.ToString();
					this.list = this.sharePointSettings.List;
				}
			
					// The editors are rebuilt on every assignment, and each is initialised from
					// the same Hierarchy object.
					HierarchyDisabledUC hierarchyDisabledUC = new HierarchyDisabledUC();
					HierarchyByDayUC hierarchyByDayUC = new HierarchyByDayUC();
					HierarchyByCapacityUC hierarchyByCapacityUC = new HierarchyByCapacityUC();
					HierarchyByYearMonthDayUC hierarchyByYearMonthDayUC = new HierarchyByYearMonthDayUC();

					hierarchyDisabledUC.Init( this.sharePointSettings.Hierarchy );
					hierarchyByDayUC.Init( this.sharePointSettings.Hierarchy );
					hierarchyByCapacityUC.Init( this.sharePointSettings.Hierarchy );
					hierarchyByYearMonthDayUC.Init( this.sharePointSettings.Hierarchy );

					this.cbHierarchies.Items.Clear();
					this.cbHierarchies.Items.Add( new ComboData( hierarchyDisabledUC ) );
					this.cbHierarchies.Items.Add( new ComboData( hierarchyByDayUC ) );
					this.cbHierarchies.Items.Add( new ComboData( hierarchyByCapacityUC ) );
					this.cbHierarchies.Items.Add( new ComboData( hierarchyByYearMonthDayUC ) );

					// select the entry in the combobox that matches the mode
					if ( this.sharePointSettings.Hierarchy == null )
					{
						// Hierarchy must exist before SelectedIndex changes, because the selection
						// handler writes the mode through Settings.Hierarchy.
						this.sharePointSettings.Hierarchy = new HierarchySettings();
						this.cbHierarchies.SelectedIndex = 0;
					}
					else
					{
						foreach (object item in this.cbHierarchies.Items)
						{
							ComboData cItem = item as ComboData;
							// If several items match, the last one stays selected; if none
							// matches, no item is selected.
							if ( cItem.ResponsibleMode == this.sharePointSettings.Hierarchy.Mode )
							{
								this.cbHierarchies.SelectedItem = cItem;
							}
						}
					}			
			}
		}

		/// <summary>
		/// get or set (before initializing the uc) the flag whether to show the hierarchy section
		/// </summary>
		public Boolean ShowHierarchy
		{
			get
			{
				return showHierarchy;
			}

			set
			{
				showHierarchy = value;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Control load event. Shows or hides the hierarchy section.
		/// </summary>
		/// <param name="sender">sender object.</param>
		/// <param name="e">event arguments.</param>
		private void SharePointSettingsUC_Load( object sender, EventArgs e )
		{
			this.groupBoxHierarchy.Visible = this.showHierarchy;
			this.lbHierarchy.Visible = this.showHierarchy;
			this.hierarchyPanel.Visible = this.showHierarchy;
			this.cbHierarchies.Visible = this.showHierarchy;
			if ( !this.showHierarchy )
			{
				// Cuts the control off at the hierarchy group, matching HeightWithoutHierarchy.
				this.Height = this.groupBoxHierarchy.Top;
			}
		}

		private void RBtLoginCurrentUser_CheckedChanged( object sender, EventArgs e )
		{
			// The name and password can be edited only while the custom user login is chosen.
			this.txtName.Enabled = !this.RBtLoginCurrentUser.Checked;
			this.txtPassword.Enabled = !this.RBtLoginCurrentUser.Checked;
			this.sharePointSettings.LoginWithCurrentUser = this.RBtLoginCurrentUser.Checked;
		}

		private void RBtLoginCustomUser_CheckedChanged( object sender, EventArgs e )
		{
			this.txtName.Enabled = !this.RBtLoginCurrentUser.Checked;
			this.txtPassword.Enabled = !this.RBtLoginCurrentUser.Checked;
			this.sharePointSettings.LoginWithCurrentUser = !this.RBtLoginCustomUser.Checked;
		}

		private void btnSelectSharepointFolder_Click( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			SelectSharePointListDialog dlg = null;
			if ( this.sharePointSettings.LoginWithCurrentUser )
			{
				// With the current login the dialog gets no credentials; otherwise it gets the
				// stored user and the plain text from the password box, not the stored and
				// possibly encrypted value.
				dlg = new SelectSharePointListDialog( this.filter );
			}
			else
			{
				dlg = new SelectSharePointListDialog( this.filter, this.sharePointSettings.User, this.txtPassword.Text );
			}
			
			// Lets the dialog start at the list chosen so far.
			dlg.StartupItemInformation = this.list;
			
			Cursor.Current = Cursors.Default;

			DialogResult result = dlg.ShowDialog();
			// Cancelling, or confirming without a selection, leaves the list and settings
			// unchanged.
			if ( result == DialogResult.OK && dlg.SelectedItemInformation != null )
			{
				this.list = dlg.SelectedItemInformation;
				this.txtSourceList.Text = list.ToString();
				this.sharePointSettings.List = this.list;
			}
		}

		private void cbHierarchies_SelectedIndexChanged( object sender, EventArgs e )
		{
			ComboData cItem = this.cbHierarchies.SelectedItem as ComboData;
			this.hierarchyPanel.Controls.Clear();

			if ( cItem != null )
			{
				this.hierarchyPanel.Controls.Add( cItem.UserControlRef );
				// Reading Settings here also saves the newly shown editor's values into Hierarchy
				// before the mode is set.
				this.Settings.Hierarchy.Mode = cItem.ResponsibleMode;
				( cItem.UserControlRef ).Dock = DockStyle.Fill;
				( cItem.UserControlRef ).Show();
			}
			else
			{
				// With no selection, the hierarchy settings are reset to a fresh instance.
				sharePointSettings.Hierarchy = new HierarchySettings();
			}
		}

		private void txtName_TextChanged( object sender, EventArgs e )
		{
			this.sharePointSettings.User = this.txtName.Text;
		}

		private void txtPassword_TextChanged( object sender, EventArgs e )
		{
			if (DoEncryption != null)
			{
				this.sharePointSettings.Password = DoEncryption(this.txtPassword.Text);
			}
			else
			{
				this.sharePointSettings.Password = this.txtPassword.Text;
			}
		}
		#endregion
	}
}
