/*
 * A text box with a drop-down list that narrows to the items whose text starts with the typed
 * text, ignoring case, and extends the typed text to the longest prefix the remaining items share.
 * Each user edit in the inner text box runs UpdateDropDownItems. When the text shrank or changed
 * its start, the list is rebuilt from allItems; when it grew, the current list is filtered; after
 * that the text is autocompleted or trimmed. When this class writes the text itself it sets
 * textupdatePending, so the resulting TextChanged does not start that update again. When exactly
 * one item equals the text, or the popup reports a choice, OnItemSelected stores the selection,
 * refills the popup with all items and raises ItemSelected.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Act.Design.AutoCompleteComboBox
{
	/// <summary>
	/// Summary description for AutoCompleteComboBox.
	/// </summary>
    public class AutoCompleteComboBox : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label bkColorLabel;
        private System.Windows.Forms.TextBox textBox;
        private System.Windows.Forms.Label dropdownButton;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Popup that shows the filtered items; it is built around textBox, and its ItemSelected
        /// event is handled by DropdownListBoxForm_ItemSelected.
        /// </summary>
        DropdownListBoxForm dropdownListBoxForm;
        /// <summary>
        /// Lowercased text as it stood at the end of the last UpdateDropDownItems run. Comparing it
        /// with the new text tells whether the user typed more or deleted. It is null after Items
        /// is set and "" after the text was emptied.
        /// </summary>
        private string lastMatch;
        private bool lastKeyWasBackspace;
        /// <summary>
        /// Drawn by dropdownButton_Paint: Flat while the popup was opened with the button, set back
        /// to Normal by HideDropDownForm.
        /// </summary>
        private ButtonState dropdownButtonState = ButtonState.Normal;
        /// <summary>
        /// True while this class writes textBox.Text itself, so textBox_TextChanged skips
        /// UpdateDropDownItems and no nested filtering or autocompletion runs. Each writer resets
        /// it in a finally block.
        /// </summary>
        private bool textupdatePending = false;
        /// <summary>
        /// Item last reported through OnItemSelected, cleared by every UpdateDropDownItems run that
        /// does not end with an empty text. DoAutoDecompletion uses it to decide how far to trim.
        /// </summary>
        private string selectedItem;

        /// <summary>
        /// Designer layout: the borderless text box and the combo button sit on a 3D panel over a
        /// window-coloured label that fills it.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox = new System.Windows.Forms.TextBox();
            this.panel = new System.Windows.Forms.Panel();
            this.dropdownButton = new System.Windows.Forms.Label();
            this.bkColorLabel = new System.Windows.Forms.Label();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Location = new System.Drawing.Point(1, 1);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(96, 13);
            this.textBox.TabIndex = 1;
            this.textBox.Text = "";
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.BackColor = System.Drawing.SystemColors.Control;
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.Controls.Add(this.dropdownButton);
            this.panel.Controls.Add(this.textBox);
            this.panel.Controls.Add(this.bkColorLabel);
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(121, 21);
            this.panel.TabIndex = 2;
            // 
            // dropdownButton
            // 
            this.dropdownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dropdownButton.Location = new System.Drawing.Point(100, 0);
            this.dropdownButton.Name = "dropdownButton";
            this.dropdownButton.Size = new System.Drawing.Size(17, 17);
            this.dropdownButton.TabIndex = 2;
            this.dropdownButton.Paint += new System.Windows.Forms.PaintEventHandler(this.dropdownButton_Paint);
            this.dropdownButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dropdownButton_MouseUp);
            this.dropdownButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dropdownButton_MouseDown);
            // 
            // bkColorLabel
            // 
            this.bkColorLabel.BackColor = System.Drawing.SystemColors.Window;
            this.bkColorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bkColorLabel.Location = new System.Drawing.Point(0, 0);
            this.bkColorLabel.Name = "bkColorLabel";
            this.bkColorLabel.Size = new System.Drawing.Size(117, 17);
            this.bkColorLabel.TabIndex = 0;
            // 
            // AutoCompleteComboBox
            // 
            this.Controls.Add(this.panel);
            this.Name = "AutoCompleteComboBox";
            this.Size = new System.Drawing.Size(121, 21);
            this.Load += new System.EventHandler(this.AutoCompleteComboBox_Load);
            this.SizeChanged += new System.EventHandler(this.AutoCompleteComboBox_SizeChanged);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Popup height in pixels, read by SizeDropDownForm and changed through DropDownHeight.
        /// </summary>
        int dropdownListBoxFormHeight = 200;
        /// <summary>
        /// Master item list; every rebuild of the popup starts from it.
        /// </summary>
        ArrayList allItems = new ArrayList();
        /// <summary>
        /// Lowercased strings of the items currently filtered out of the popup; DoAutoDecompletion
        /// trims the text until one of them matches again.
        /// </summary>
        ArrayList removedItems = new ArrayList();

        public AutoCompleteComboBox()
        {
            InitializeComponent();

            // The popup needs the inner text box, so it can only be created after
            // InitializeComponent.
            this.dropdownListBoxForm = new DropdownListBoxForm(this.textBox);
            this.dropdownListBoxForm.ItemSelected += new EventHandler(DropdownListBoxForm_ItemSelected);
            this.textBox.LostFocus += new EventHandler(TextBox_LostFocus);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose (disposing);
        }

        private void ViewDropDownForm()
        {
            // Location is in parent coordinates, so the point just below the control is converted
            // through Parent. For example, a control at (10, 20) with height 21 gives (10, 41) in
            // the parent before conversion to the screen. Parent must be set, so this only works
            // once the control is hosted.
            Point p = new Point(this.Location.X, this.Location.Y + this.Height);
            p = this.Parent.PointToScreen(p);
            this.dropdownListBoxForm.Location = p;
            this.dropdownListBoxForm.Show();
            this.dropdownListBoxForm.BringToFront();
        }

        private void HideDropDownForm()
        {
            this.dropdownListBoxForm.Hide();
            // Returns the button to its raised look; Invalidate makes dropdownButton_Paint redraw
            // it.
            this.dropdownButtonState = ButtonState.Normal;
            this.dropdownButton.Invalidate();
        }

        private void SizeDropDownForm()
        {
            // The popup width follows the control width; this runs on resize and whenever
            // DropDownHeight changes.
            this.dropdownListBoxForm.Size = new Size(this.Width, dropdownListBoxFormHeight);
        }


        /// <summary>
        /// doAutoCompletion is true only for user edits coming through textBox_TextChanged. The
        /// Text and Items setters pass false, so they filter the list without extending or trimming
        /// the text.
        /// </summary>
        private void UpdateDropDownItems(bool doAutoCompletion)
        {
            string text = this.textBox.Text.ToLower();

            // Empty text: the popup gets every item, and the early return skips the single-match
            // selection check at the end.
            if (text.Length == 0)
            {
                this.dropdownListBoxForm.Items.Clear();
                this.dropdownListBoxForm.Items.AddRange((object[])allItems.ToArray(typeof(object)));
                lastMatch = text.ToLower();
                removedItems = new ArrayList();
                selectedItem = null;
                return;
            }

            // Text got shorter than the last match or no longer starts with it, so earlier-removed
            // items may match again. The list is rebuilt from allItems.
            if (lastMatch != null && (lastMatch.Length > text.Length || !text.StartsWith(lastMatch)))
            {
                // Only a deletion (shorter text) during a user edit trims the text further. The
                // text is read again because DoAutoDecompletion may have changed it.
                if (doAutoCompletion && lastMatch.Length > text.Length)
                {
                    DoAutoDecompletion();
                    text = this.textBox.Text.ToLower();

                }

                // The list is rebuilt from allItems rather than from the current list because
                // deleted characters can make filtered-out items match again.
                removedItems = new ArrayList();

                this.dropdownListBoxForm.Items.Clear();
                foreach (object o in allItems)
                {
                    string cur = o.ToString().ToLower();

                    if (cur.StartsWith(text))
                    {
                        this.dropdownListBoxForm.Items.Add(o);
                    }
                    else
                    {
                        removedItems.Add(cur);
                    }
                }

            }//that's it for case 1 - decompletion.
            else
            {
                // Also entered on the first update after Items is set, when lastMatch is null.
                // When the text equals lastMatch, neither filtering nor recasing runs, but the
                // autocompletion below still does.
                if (lastMatch == null || lastMatch.Length < text.Length && text.StartsWith(lastMatch))
                {
                    //two cases: text was added to the positively matching set, or possibly all positives are matched away

                    //first remove whatever doesn't match
                    ArrayList itemsToBeRemoved = new ArrayList();
                    // The typed text only grows here, so filtering the current popup list is
                    // enough: no removed item can start matching again.
                    foreach (object item in this.dropdownListBoxForm.Items)
                    {
                        if (!item.ToString().ToLower().StartsWith(text))
                        {
                            itemsToBeRemoved.Add(item);
                        }
                    }

                    //move the items into the removed items
                    foreach (object item in itemsToBeRemoved)
                    {
                        removedItems.Add(item.ToString().ToLower());
                        this.dropdownListBoxForm.Items.Remove(item);
                    }

                    if (this.dropdownListBoxForm.Items.Count > 0)
                    {
                        //Now autocomplete the remaining items
                        //this text alteration causes a new event that will trigger a 
                        //recursive call... so use the textupdatePending flag!
                        try
                        {
                            this.textupdatePending = true;
                            // Replaces the typed text with the first item's own letters, so typing
                            // "ap" when the first item is "Apple" shows "Ap". The caret and
                            // selection are put back afterwards. Items are cast to string here.
                            string newText = ((string)this.dropdownListBoxForm.Items[0]).Substring(0, this.textBox.Text.Length);
                            if (this.textBox.Text != newText)
                            {
                                int sstart = this.textBox.SelectionStart;
                                int slen = this.textBox.SelectionLength;

                                this.textBox.Text = newText;

                                this.textBox.SelectionStart = sstart;
                                this.textBox.SelectionLength = slen;
                            }
                        }
                        finally
                        {
                            this.textupdatePending = false;
                        }
                    }

                }//that's it for the remove matches case

                if (doAutoCompletion)
                {
                    DoAutoCompletion();
                }
            }//end of else (ie, not the decompletion case)

            // Recorded after any autocompletion or trimming, so the next edit is compared with
            // what the box really shows.
            lastMatch = this.textBox.Text.ToLower();
            selectedItem = null;

            // A single remaining item that equals the text, ignoring case, counts as a selection.
            // For example, typing "ap" with only "Apple" left completes to "Apple" and selects it.
            if (this.dropdownListBoxForm.Items.Count == 1 && this.dropdownListBoxForm.Items[0].ToString().ToLower() == textBox.Text.ToLower())
            {
                OnItemSelected(new StringItemSelectedEventArgs(this.dropdownListBoxForm.Items[0].ToString()));
            }

        }//end of update items.

        /// <summary>
        /// Extends the text by the longest run of characters that every popup item shares beyond
        /// the current length, comparing in lowercase. Example: text "ap" with items "apple" and
        /// "apply" gives 'p' and then 'l', and stops at 'e' versus 'y'. The tail is "pl" and the
        /// text becomes "appl", taken from the first item. Returns true only when characters were
        /// added; it assumes every item already starts with the text.
        /// </summary>
        private bool DoAutoCompletion()
        {
            if (this.dropdownListBoxForm.Items.Count == 0)
                return false;

            string autocompleteTail = string.Empty;

            // Starts one position before the end of the text because the loop increments first.
            int curPos = this.textBox.Text.Length - 1;

            while (true)
            {
                curPos++;
                string cur = this.dropdownListBoxForm.Items[0].ToString().ToLower();
                // Stops at the end of the first item; the loop below stops at any item that is
                // shorter or differs at this position.
                if (cur.Length <= curPos)
                    break;
                Char curChar = cur[curPos];
                bool ok = true;
                foreach (object o in this.dropdownListBoxForm.Items)
                {
                    //check each item to see whether we have a match
                    cur = o.ToString().ToLower();
                    if (cur.Length <= curPos || cur[curPos] != curChar)
                    {
                        ok = false;
                        break;
                    }
                }
                if (!ok)
                    break;

                autocompleteTail += curChar;
            }

            if (autocompleteTail.Length > 0)
            {
                try
                {
                    this.textupdatePending = true;
                    int newLength = this.textBox.Text.Length + autocompleteTail.Length;
                    // The characters are taken from the first item, so the completed text keeps
                    // that item's casing; the caret then moves to the end.
                    this.textBox.Text = ((string)this.dropdownListBoxForm.Items[0]).Substring(0, newLength);
                    this.textBox.SelectionStart = this.textBox.Text.Length;
                }
                finally
                {
                    this.textupdatePending = false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// After a deletion, trims the text back to a prefix that again offers a choice. With a
        /// selected item it stops at the first prefix shared by at least two entries of allItems:
        /// with items "apple" and "apricot" and "apple" selected, "appl" trims to "app" and then to
        /// "ap". Without a selection it stops at the first prefix that some removed item starts
        /// with. If nothing stops it, the text shrinks to empty.
        /// </summary>
        private void DoAutoDecompletion()
        {
            string text = this.textBox.Text.ToLower();

            while (text.Length > 0)
            {
                if (this.selectedItem != null)
                {
                    int countThatMatch = 0;
                    foreach (object item in this.allItems)
                    {
                        if (((string)item).ToLower().StartsWith(text))
                        {
                            countThatMatch++;
                            // Two matches are enough to stop trimming, so counting ends early.
                            if (countThatMatch >= 2)
                                break;
                        }
                    }
                    if (countThatMatch < 2)
                    {
                        //we need to decomplete further - there is only one item that matches.
                        text = text.Substring(0, text.Length - 1);
                    }
                    else
                        break;

                }//end of case 1 - there is a selection
                else
                {
                    bool necessaryForARemovedItemToMatch = false;
                    // Example: removedItems holds "apricot" and the text is "appl". Neither "appl"
                    // nor "app" matches it, but "ap" does, so trimming stops there.
                    foreach (string removed in this.removedItems)
                    {
                        if (removed.StartsWith(text))
                        {
                            necessaryForARemovedItemToMatch = true;
                            break;
                        }
                    }

                    if (necessaryForARemovedItemToMatch)
                    {
                        break;//no more text removal, ok?
                    }
                    else
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    //we just need to keep removing text until there is one item that matches the current text.
                }//end of case 2 - there is no selection
            }//we've something left to remove...

            // Writes only when something was trimmed; the guard keeps the resulting TextChanged
            // from running the update again.
            if (text.Length < this.textBox.Text.Length)
            {
                try
                {
                    this.textupdatePending = true;
                    this.textBox.Text = this.textBox.Text.Substring(0, text.Length);
                    this.textBox.SelectionStart = this.textBox.Text.Length;
                }
                finally
                {
                    this.textupdatePending = false;
                }
            }
        }

        
        #region Properties
        /// <summary>
        /// Hides Control.Focus. It succeeds only if the control and then the inner text box both
        /// take focus; the text box is not tried when the first call fails.
        /// </summary>
        public bool Focus()
        {
            return base.Focus() && this.textBox.Focus();
        }

        [Category ("Behavior"),
         Description ("The height, in pixels, of the drop down box.")]
        public int DropDownHeight
        {
            get { return dropdownListBoxFormHeight; }
            set
            {
                // Zero is rejected as well as negative values.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("DropDownHeight", "DropDownHeight must not be negative.");
                dropdownListBoxFormHeight = value;
                // The popup is resized at once.
                SizeDropDownForm();   
            }
        }

        public ArrayList Items 
        {
            get
            {
                // Shallow copy: adding or removing entries in the returned list does not change
                // the control.
                return (ArrayList) allItems.Clone();
            }
            set
            {
                if (value == null)
                    value = new ArrayList();

                // Keeps the caller's list itself, not a copy.
                allItems = value;
                removedItems = new ArrayList();
                // Clearing lastMatch makes the next non-empty update take the filtering branch
                // instead of the rebuild branch.
                this.lastMatch = null;
                lastKeyWasBackspace = false;
                UpdateDropDownItems(false);
            }
        }
        #endregion

        #region Overrides
        [Category("Appearance")]
        [Description("The text contained in the control")]
        [Bindable(true)]
        [Localizable(true)]
        public override string Text
        {
            get
            {
                return this.textBox.Text;
            }
            set
            {
                // The write is guarded, so the UpdateDropDownItems call below refreshes the list
                // once without autocompletion. TextChanged subscribers still get the event through
                // textBox_TextChanged.
                try
                {
                    this.textupdatePending = true;
                    this.textBox.Text = value;
                }
                finally
                {
                    this.textupdatePending = false;
                }

                // The whole text is selected so that typing replaces it.
                this.textBox.SelectAll();
                this.lastKeyWasBackspace = false;
                UpdateDropDownItems(false);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual bool Focused
        {
            get
            {
                // Focus inside the popup counts as focus on this control, so ToplevelForm_Move and
                // ToplevelForm_Resize also give focus back to the text box in that case.
                return base.Focused ||
                    (dropdownListBoxForm != null && dropdownListBoxForm.Focused);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual bool ContainsFocus
        {
            get
            {
                return base.ContainsFocus ||
                    (dropdownListBoxForm != null && dropdownListBoxForm.ContainsFocus);
            }
        }
        #endregion
        #region Event code
        /// <summary>
        /// Raises this class's own TextChanged event. textBox_TextChanged fires it for every change
        /// to the inner text, including writes made by this class.
        /// </summary>
        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        public event EventHandler TextChanged;

        /// <summary>
        /// The order matters: selectedItem is set before listeners run, and the popup is refilled
        /// with all items. After a selection the list is no longer filtered and removedItems is
        /// empty.
        /// </summary>
        protected virtual void OnItemSelected(StringItemSelectedEventArgs e)
        {
            this.selectedItem = e.Item;
            this.removedItems = new ArrayList();
            this.dropdownListBoxForm.Items.Clear();
            foreach (object o in this.allItems)
                this.dropdownListBoxForm.Items.Add(o);

            this.dropdownListBoxForm.SelectItem(this.selectedItem);

            if (ItemSelected != null)
            {
                ItemSelected(this, e);
            }
        }

        public event EventHandler ItemSelected;

        #endregion
        #region UI Events
        private void AutoCompleteComboBox_SizeChanged(object sender, System.EventArgs e)
        {
            SizeDropDownForm();
        }

        private void AutoCompleteComboBox_Load(object sender, EventArgs e)
        {

            // The popup is placed in screen coordinates only when it opens, so moving or resizing
            // the hosting form has to hide it. If the top-level control is not a Form, nothing is
            // hooked.
            Form toplevelForm = this.TopLevelControl as Form;

            if (toplevelForm != null)
            {
                toplevelForm.Move += new EventHandler(ToplevelForm_Move);
                toplevelForm.Resize += new EventHandler(ToplevelForm_Resize);
            }
        }

        private void ToplevelForm_Move(object sender, EventArgs e)
        {
            // The focus state is read before hiding, since afterwards the popup no longer holds
            // focus.
            bool hasFocus = this.ContainsFocus;
            HideDropDownForm();
            if (hasFocus)
                textBox.Focus();
        }

        private void ToplevelForm_Resize(object sender, EventArgs e)
        {
            bool hasFocus = this.ContainsFocus;
            HideDropDownForm();
            if (hasFocus)
                textBox.Focus();
        }

        private void textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Recorded on every key press; the Text and Items setters reset it.
            lastKeyWasBackspace = (e.KeyCode == Keys.Back);
            // Enter, Page Up, Page Down, and Ctrl with 1 to 9 or Delete are passed to this
            // control's own KeyDown handlers. If one of them marks the key handled, the popup
            // handling below is skipped.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown ||
                (e.Control && (e.KeyCode == Keys.D1 || e.KeyCode == Keys.D2 || e.KeyCode == Keys.D3 || e.KeyCode == Keys.D4
                || e.KeyCode == Keys.D5 || e.KeyCode == Keys.D6 || e.KeyCode == Keys.D7 || e.KeyCode == Keys.D8
                || e.KeyCode == Keys.D9 || e.KeyCode == Keys.Delete)))
            {
                //fire these events
                this.OnKeyDown(e);
                if (e.Handled)
                    return;
            }

            // While the popup is hidden, Alt+Down opens it with the current text highlighted;
            // while it is shown, Escape closes it.
            if (!dropdownListBoxForm.Visible)
            {
                if (e.Alt && e.KeyCode == Keys.Down)
                {
                    this.dropdownListBoxForm.SelectItem(this.textBox.Text);
                    ViewDropDownForm();
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                if (e.KeyCode == Keys.Escape)
                {
                    HideDropDownForm();
                    e.Handled = true;
                    return;
                }
            }

        }//End textBox_KeyDown
        private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
        {
            // Characters with a code of 'A' (65) or higher open the popup: letters open it, while
            // digits, space and backspace do not. KeyPress runs before the text box inserts the
            // character, so the highlight uses the text without it.
            if (e.KeyChar >= 'A' && !dropdownListBoxForm.Visible)
            {
                this.dropdownListBoxForm.SelectItem(this.textBox.Text);
                ViewDropDownForm();
            }

            //
            // Prevent the "Ding" sound for return key press.
            //
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                return;
            }
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            // The popup stays open when it is the active form, when it has focus, or when the text
            // box still has focus, so clicking a list entry does not close it first.
            if (Form.ActiveForm != this.dropdownListBoxForm && !this.dropdownListBoxForm.Focused &&
                !this.textBox.Focused)
            {
                HideDropDownForm();
            }
        }

        private void textBox_TextChanged(object sender, System.EventArgs e)
        {
            // Writes made by this class under the guard skip the update; the event is raised
            // either way.
            if (!textupdatePending)
                UpdateDropDownItems(true);

            OnTextChanged();
        }

        private void dropdownButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            ControlPaint.DrawComboButton(e.Graphics, 0, 0, dropdownButton.Width, 
                                dropdownButton.Height, dropdownButtonState);
        }

        private void dropdownButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The button toggles the popup: pressing it while the popup is open closes it and
            // returns focus to the text box; otherwise it opens the popup and draws the button
            // flat.
            if (dropdownListBoxForm.Visible)
            {
                HideDropDownForm();
                textBox.Focus();
            }
            else
            {
                this.dropdownListBoxForm.SelectItem(this.textBox.Text);
                ViewDropDownForm();
                dropdownButtonState = ButtonState.Flat;
                dropdownButton.Invalidate();
            }
        }

        private void dropdownButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        private void DropdownListBoxForm_ItemSelected(object sender, EventArgs e)
        {
            // Expects the popup to send StringItemSelectedEventArgs; ee is used without a null
            // check.
            StringItemSelectedEventArgs ee = e as StringItemSelectedEventArgs;
            bool currentString = false;
            // Choosing the item already shown only closes the popup; ItemSelected is raised only
            // when the text really changes. The write is guarded, so no filtering or
            // autocompletion runs.
            if (this.textBox.Text != ee.Item)
            {
                currentString = true;

                // this text alteration causes a new event that will trigger a 
                // recursive call... so use the textupdatePending flag!
                try
                {
                    this.textupdatePending = true; // no autocompletion
                    this.textBox.Text = ee.Item;
                }
                finally
                {
                    this.textupdatePending = false;
                }
            }
            this.textBox.SelectAll();
            HideDropDownForm();
            if (currentString)
            {
                OnItemSelected(new StringItemSelectedEventArgs(ee.Item));
            }

        }
        #endregion
    }
}
