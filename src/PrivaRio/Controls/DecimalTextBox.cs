using System;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
    public class DecimalTextBox : TextBox
    {
        decimal currentValue;

        public DecimalTextBox() : base()
        {
            this.KeyPress += new KeyPressEventHandler(DecimalTextBox_KeyPress);
            this.TextChanged += new EventHandler(DecimalTextBox_TextChanged);
        }

        public decimal Value
        {
            get
            {
                string value = this.Text;
                // Empty text and a lone "-" read as 0; any other text that is not a decimal
                // throws.
                if (value == "" || value == "-")
                    return 0;
                return Convert.ToDecimal(value);
            }
            set
            {
                currentValue = value;
                this.Text = currentValue.ToString();
            }
        }

        private void DecimalTextBox_KeyPress(Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Lets through digits, control keys, symbols and punctuation, so bad text such as
            // "1.2.3" can still be typed and is undone in TextChanged.
            if (char.IsNumber(e.KeyChar) || 
                char.IsDigit(e.KeyChar) ||
                char.IsControl(e.KeyChar) || 
                char.IsSymbol(e.KeyChar) || 
                char.IsPunctuation(e.KeyChar))
                e.Handled = false; // it's a normal key, or backspace, so allow it
            else
                e.Handled = true;   // otherwise do not allow it
        }

        private void DecimalTextBox_TextChanged(Object sender, System.EventArgs e)
        {
            if (this.Text != "" && this.Text != "-")
            {
                decimal value = 0;
                try
                {
                    value = Convert.ToDecimal(this.Text);
                }
                catch (Exception) //step on the message "Input string was not in a correct format"
                {
                    // On unparsable text, the last valid value is put back and the caret moves
                    // back one place, unless already at the start, to where the rejected character was.
                    value = currentValue;

                    int selectionStart = this.SelectionStart;
                    // Setting Text raises TextChanged again inside this handler; the restored text
                    // parses, so this second pass ends there.
                    this.Text = value.ToString();
                    this.SelectionStart = Math.Max(0, selectionStart - 1);
                }
                currentValue = value;
            }
        }
    }
}
