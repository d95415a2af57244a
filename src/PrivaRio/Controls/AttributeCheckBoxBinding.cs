/*
 * Binds a boolean model attribute to a CheckBox, switching the box into three-state mode only
 * while several edited items disagree on the value. Loading writes Checked or Unchecked and turns
 * three-state off, and saving reads the check state back and refuses to write anything while the
 * box shows Indeterminate.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Controls
{
    public class AttributeCheckBoxBinding : AttributeControlBinding
    {
        private CheckBox checkBox = null;

        public AttributeCheckBoxBinding( AttributeControlBindingAccessibility controlMode, CheckBox control, string modelItemProperty, Type attributeDataType )
            : base( controlMode, control, modelItemProperty, attributeDataType )
        {
            this.checkBox = control;
        }
     
        /// <summary>
        /// A null item value leaves the box unchanged; any other value is cast to bool, so a
        /// non-boolean value makes the cast throw.
        /// </summary>
        public override void OnUpdateControlFromFirstModelItem( EditContextEventArg e )
        {
            if ( e.ItemValue != null )
            {
                bool itemvalue = (bool)e.ItemValue;
                if ( itemvalue )
                {
                   this.checkBox.CheckState = CheckState.Checked;
                }
                else
                {
                    this.checkBox.CheckState = CheckState.Unchecked;
                }
                // Turns three-state off after a concrete value has been loaded, so the user cannot
                // cycle back into the indeterminate state.
                this.checkBox.ThreeState = false;
            }
        }

        protected override bool UpdateModelItemFromControlEnabled
        {
            get
            {
                // Ignores Enabled, unlike the base rule, so only an indeterminate box blocks
                // writing back to the model.
                return !Indeterminate;         
            }
        }

        public override bool OnUpdateModelItemFromControl( EditContextEventArg e )
        {
            bool retvalue = false;
            bool check = this.checkBox.Checked;
            // In three-state mode the state is read explicitly: Indeterminate returns false and
            // leaves the item value untouched, while Checked and Unchecked map to true and false.
            if ( this.checkBox.ThreeState )
            {
                switch ( this.checkBox.CheckState )
                {
                    case CheckState.Indeterminate:
                        return false;
                    case CheckState.Checked:
                        check = true;
                        break;
                    case CheckState.Unchecked:
                    default:
                        check = false;
                        break;
                }
            }
            retvalue = true;
            e.ItemValue = check;
            return retvalue;
        }

        /// <summary>
        /// The getter reads the box's current state, so a user click that leaves Indeterminate
        /// clears it; the setter switches three-state on and off with it.
        /// </summary>
        public override bool Indeterminate
        {
            get
            {
                return this.checkBox.CheckState == CheckState.Indeterminate;
            }
            set
            {
                if ( value )
                {
                    this.checkBox.ThreeState = true;
                    this.checkBox.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    this.checkBox.ThreeState = false;
                }
            }
        }

    }
}
