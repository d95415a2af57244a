/*
 * Binds one indexing field, at one array index, to a Windows Forms control and keeps the editing
 * state around it. That state covers the value read from and written to the Field, an ambiguity
 * flag built up over several CollectValue calls, and the colour, caption and enabled state shown
 * to the user. Collection starts with BeginCollectValues, then CollectValue once per source value;
 * the result decides whether UpdateControl paints the control as ambiguous. UpdateAll hops onto
 * the control's thread and, when disabled, briefly blanks the field to render an empty read-only
 * view before restoring it. IconBox is a picture box that paints an icon, or else its image, at
 * its top-left corner.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    /// <summary>
    /// UI Control plus state
    /// </summary>
    internal class Editor : AttributeProxyBase
    {
        public Indexing Indexing;

        //Logical field name
        public Field Field;
        
        //Array index
        public int Index;
        

        //Control to edit the field
        public Control Control;

        public Button AddRowButton;
        public Button RemoveRowButton;
        public Control LastControl;

        public Label Caption;

        //Linked list to create group box
        public Editor NextEditor;

        //Exception thrown during script transform
        public Exception ScriptError;

      
        public IconBox TKLDependentIcon;
        public string TKLDependentKeys;

        /// <summary>
        /// Creates the editor for element 0 of the field.
        /// </summary>
        public Editor(Indexing indexing, Field field)
        {
            this.Indexing = indexing;
            SetField(field, 0);
        }

        /// <summary>
        /// Creates the editor for another array element of the same field. It shares the first
        /// editor's Indexing and its Caption label, so a caption drawn once serves every row.
        /// </summary>
        public Editor(Editor firstPair, int index)
        {
            this.Indexing = firstPair.Indexing;
            SetField(firstPair.Field, index);
            Caption = firstPair.Caption;
        }

        /// <summary>
        /// One tooltip per editor, shared by all the hover handlers below; leaving a control resets
        /// its text to empty.
        /// </summary>
        ToolTip toolTip = new ToolTip();

        public void AddRowButton_MouseEnter(Object sender, EventArgs e)
        {
            toolTip.SetToolTip(AddRowButton, Nordaza.Clients.CommonLibrary.StringTable.GetString("Add a row"));
        }

        public void AddRowButton_MouseLeave(Object sender, EventArgs e)
        {
            toolTip.SetToolTip(AddRowButton, "");
        }

        public void RemoveRowButton_MouseEnter(Object sender, EventArgs e)
        {
            toolTip.SetToolTip(RemoveRowButton, Nordaza.Clients.CommonLibrary.StringTable.GetString("Delete this row"));
        }

        public void RemoveRowButton_MouseLeave(Object sender, EventArgs e)
        {
            toolTip.SetToolTip(RemoveRowButton, "");
        }

        public void TKLDependentIcon_MouseEnter(Object sender, EventArgs e) 
        {
            IconBox icon = sender as IconBox;
            if (icon != null)
            {
                // The text comes from the Editor stored in the hovered icon's Tag, but the tip is
                // attached to this editor's own icon. Nothing is shown when the Tag holds no
                // Editor or no keys are set.
                Editor m_Editor = icon.Tag as Editor;
                if (m_Editor != null)
                {
                    if (!String.IsNullOrWhiteSpace(m_Editor.TKLDependentKeys))
                    {
                        toolTip.SetToolTip(this.TKLDependentIcon, String.Format(Nordaza.Clients.CommonLibrary.StringTable.GetString("TKLDependentMouseHoverMsg"), m_Editor.TKLDependentKeys));
                    }
                }
            }
        }

        public void TKLDependentIcon_MouseLeave(Object sender, EventArgs e)
        {
            toolTip.SetToolTip(this.TKLDependentIcon, string.Empty);
        }


        private Label m_ColorBorder;
        /// <summary>
        /// Set-once property: clearing it or replacing an existing border throws. The first
        /// assignment subscribes Control_Resize, so Control must already be assigned, and the
        /// border then tracks the control's size.
        /// </summary>
        public Label ColorBorder
        {
            get
            {
                return m_ColorBorder;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception("ColorBorder must not be cleared");
                }

                if (m_ColorBorder != null)
                {
                    throw new Exception("ColorBorder must not be changed");
                }

                m_ColorBorder = value;

                Control.Resize += new EventHandler(Control_Resize);
            }
        }
        
        private bool m_Enabled = true;

        private string m_GroupName;
        private bool m_Ambiguous;

        public override bool IsInMask
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A field owned by the batch rather than by a document; CollectValue and UpdateControl
        /// treat it specially.
        /// </summary>
        public bool IsGlobal
        {
            get
            {
                return Field.Owner.Owner == FieldOwner.Type.Batch;
            }
        }

        public bool IsAmbiguous
        {
            get
            {
                return m_Ambiguous;
            }
        }

        public string GroupName
        {
            get
            {
                return m_GroupName;
            }
        }

        /// <summary>
        /// Never returns null; a missing field or a null field value both come back as an empty
        /// string.
        /// </summary>
        public override object Value
        {
            get
            {
                if (Field == null)
                {
                    return string.Empty;
                }
                else
                {
                    object _value = Field.GetValue(Index);

                    if (_value == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _value;
                    }
                }
            }
        }

        /// <summary>
        /// Empty input is replaced by the field's default for this index. For list field types the
        /// control may translate the value into an IndexingPair; only then is that pair stored
        /// instead of the raw value.
        /// </summary>
        public override void SetValue(object value)
        {
            if (IsEmpty(value))
            {
                value = Field.GetDefaultValue(Index);
            }

            object _value;

            if (this.Field.FieldType is FieldTypeList)
            {
                _value = ((FieldTypeList)this.Field.FieldType).GetControlValue(Control, value);
                if (_value != null)
                {
                    if (_value is IndexingPair)
                    {
                        Field.SetValue(Index, _value);
                        return;
                    }
                }
            }
            Field.SetValue(Index, value);
        }

        /// <summary>
        /// While values disagree, the editor never reports itself dirty, whatever the base
        /// comparison says.
        /// </summary>
        public override bool TestDirty()
        {
            if (m_Ambiguous)
            {
                return false;
            }

            return base.TestDirty();
        }

        private object m_UniqueValue;
        public object UniqueValue
        {
            get
            {
                return m_UniqueValue;
            }
        }

        public void MakeUnique()
        {
            m_Ambiguous = false;

            // It is a very good idea to anchor the clean value
            // when the user selects the field. 
            // Then, even when he writes something in and deletes
            // it again, he will lose the focus with a clean value.

            if (!TestDirty() && IsEmpty(Value))
            {
                m_CleanValue = NotEmpty.Singleton;
            }
        }

        /// <summary>
        /// Must precede a run of CollectValue calls; it forgets the previous run's outcome.
        /// </summary>
        public void BeginCollectValues()
        {
            m_Ambiguous = false;
            m_UniqueValue = null;
        }

        /// <summary>
        /// Worked example: values "A" then "A" leave UniqueValue "A". Values "A" then "B" set the
        /// ambiguous flag and clear UniqueValue, and every later call returns at once until
        /// BeginCollectValues. Because Value is never null, an empty string is stored and compared
        /// like any other value.
        /// </summary>
        public void CollectValue()
        {
            if (m_Ambiguous)
            {
                return;
            }

            object value = Value;

            if (IsGlobal)
            {
                // GLOBAL is always unique
                if (m_UniqueValue == null)
                {
                    m_UniqueValue = value;
                }
            }
            else
            {
                if (m_UniqueValue == null)
                {
                    m_UniqueValue = value;
                }
                else
                {
                    if (Compare(value, m_UniqueValue))
                    {
                        // Still unique, ok
                    }
                    else
                    {
                        // Both values aren't the same -> Ambiguous
                        m_Ambiguous = true;
                        m_UniqueValue = null;
                    }
                }
            }
        }

        /// <summary>
        /// Redraws only on an actual state change, so repeated calls cost nothing.
        /// </summary>
        public void Enable()
        {
            if (!m_Enabled)
            {
                m_Enabled = true;
                UpdateAll();
            }
        }

        public void Disable()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                UpdateAll();
            }
        }

        private delegate void UpdateAllCallback();

        /// <summary>
        /// Set field types are skipped entirely. Off the UI thread the method re-invokes itself
        /// synchronously on the control's thread.
        /// </summary>
        public void UpdateAll()
        {
            if (this.Field.FieldType is FieldTypeSet)
            {
                return;
            }
            if (m_Enabled)
            {
                if (Control.InvokeRequired)
                {
                    UpdateAllCallback updateAllCallback = new UpdateAllCallback(UpdateAll);
                    Control.Invoke(updateAllCallback, null);
                }
                else
                {
                    UpdateControl();
                    UpdateCaption();
                    FinishLayout();
                }
            }
            else
            {
                if (Control.InvokeRequired)
                {
                    UpdateAllCallback updateAllCallback = new UpdateAllCallback(UpdateAll);
                    Control.Invoke(updateAllCallback, null);
                }
                else
                {
                    // Disabled path: ambiguity is dropped, then the field is temporarily blanked
                    // and marked read-only so the control renders empty and disabled. Restoring
                    // must come after UpdateControl and UpdateCaption, or the control would show
                    // the real value. Unlike the enabled path, FinishLayout is not called here.
                    m_Ambiguous = false;
                    m_UniqueValue = null;

                    // Save state
                    bool saveReadOnly = Field.ReadOnly;
                    object saveValue = Field.GetValue(Index);

                    // Clear
                    Field.ReadOnly = true;
                    Field.SetValue(Index, String.Empty);

                    UpdateControl();
                    UpdateCaption();

                    // Restore state
                    Field.ReadOnly = saveReadOnly;
                    Field.SetValue(Index, saveValue);
                }
            }
        }


        private void UpdateControl()
        {
            // Colour choice: batch fields get LightCyan, ambiguous document fields get
            // LightSalmon, and everything else keeps the window colour.
            Color color = SystemColors.Window;


            if (Field.Owner.Owner == FieldOwner.Type.Batch)
            {
                color = Color.LightCyan;
                Field.UpdateControl(Control, Index);
            }
            else
            {
                if (m_Ambiguous)
                {
                    color = Color.LightSalmon;

                    Field.UpdateControl(Control, Index);
                }
                else
                {
                    Field.UpdateControl(Control, Index);
                }
            }

            // Combo boxes are coloured directly even when a border label also exists.
            if (Control is ComboBox)
            {
                Control.BackColor = color;
            }

            // Without a border label, the control's own background carries the colour. With one,
            // the border is shown only for a non-default colour and is sent behind the control and
            // its caption.
            if (ColorBorder == null)
            {
                Control.BackColor = color;
            }
            else
            {
                if (color == SystemColors.Window)
                {
                    ColorBorder.Visible = false;
                }
                else
                {
                    ColorBorder.Visible = Field.Visible;
                    ColorBorder.BackColor = color;
                    ColorBorder.SendToBack();
                    if (Caption != null)
                    {
                        // A label should never hide something
                        Caption.SendToBack();
                    }
                }
            }

            // Read-only fields end up with the standard control grey, overriding any colour chosen
            // above.
            Control.Enabled = m_Enabled && !Field.ReadOnly;
            if (!Control.Enabled && Field.ReadOnly)
            {
                Control.BackColor = SystemColors.Control;
            }
            Control.Visible = Field.Visible;
            Control.TabStop = !Field.SkipFocus;
        }

        /// <summary>
        /// A unit is appended in parentheses, e.g. DisplayName "Weight" and Unit "kg" give "Weight
        /// (kg)". The text goes to the Caption label if there is one, otherwise to the control
        /// itself when it renders its own caption.
        /// </summary>
        private void UpdateCaption()
        {
            String displayName = null;
            if (Field.Unit == null)
            {
                displayName = Field.DisplayName;
            }
            else
            {
                displayName += string.Format("{0} ({1})", Field.DisplayName, Field.Unit);
            }

            if (Caption != null)
            {
                Caption.AutoSize = true;
                Caption.Text = displayName;
                Caption.Visible = Field.Visible;
            }
            else if (RenderingInfo.HasCaption(Control))
            {
                Control.Text = displayName;
                Control.Visible = Field.Visible;
            }
        }

        /// <summary>
        /// Copies the control's content into the field. An ambiguous editor becomes unambiguous
        /// once the new value differs from the clean value, meaning the user has actually entered
        /// something.
        /// </summary>
        public void UpdateFieldValue()
        {
            Field.ReadIndexingValue(Control, Index);

            if (m_Ambiguous)
            {
                // test for disambiguation
                object value = Value;
                object cleanValue = CleanValue;
                if (!Compare(value, cleanValue))
                {
                    m_Ambiguous = false;
                }
            }
        }

        /// <summary>
        /// The border surrounds the control by 4 pixels on every side: a control at (100,50) sized
        /// 200x20 gets a border at (96,46) sized 208x28.
        /// </summary>
        private void FinishLayout()
        {
            if (ColorBorder != null)
            {
                ColorBorder.Left = Control.Left - 4;
                ColorBorder.Top = Control.Top - 4;
                ColorBorder.Width = Control.Width + 8;
                ColorBorder.Height = Control.Height + 8;
            }
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            FinishLayout();
        }

        public Boolean IsEmptyMandatoryField()
        {
            return Field.IsEmptyMandatoryField(Index);
        }
        /// <summary>
        /// Outside a set, the group is the second colon-separated part of the name when there are
        /// at least three parts. "A:B:C" gives group "B", while "A:B" gives none. The attribute
        /// name joins the field name and index, so field "X" at index 2 yields "Indexing:X:2".
        /// </summary>
        private void SetField(Field field, int index)
        {
            Field = field;
            Index = index;

            if (String.IsNullOrEmpty(Field.SetName))
            {
                // Not in a set
                String[] nameA = Field.Name.Split(':');
                if (nameA.Length > 2)
                {
                    m_GroupName = nameA[1];
                }
                else
                {
                    m_GroupName = null;
                }
            }

            m_AttributeName = "Indexing:" + Field.Name + ":" + Index;
        }
    }

    /// <summary>
    /// Paints Icon when set, otherwise Image, at the origin; the Icon setter repaints only when the
    /// value actually changes.
    /// </summary>
    internal class IconBox : PictureBox
    {
        public IconBox()
        {
            this.Paint += new PaintEventHandler(IconBox_Paint);
        }

        private Icon m_Icon = null;
        public Icon Icon
        {
            get
            {
                return m_Icon;
            }
            set
            {
                if (m_Icon != value)
                {
                    m_Icon = value;
                    this.Invalidate();
                }
            }
        }

        private void IconBox_Paint(object sender, PaintEventArgs e)
        {
            if (m_Icon != null)
            {
                e.Graphics.DrawIcon(m_Icon, 0, 0);
            }
            else if (Image != null)
            {
                e.Graphics.DrawImage(Image, 0, 0);
            }
        }
    }
}
