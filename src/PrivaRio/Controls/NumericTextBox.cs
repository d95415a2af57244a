using System;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
    /// <summary>
    /// Integer-only text box that can keep its value inside the inclusive range MinRange to
    /// MaxRange.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        long minimum = 0L;
        long maximum = 0L;
        bool useRange = false;
        long lastValue = 0L;
        bool isInTextChanged = false;

        public NumericTextBox() : base()
        {
            this.KeyPress += new KeyPressEventHandler(NumericTextBox_KeyPress);
            this.TextChanged += new EventHandler(NumericTextBox_TextChanged);
        }

        /// <summary>
        /// whether to enforce maximum and minimum checks
        /// If set, MinRange and MaxRange must be set beforehand
        /// </summary>
        public bool UseRange
        {
            get { return useRange; }
            set { useRange = value; }
        }

        /// <summary>
        /// inclusive of numbers allowed in this control
        /// </summary>
        public long MinRange
        {
            get { return minimum; }
            set { minimum = value; }
        }

        /// <summary>
        /// inclusive of numbers allowed in this control
        /// </summary>
        public long MaxRange
        {
            get { return maximum; }
            set { maximum = value; }
        }

        #region handle-keypress-events
        /// <summary>
        /// disallow entering of letters in this textbox; the minus sign (-) is
        /// only allowed as the first character when negative numbers are allowed
        /// assume this control is solely used for integers
        /// </summary>
        /// <param name="sender">the source sender</param>
        /// <param name="e">the event object</param>
        private void NumericTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A minus is accepted only in an empty box and only when negatives are allowed, so
            // "-5" can be typed but "5-" cannot.
            if (char.IsNumber(e.KeyChar) || char.IsControl(e.KeyChar) || (e.KeyChar == '-' && (!UseRange || MinRange < 0) && Text == "")) 
                e.Handled = false; // it's a normal key, or backspace, so allow it
            else
                e.Handled = true;   // otherwise do not allow it
        }

        /// <summary>
        /// Capture whenever numeric text changes,
        /// disallow ridiculous entries
        /// </summary>
        /// <param name="sender">the source sender</param>
        /// <param name="e">the event object</param>
        private void NumericTextBox_TextChanged(object sender, EventArgs e)
        {
            // Text is reset from inside this handler, and the flag stops those nested TextChanged
            // calls from running the checks again.
            if (!isInTextChanged)
            {
                isInTextChanged = true;
                // Empty text and a lone "-" are unfinished entries, so they are left as typed and
                // lastValue stays unchanged.
                if (Text != "" && Text != "-")
                {
                    long value = 0;

                    // try to convert text to number
                    // if overflow has occurred    
                    // set value to long.MaxValue
                    try
                    {
                        value = Convert.ToInt64(Text);
                    }
                    catch (OverflowException)
                    {
                        // An entry too large for Int64 is capped at long.MaxValue, which the range
                        // check below then lowers if UseRange is set.
                        value = long.MaxValue;
                        Text = value.ToString();
                        this.SelectionStart = this.Text.Length;
                        this.SelectionLength = 0;
                    }
                    catch (Exception) // catch all other exceptions
                    {
                        if (useRange) // if ranges is checked
                        {
                            // if last value is out of bounds 
                            // set value to zero if it is within range, else to the minimum
                            if (lastValue < MinRange || MaxRange < lastValue)
                            {
                                if (MinRange <= 0 && MaxRange >= 0)
                                    value = 0;
                                else
                                    value = MinRange;
                                Text = value.ToString();
                                SelectAll();
                            }
                            else // if last value is within bounds
                            {
                                value = lastValue;
                                Text = value.ToString();
                                this.SelectionStart = this.Text.Length;
                                this.SelectionLength = 0;
                            }
                        }
                        else
                        {
                            value = lastValue;
                            Text = value.ToString();
                            this.SelectionStart = this.Text.Length;
                            this.SelectionLength = 0;
                        }
                    }

                    // second range checking
                    if (UseRange)
                    {
                        if (value > MaxRange)
                        {
                            // If the entry is above the maximum, the last valid value is restored;
                            // only when there is no valid last value is MaxRange shown.
                            if (MinRange <= lastValue && lastValue <= MaxRange)
                            {
                                value = lastValue;
                                Text = value.ToString();
                                this.SelectionStart = this.Text.Length;
                                this.SelectionLength = 0;
                            }
                            else
                            {
                                Text = MaxRange.ToString();
                                SelectAll();
                            }
                        }
                        else if (value < MinRange)
                        {
                            // An entry below the minimum is raised to MinRange, but value keeps
                            // the low number, so lastValue is stored out of range.
                            Text = MinRange.ToString();
                            SelectAll();
                        }
                    }
                    lastValue = value; // set last value
                }

                isInTextChanged = false;
            }
        }
        #endregion
    }
}
