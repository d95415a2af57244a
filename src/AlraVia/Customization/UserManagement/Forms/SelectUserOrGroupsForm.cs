/*
 * Dialog for picking directory users or groups by typing names separated by the separator
 * character. Check Names and OK run a pass that trims each name and looks it up in the directory.
 * The lookup uses the current domain and object types, which live in the location/object
 * controller. Names that resolve are rewritten in bold underline as "domain\name(type)" and
 * collected in ValidUsers. Names that don't resolve are deleted, after a correction dialog when
 * the pass is interactive. Advanced runs a silent pass, opens a search dialog, and appends the new
 * principals it returns.
 */
namespace AlraVia.Customization.UserManagement.Forms
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for SelectUserOrGroupsForm.
	/// </summary>
	public class SelectUserOrGroupsForm : Form
	{
		/// <summary>
		/// Help topic opened by F1; helpButton_Click repeats both literals, so a change here must
		/// be made there too.
		/// </summary>
		private const string helpContext = @"hhelp\rfselusergroup.htm";
		private const string helpFile = @"cc-cgd-en.chm";

		private Label label3;
		private RichTextBox richTextBox1;
		private Button okButton;
		private Button cancelButton;
		private Button checkNamesButton;
		private IContainer components;

		/// <summary>
		/// Null when the parameterless constructor is used; the Directory property then falls back
		/// to the service's current directory.
		/// </summary>
		private UserManagementDirectory directory;
		private ToolTip toolTip1;
		private SelectLocationAndObjectController selectLocationAndObjectController;
		private Button advancedBbutton;
		private Button helpButton;
		/// <summary>
		/// Principals from the last check pass plus any added through Advanced; null when the last
		/// pass resolved nothing.
		/// </summary>
		private Principal[] validUsers;

		private Button objectTypeButton;
		private TextBox objectTypeTextBox;
		private Label label1;
		private Button locationsButten;
		private TextBox locationTextBox;
		private Label label2;
		/// <summary>
		/// Users splits only on the first character of this string, while AddNewValidUser inserts
		/// the whole string.
		/// </summary>
		public static string separatorCharacter = ";";
		private string clientele;

		public SelectUserOrGroupsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because the controller is built from the buttons
			// and text boxes created there.
			InitializeComponentEx(null);
			initHelpProvider();
		}

		public SelectUserOrGroupsForm(UserManagementDirectory directory)
		{
			// Assigned before InitializeComponentEx, which hands this field (not its parameter) to
			// the controller.
			this.directory = directory;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeComponentEx(directory);
			initHelpProvider();
		}

		/// <summary>
		/// setup the appropriate help topic
		/// </summary>
		private void initHelpProvider()
		{
			HelpProvider helpProv = new HelpProvider();
			if(helpProv != null)
			{
				helpProv.HelpNamespace = helpFile;
				helpProv.SetHelpNavigator(this, HelpNavigator.Topic);
				helpProv.SetHelpKeyword(this, helpContext);

			}
		}

		
		/// <summary>
		/// Lazily falls back to UserManagementService.CurrentDirectory and caches it; the
		/// controller only ever receives the raw field.
		/// </summary>
		public UserManagementDirectory Directory
		{
			get
			{
				if(directory == null)
				{
					directory = UserManagementService.CurrentDirectory;
				}
				return directory;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				this.Font.Dispose();
				this.richTextBox1.SelectionFont.Dispose();
			}
			base.Dispose(disposing);
		}

		#region InitializeComponent
		/// <summary>
		/// The controller and any other code that doesn't have to be part
		/// of the designed form.
		/// </summary>
		private void InitializeComponentEx(
			UserManagementDirectory currentDirectory)
		{
			//Object type controller:
			this.selectLocationAndObjectController = new 
				SelectLocationAndObjectController(this.objectTypeButton,
				this.locationsButten, this.objectTypeTextBox, 
				this.locationTextBox);

			this.selectLocationAndObjectController.Directory = this.directory;

			this.Font = new Font(SystemInformation.MenuFont,
				FontStyle.Regular);
			this.ActiveControl = this.richTextBox1;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectUserOrGroupsForm));
			this.label3 = new System.Windows.Forms.Label();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.checkNamesButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.advancedBbutton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.objectTypeButton = new System.Windows.Forms.Button();
			this.objectTypeTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.locationsButten = new System.Windows.Forms.Button();
			this.locationTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(16, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "Enter the user or group name:";
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.richTextBox1.Location = new System.Drawing.Point(16, 120);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(304, 137);
			this.richTextBox1.TabIndex = 7;
			this.richTextBox1.Text = "";
			this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.okButton.Enabled = false;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(184, 265);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 10;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(264, 265);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 11;
			this.cancelButton.Text = "Cancel";
			// 
			// checkNamesButton
			// 
			this.checkNamesButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.checkNamesButton.Enabled = false;
			this.checkNamesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkNamesButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkNamesButton.Location = new System.Drawing.Point(328, 120);
			this.checkNamesButton.Name = "checkNamesButton";
			this.checkNamesButton.Size = new System.Drawing.Size(96, 23);
			this.checkNamesButton.TabIndex = 8;
			this.checkNamesButton.Text = "&Check Names";
			this.checkNamesButton.Click += new System.EventHandler(this.checkNamesButton_Click);
			// 
			// advancedBbutton
			// 
			this.advancedBbutton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.advancedBbutton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.advancedBbutton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.advancedBbutton.Location = new System.Drawing.Point(16, 265);
			this.advancedBbutton.Name = "advancedBbutton";
			this.advancedBbutton.Size = new System.Drawing.Size(75, 23);
			this.advancedBbutton.TabIndex = 9;
			this.advancedBbutton.Text = "&Advanced...";
			this.advancedBbutton.Click += new System.EventHandler(this.advanced_Click);
			// 
			// helpButton
			// 
			this.helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.helpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.helpButton.Location = new System.Drawing.Point(344, 265);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(75, 23);
			this.helpButton.TabIndex = 12;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// objectTypeButton
			// 
			this.objectTypeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.objectTypeButton.Enabled = false;
			this.objectTypeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.objectTypeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.objectTypeButton.Location = new System.Drawing.Point(328, 24);
			this.objectTypeButton.Name = "objectTypeButton";
			this.objectTypeButton.Size = new System.Drawing.Size(96, 23);
			this.objectTypeButton.TabIndex = 2;
			this.objectTypeButton.Text = "&Object Types...";
			// 
			// objectTypeTextBox
			// 
			this.objectTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.objectTypeTextBox.Enabled = false;
			this.objectTypeTextBox.Location = new System.Drawing.Point(16, 24);
			this.objectTypeTextBox.Name = "objectTypeTextBox";
			this.objectTypeTextBox.Size = new System.Drawing.Size(304, 20);
			this.objectTypeTextBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select this object type:";
			// 
			// locationsButten
			// 
			this.locationsButten.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.locationsButten.Enabled = false;
			this.locationsButten.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.locationsButten.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.locationsButten.Location = new System.Drawing.Point(328, 72);
			this.locationsButten.Name = "locationsButten";
			this.locationsButten.Size = new System.Drawing.Size(96, 23);
			this.locationsButten.TabIndex = 5;
			this.locationsButten.Text = "&Domain...";
			// 
			// locationTextBox
			// 
			this.locationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.locationTextBox.Enabled = false;
			this.locationTextBox.Location = new System.Drawing.Point(16, 72);
			this.locationTextBox.Name = "locationTextBox";
			this.locationTextBox.Size = new System.Drawing.Size(304, 20);
			this.locationTextBox.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(16, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "From this domain:";
			// 
			// SelectUserOrGroupsForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(432, 294);
			this.Controls.Add(this.objectTypeButton);
			this.Controls.Add(this.objectTypeTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.locationsButten);
			this.Controls.Add(this.locationTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.advancedBbutton);
			this.Controls.Add(this.checkNamesButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.label3);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(350, 300);
			this.Name = "SelectUserOrGroupsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Users or Groups";
			this.Load += new System.EventHandler(this.SelectUserOrGroupsForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		
		}
		#endregion

		private void label4_Click(object sender, System.EventArgs e)
		{
		
		}

		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			// Any non-empty text enables both buttons, even text that is only separators or
			// spaces.
			this.okButton.Enabled = (richTextBox1.Text != string.Empty);
			this.checkNamesButton.Enabled = (richTextBox1.Text != string.Empty);

			int pos = this.richTextBox1.SelectionStart;
			int len = this.richTextBox1.SelectionLength;

		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// An interactive pass returns Cancel only when the user cancels a correction dialog;
			// the form then stays open. Otherwise the form closes with OK if at least one
			// principal resolved, and with Cancel if none did.
			DialogResult crap =this.OnCheckButtenClicked(true);

			if(crap==DialogResult.OK)
			{
				if(this.ValidUsers != null)
				{

					DialogResult = DialogResult.OK;
				}
				else
				{
					DialogResult = DialogResult.Cancel;
				}
				this.Close();
			}
		}
		
		/// <summary>
		/// ORs the style into the selection's current style; after ApplyFontStyle(Bold), passing
		/// Underline gives Bold|Underline.
		/// </summary>
		private void ApplyAdditionalFontStyle(FontStyle style)
		{
			Font font = this.richTextBox1.SelectionFont;
			FontStyle myStyle = font.Style;
			
			myStyle |= style;
			this.richTextBox1.SelectionFont = new 
				Font(font.FontFamily,font.Size,myStyle);
		}
		/// <summary>
		/// Replaces the selection's style outright instead of adding to it.
		/// </summary>
		private void ApplyFontStyle(FontStyle style)
		{
			Font font = this.richTextBox1.SelectionFont;
			FontStyle myStyle = font.Style;

			myStyle = style;
			this.richTextBox1.SelectionFont = new 
				Font(font.FontFamily,font.Size,myStyle);         
		}

		/// <summary>
		/// Italicises the first match at or after pos and resets the following character to
		/// regular. Returns the index just past that character, or pos+1 when there is no match.
		/// </summary>
		private int MarkInvalid(int pos, string text)
		{
			int index = this.richTextBox1.Find(text,pos, RichTextBoxFinds.None);
			if (index >=0)
			{            
				this.richTextBox1.Select(index,text.Length);
				this.ApplyFontStyle(FontStyle.Italic);
                
				this.richTextBox1.Select(index + text.Length,1);
				this.ApplyFontStyle(FontStyle.Regular);
                
                
				return index+text.Length + 1;                                    
                
			}
			return pos+1;
		}
		/// <summary>
		/// Deletes the first match at or after pos, then deletes from pos through the next comma,
		/// if one is found. Returns pos unchanged because the remaining text has shifted left onto
		/// it.
		/// </summary>
		private int RemoveInvalid(int pos, string text)
		{
			int index = this.richTextBox1.Find(text,pos, RichTextBoxFinds.None);
			if (index >=0)
			{            
				this.richTextBox1.Select(index,text.Length);
				this.richTextBox1.SelectedText="" ;

				index = this.richTextBox1.Find(",",
					pos,RichTextBoxFinds.None);
				if(index >= pos)
				{
					int len = index - pos + 1;
					this.richTextBox1.Select(pos,len); // text + separator if any
					this.richTextBox1.SelectedText = "";
				}
				return pos;
			}
			return pos+1;
		}

		/// <summary>
		/// Appends "; " to non-empty text, or a single space to empty text, then replaces that
		/// space with the principal. Example: "a\b(User)" is 9 characters, so the space lands at
		/// index 10, where textLength++ points.
		/// </summary>
		private void AddNewValidUser(Principal newValidUser)
		{
			int textLength = richTextBox1.TextLength;

			if(textLength > 0)
			{
				textLength++;
				richTextBox1.Text = richTextBox1.Text + 
					SelectUserOrGroupsForm.separatorCharacter + 
					" ";		
			}
			else
			{
				richTextBox1.Text +=  " ";
			}
			string validUserTextRep = newValidUser.Domain + @"\" + 
				newValidUser.Name + "(" + 
				newValidUser.DisplayNamePrincipalType +")";
			this.ReplaceValid(textLength," ",validUserTextRep);
		}

		/// <summary>
		/// Replaces the first match at or after pos with newText, formats it bold and underlined,
		/// and resets the next character to regular. Returns the index past newText plus one,
		/// skipping the separator. Example: "bob; amy" with "bob" replaced by an 11-character name
		/// returns 12, so the search for "amy" starts there.
		/// </summary>
		private int ReplaceValid(int pos, string text, string newText)
		{
			int index = this.richTextBox1.Find(text,pos, RichTextBoxFinds.None);
			if (index >=0)
			{            
				this.richTextBox1.Select(index,text.Length);
				this.richTextBox1.SelectedText = newText ;

				this.richTextBox1.Select(index,newText.Length);
				this.ApplyFontStyle(FontStyle.Bold);
				this.ApplyAdditionalFontStyle(FontStyle.Underline);
                
				this.richTextBox1.Select(index + newText.Length,1);
				this.ApplyFontStyle(FontStyle.Regular);
                
				return index+newText.Length + 1;                                    
                
			}
			return pos+1;
		}
		private void checkNamesButton_Click(object sender, System.EventArgs e)
		{
			this.OnCheckButtenClicked(true);
		}


		private DialogResult OnCheckButtenClicked(bool Interactive)
		{

			// Cleared on every pass, so a pass that resolves nothing leaves ValidUsers null.
			ValidUsers = null;
			
			ArrayList validUserList = new ArrayList();

			// Advances after each name, so a name typed twice matches its next occurrence rather
			// than the one already replaced.
			int pos = 0;
			foreach(string rawUserName in this.Users)
			{
				// Each entry is searched in the box with its surrounding spaces removed.
				string userName = rawUserName.Trim();
				if(!userName.Equals(""))
				{
					Principal valid = Directory.
						CheckUserOrGroup(userName,
						this.DefaultDomain,this.ObjectTypes);

					if(valid == null)
					{
						if(Interactive)
						{

							CorrectObjectForm correctForm = new 
								CorrectObjectForm(this.Directory,
								this.DefaultDomain,this.ObjectTypes,userName);
							correctForm.AllowSelectObjectTypes = 
								this.AllowSelectObjectTypes;
							// Reshown while the user presses OK without obtaining a principal;
							// choosing Remove exits with the name still unresolved.
							while(correctForm.ShowDialog() ==
								DialogResult.OK  
								&& correctForm.CorrectedPrincipal == null)
							{
								if(correctForm.CorrectDialogResult == 
									CorrectDialogResult.Remove)
								{
									valid = null;
									break;
								}
							}
							
							// Copies the dialog's final domain and object types back, so later
							// names in this same pass are looked up with them.
							selectLocationAndObjectController.CurrentObjectTypes
								= correctForm.CurrentObjectTypes;
							selectLocationAndObjectController.CurrentLocation
								= correctForm.CurrentLocation;

										
							if(correctForm.
								CorrectDialogResult == CorrectDialogResult.OK)
							{
								valid = correctForm.CorrectedPrincipal;	

							}
							else if(correctForm.
								CorrectDialogResult == 
								CorrectDialogResult.Cancel)
							{
								// Aborts the pass; validUsers stays null because it is only filled
								// after the loop, but text already rewritten stays rewritten.
								return DialogResult.Cancel;	
							}
						}

					}
					if(valid != null)
					{
						// Re-wraps the returned principal as a Group or User, according to its
						// flags.
						if(valid.IsGroup)
						{
							valid = new Group(valid);
						}
						if(valid.IsUser)
						{
							valid = new User(valid);
						}
						string validUserTextRep = valid.Domain + @"\" + 
							valid.Name + "(" + valid.DisplayNamePrincipalType +")";						
						pos = 	this.ReplaceValid(pos,userName,validUserTextRep);
						validUserList.Add(valid);

					}
					else
					{

						pos = this.RemoveInvalid(pos,userName);

					}
				}
			}
			// The array is built only when something resolved; otherwise validUsers keeps the null
			// set at the start.
			if(validUserList.Count > 0)
			{
				this.validUsers = new Principal[validUserList.Count];
				int index = 0;
				foreach(Principal p in validUserList)
				{
					this.validUsers[index++] = p;
				}

			}
			
			return DialogResult.OK;
		}

		public string Clientele
		{
			set
			{
				this.clientele = value;
			}

			get
			{
				return this.clientele;
			}

		}

		private void objectTypesButton_Click(object sender, System.EventArgs e)
		{
		}

		private void advanced_Click(object sender, System.EventArgs e)
		{
			// A silent pass with no correction dialogs, so validUsers matches the current text
			// before merging; unresolved names are deleted.
			this.OnCheckButtenClicked(false);

			SearchUserOrGroupForm searchForm = new
				SearchUserOrGroupForm(
				this.Directory,this.DefaultDomain,
				this.ObjectTypes);

			searchForm.AllowSelectObjectTypes = this.AllowSelectObjectTypes;

			DialogResult dialogResult = searchForm.ShowDialog();

			selectLocationAndObjectController.CurrentObjectTypes = searchForm.CurrentObjectTypes;
			selectLocationAndObjectController.CurrentLocation = searchForm.CurrentLocation;

			if(dialogResult == DialogResult.OK)
			{
				ArrayList addedPrincipals = new ArrayList();
				foreach(Principal p in searchForm.SelectedPrincipals)
				{
					bool isDupli = false;
					// Treats null as empty, so the duplicate scan and the array merge below both
					// work.
					if(this.validUsers == null)
					{
						validUsers = new Principal[0];
					}

					foreach(Principal validPrincipal in this.validUsers)
					{
						// Duplicates are detected by Identifier against principals already
						// accepted.
						if(validPrincipal.Identifier.Equals(p.Identifier))
						{
							isDupli = true;
							break;
						}
					}
					if(!isDupli)
					{
						Directory[p.Domain][p] = p;
						addedPrincipals.Add(p);
					}
				}
				// Example: 2 existing plus 1 added gives a 3-element array, with the existing
				// principals first.
				Principal[] newValidUsers= new Principal[validUsers.Length +
					addedPrincipals.Count];

				validUsers.CopyTo(newValidUsers,0);
				addedPrincipals.CopyTo(newValidUsers,validUsers.Length);
				validUsers = newValidUsers;

				foreach(Principal p in addedPrincipals)
				{
					this.AddNewValidUser(p);
				}

			}

		}

		private void SelectUserOrGroupsForm_Load(object sender, System.EventArgs e)
		{
			
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(new System.Windows.Forms.Control(), @"cc-cgd-en.chm", @"hhelp\rfselusergroup.htm");
		}

		/// <summary>
		/// The domain and object types are stored only in the controller; check passes read them
		/// from there.
		/// </summary>
		public UserManagementDirectory.ObjectTypeInfo[] ObjectTypes
		{
			get
			{
				return this.selectLocationAndObjectController.
					CurrentObjectTypes;
		
			}
			set
			{
				this.selectLocationAndObjectController.
					CurrentObjectTypes = value;
		
			}
		}

		public string DefaultDomain
		{
			get
			{
				return this.selectLocationAndObjectController.CurrentLocation;
			}

			set
			{
				this.selectLocationAndObjectController.
					CurrentLocation = value;
			}
		}
		public Principal[] ValidUsers
		{
			get
			{
				return this.validUsers;
			}
			set
			{
				validUsers = value;
			}
		}

		public string[] Users
		{
			get
			{
				// Example: "bob; amy" yields "bob" and " amy"; the check pass trims each entry and
				// skips empty ones.
				return this.richTextBox1.Text.Split(SelectUserOrGroupsForm.separatorCharacter[0]);
			}
		}
		
		/// <summary>
		/// use this to hide/show the object type button
		/// </summary>
		public bool AllowSelectObjectTypes
		{
			// Maps directly to the object-type button's Enabled state; the value is passed on to
			// the correction and search dialogs.
			get
			{
				return this.objectTypeButton.Enabled;
			}
			set
			{
				this.objectTypeButton.Enabled = value;
			}
		}

	} // class
} // namespace
