/*
 * ListView item that stores its own enabled flag and a check state that can be Indeterminate, and
 * greys its text whenever it is disabled or indeterminate. Each of the three property setters
 * recomputes the text colour from the current values of Enabled and CheckState.
 */
using System.Windows.Forms;
using System.Drawing;

namespace AlraVia.Cafe.Controls
{
    public class AttributeControlBindingListViewItem : ListViewItem
    {
        private bool isTristate = false;
        /// <summary>
        /// Kept apart from the base Checked flag, so Indeterminate can be shown while Checked is
        /// false.
        /// </summary>
        private CheckState checkState = CheckState.Unchecked;
        private bool enabled = true;
     
        public AttributeControlBindingListViewItem( string text ) : base( text) { }

        public bool Enabled
        {
            get { return this.enabled ; }
            set 
            {
                this.enabled = value;
                // Grey text for a disabled or indeterminate item, the normal window text colour
                // otherwise.
                if ( !Enabled || this.CheckState == CheckState.Indeterminate )
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.GrayText );
                }
                else
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.WindowText );
                }
            }
        }

        public bool IsTristate
        {
            get 
            {
                return this.isTristate;
            }
            set
            {
                // Changing the tristate flag alone does not change the colour; the colour is
                // recomputed only from Enabled and CheckState.
                this.isTristate = value;
                if ( !Enabled || this.CheckState == CheckState.Indeterminate )
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.GrayText );
                }
                else
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.WindowText );
                }
            }
        }

        public CheckState CheckState
        {
            get 
            {
                return this.checkState;
            }
            set
            {
                this.checkState = value;
                if ( !Enabled || this.CheckState == CheckState.Indeterminate )
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.GrayText );
                }
                else
                {
                    this.ForeColor = Color.FromKnownColor( KnownColor.WindowText );
                }
            }
        }
    }
}
