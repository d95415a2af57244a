/*
 * Binds a single text box or combo box to a model attribute of type string, Int32 or Int64,
 * copying values in both directions through an EditContextEventArg. Each constructor stores one of
 * the two controls and picks a fallback value from the attribute type. Every other member branches
 * on which control field is non-null. When the control text is written to the model, CRLF line
 * breaks are turned into LF unless the PlainText mode flag is set, empty strings may become null
 * according to the mode flags, and numeric text is converted with Convert. The indeterminate state
 * is shown as empty text in a text box or as a "-" entry in a combo box, and Enabled maps to
 * ReadOnly for text boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlraVia.Cafe.Model;
using System.Drawing;
using AlraVia.Cafe.Forms;

namespace AlraVia.Cafe.Controls
{
    public class AttributeTextBoxBinding : AttributeControlBinding
    {
        /// <summary>
        /// Only one of textBox and comboBox is assigned, depending on the constructor used; the
        /// members test these fields for null to choose between the text box and combo box
        /// branches.
        /// </summary>
        TextBoxBase textBox;
        ComboBox comboBox;
        /// <summary>
        /// Written to the model for Int32 or Int64 attributes when the control text is empty;
        /// InitDefaultValue sets it from attributeDataType.
        /// </summary>
        object defaultValue;
        /// <summary>
        /// Bit flags combined with &amp;; constructors that take no mode leave this at the enum's
        /// zero value, so every flag test below yields false.
        /// </summary>
        AttributeTextBoxBindingMode attributeTextBoxBindingMode;

        public AttributeTextBoxBinding(AttributeControlBindingAccessibility controlMode, TextBoxBase control, String propertyName, Type attributeDataType) :
            base(controlMode, (Control)control, propertyName, attributeDataType)
        {
            this.textBox = control;
            InitDefaultValue();
        }

        public AttributeTextBoxBinding(AttributeControlBindingAccessibility controlMode, TextBoxBase control, String propertyName, String propertyNameForState, Type attributeDataType) :
            base(controlMode, (Control)control, propertyName, propertyNameForState, attributeDataType)
        {
            this.textBox = control;
            InitDefaultValue();
        }

        public AttributeTextBoxBinding(AttributeControlBindingAccessibility controlMode, TextBoxBase control, String propertyName, Type attributeDataType,
            AttributeTextBoxBindingMode attributeTextBoxBindingMode) :
            base(controlMode, (Control)control, propertyName, attributeDataType)
        {
            this.textBox = control;
            this.attributeTextBoxBindingMode = attributeTextBoxBindingMode;
            InitDefaultValue();
        }

        public AttributeTextBoxBinding(AttributeControlBindingAccessibility controlMode, ComboBox control, String propertyName, Type attributeDataType) :
            base(controlMode, (Control)control, propertyName, attributeDataType)
        {
            this.comboBox = control;
            InitDefaultValue();
        }

        public AttributeTextBoxBinding(AttributeControlBindingAccessibility controlMode, ComboBox control, String propertyName, Type attributeDataType,
            AttributeTextBoxBindingMode attributeTextBoxBindingMode) :
            base(controlMode, (Control)control, propertyName, attributeDataType)
        {
            this.comboBox = control;
            this.attributeTextBoxBindingMode = attributeTextBoxBindingMode;
            InitDefaultValue();
        }

        private void InitDefaultValue()
        {
            switch (attributeDataType.FullName)
            {
                case "System.String":
                    defaultValue = "";
                    break;

                case "System.Int32":
                    defaultValue = 0;
                    break;

                // Zero is boxed as a long here so the stored value matches an Int64 attribute; a
                // boxed int would not. Any other attribute type gets null.
                case "System.Int64":
                    defaultValue = (Int64)0;
                    break;

                default:
                    defaultValue = null;
                    break;
            }
        }

        public override bool OnUpdateModelItemFromControl(AlraVia.Cafe.Forms.EditContextEventArg e)
        {
            string newValue = "";
            // Unless PlainText is set, text box line breaks are converted before storing, so
            // "a\r\nb" becomes "a\nb". Combo box text is taken as is.
            bool isPlainText = !((long)attributeTextBoxBindingMode & (long)AttributeTextBoxBindingMode.PlainText).Equals(0L);

            if (this.textBox != null)
            {
                if (isPlainText)
                    newValue = textBox.Text;
                else
                    newValue = textBox.Text.Replace("\r\n", "\n");
            }
            else
                newValue = comboBox.Text;

            if (attributeDataType != null)
            {
                switch (attributeDataType.FullName)
                {
                    case "System.String":
                        // Both flags are read from the same mode bit field, so one binding can
                        // combine them.
                        bool bNullOnEmptyString = !((attributeTextBoxBindingMode & AttributeTextBoxBindingMode.NullOnEmptyString) == 0);
                        bool bNullAndEmptyEquivalent = !((attributeTextBoxBindingMode & AttributeTextBoxBindingMode.NullAndEmptyEquivalent) == 0);

                        // With NullAndEmptyEquivalent, an empty control against a null item value
                        // leaves e.ItemValue untouched, so switching between null and "" is not
                        // recorded as an edit.
                        if (bNullAndEmptyEquivalent && ((newValue == "" && e.ItemValue == null)
                            || (newValue == null && e.ItemValue is string && (e.ItemValue as string) == "")))
                        {
                            // No need to update, since it's not really different from the original value.
                            break;
                        }

                        // NullOnEmptyString stores null rather than "" once the box is cleared.
                        // This is tested after the equivalence check, so an existing null in the
                        // model is not reassigned.
                        if (bNullOnEmptyString && (newValue == ""))
                        {
                            e.ItemValue = null;
                            break;
                        }

                        // A string counts as changed only if its LF-normalized lines differ. For
                        // example, old "a\r\nb" and new "a\nb" both split into ["a","b"], so
                        // ItemValue is left alone. A null or non-string old value always counts as
                        // different.
                        bool isDifferent = false;
                        string oldString = e.ItemValue as string;
                        string newString = newValue;
                        if (oldString != null && newString != null)
                        {
                            oldString = oldString.Replace("\r\n", "\n");
                            newString = newString.Replace("\r\n", "\n");

                            string[] oldLines = oldString.Split(new char[] { '\n' });
                            string[] newLines = newString.Split(new char[] { '\n' });
                            if (oldLines.Length != newLines.Length)
                                isDifferent = true;
                            else
                            {
                                for (int i = 0; i < oldLines.Length; i++)
                                {
                                    if (oldLines[i] != newLines[i])
                                    {
                                        isDifferent = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            isDifferent = true;

                        if (isDifferent)
                            e.ItemValue = newValue;
                        break;

                    // A lone "-" (the start of a negative number) stores 0, so partial input never
                    // reaches Convert. Empty text stores defaultValue, which is 0. Any other
                    // non-numeric text makes Convert.ToInt32 throw FormatException.
                    case "System.Int32":
                        // if we are in range of negative numbers and just typed a minus
                        // set to zero, else convert to int32
                        if (newValue.Equals("-"))
                            e.ItemValue = 0;
                        else
                        {
                            // Only if new value is not an empty string will we
                            // update the value
                            if (newValue.Length > 0)
                                e.ItemValue = Convert.ToInt32(newValue);
                            else
                                e.ItemValue = this.defaultValue;
                        }
                        break;

                    // Same rules as the Int32 case, but the boxed (Int64)0 keeps the stored value
                    // a long.
                    case "System.Int64":
                        // if we are in range of negative numbers and just typed a minus
                        // set to zero, else convert to int64
                        if (newValue.Equals("-"))
                            e.ItemValue = (Int64)0;
                        else
                        {
                            // Only if new value is not an empty string will we
                            // update the value
                            if (newValue.Length > 0)
                                e.ItemValue = Convert.ToInt64(newValue);
                            else
                                e.ItemValue = this.defaultValue;
                        }
                        break;
                }
            }
            else
                e.ItemValue = "";

            // Returns true whether or not e.ItemValue was changed.
            return true;
        }

        public override bool Indeterminate
        {
            get
            {
                // A text box reads as indeterminate only while the base flag is set and its text
                // is still empty; a combo box must still show the "-" placeholder. Typing anything
                // therefore ends the indeterminate state.
                if (this.textBox != null)
                    return base.Indeterminate && (textBox.Text == "");
                else
                    return base.Indeterminate && (comboBox.Text == "-");

            }
            set
            {
                if (this.textBox != null)
                {
                    base.Indeterminate = value;
                    if (value)
                        textBox.Text = "";
                }
                else
                {
                    base.Indeterminate = value;
                    if (value)
                    {
                        // The "-" placeholder is added to the items only if it is absent, and
                        // removed when the state is cleared, so it does not remain as a choice.
                        if (!LookupItem("-"))
                            comboBox.Items.Add("-");
                        comboBox.Text = "-";
                    }
                    else
                    {
                        if (LookupItem("-"))
                            comboBox.Items.Remove("-");
                    }
                }
            }
        }

        private bool LookupItem(string stringvalue)
        {
            if (this.comboBox != null)
            {
                // The foreach casts each item to string, so every combo box item must be a string.
                foreach (string text in comboBox.Items)
                {
                    if (text == stringvalue)
                        return true;
                }
                return false;
            }
            else
                return false;
        }

        public override void OnUpdateControlFromFirstModelItem(EditContextEventArg e)
        {
            if (textBox != null)
            {
                bool isPlainText = !((long)attributeTextBoxBindingMode & (long)AttributeTextBoxBindingMode.PlainText).Equals(0L);

                // Text is assigned only when it differs, which avoids needless TextChanged events.
                // Without PlainText, LF breaks from the model are turned into CRLF for display,
                // the reverse of OnUpdateModelItemFromControl.
                if ( textBox.Text != e.ItemValueString)
                {
                    if (isPlainText)
                        textBox.Text = e.ItemValueString;
                    else
                        textBox.Text = e.ItemValueString.Replace("\n", "\r\n");
                }
            }
            else
            {
                // An item value not yet in the list is appended first, so the combo box can show
                // and select it.
                if (!comboBox.Items.Contains(e.ItemValueString))
                    comboBox.Items.Add(e.ItemValueString);
                comboBox.Text = e.ItemValueString;
            }
        }

        public override bool Enabled
        {
            get
            {
                if (comboBox != null)
                    return comboBox.Enabled;
                return !textBox.ReadOnly;
            }
            set
            {
                if (comboBox != null)
                    comboBox.Enabled = value;
                else
                {
                    // A text box is disabled by making it ReadOnly and greying its text rather
                    // than through Control.Enabled, so it can still take focus and its text can be
                    // selected.
                    textBox.ReadOnly = !value;
                    textBox.ForeColor = (value ? Color.FromKnownColor(KnownColor.ControlText) : Color.FromKnownColor(KnownColor.GrayText));
                }
            }
        }
    }
}
