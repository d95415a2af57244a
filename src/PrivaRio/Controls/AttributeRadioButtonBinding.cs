/*
 * Binds a model attribute to a group of radio buttons, where button i stands for model value i in
 * a parallel array. Loading checks the button whose value matches the item value, or marks the
 * group indeterminate when none matches; saving stores the value of the checked button. The first
 * button stands for the whole group as the base class's control.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Forms;

namespace AlraVia.Cafe.Controls
{
    public class AttributeRadioButtonBinding : AttributeControlBinding
    {
        private RadioButton[] radioButtons;
        /// <summary>
        /// Parallel to radioButtons: the same index links a button to its model value.
        /// </summary>
        private object[] modelValues;

        public AttributeRadioButtonBinding( AttributeControlBindingAccessibility controlMode, RadioButton[] radioButtons, object[] modelValues, string modelItemProperty, Type attributeDataType )
            : base( controlMode, radioButtons[0], modelItemProperty, attributeDataType )
        {
            this.radioButtons = radioButtons;
            this.modelValues = modelValues;
        }
     
        /// <summary>
        /// Returns the index of the first model value equal to the given value under CompareTypes,
        /// or -1 when none matches.
        /// </summary>
        private int GetRadioButtonNumber( object radioBtnValue )
        {
            int radioBtnNumber = 0;
            foreach ( object value in this.modelValues )
            {
                if ( CompareTypes( value, radioBtnValue ) )
                {
                    return radioBtnNumber;
                }
                radioBtnNumber++;
            }
            return -1;
        }

        private int GetCheckedRadioButtonNumber()
        {
            int radioBtnNumber = 0;
            foreach ( RadioButton radioBtn in this.radioButtons )
            {
                if ( radioBtn.Checked )
                {
                    return radioBtnNumber;
                }
                radioBtnNumber++;
            }
            return -1;
        }

        /// <summary>
        /// Counts down through the values; a negative or too large index never reaches zero and
        /// returns null.
        /// </summary>
        private object GetRadioButtonValue( int radioBtnNumber )
        {
            foreach ( object value in this.modelValues )
            {
                if ( radioBtnNumber == 0 )
                {
                    return value;
                }
                radioBtnNumber--;
            }
            return null;
        }

        /// <summary>
        /// Like GetRadioButtonValue, so the -1 from a failed lookup yields null.
        /// </summary>
        private RadioButton GetRadioButton( int radioBtnNumber )
        {
            foreach ( RadioButton radioBtn in this.radioButtons )
            {
                if ( radioBtnNumber == 0 )
                {
                    return radioBtn;
                }
                radioBtnNumber--;
            }
            return null;
        }

        public override bool Enabled
        {
            get
            {
                // Reports enabled when at least one button is enabled; null entries are skipped.
                bool retenabled = false;
                foreach ( RadioButton radiobutton in this.radioButtons )
                {
                    if ( 
                          (radiobutton != null ) && radiobutton.Enabled )
                    {
                        retenabled = true;
                        break;
                    }
                }
                return retenabled;
            }
            set
            {
                foreach ( RadioButton radiobutton in this.radioButtons )
                {
                     radiobutton.Enabled = value;
                }
            }
        }

        public override void OnUpdateControlFromFirstModelItem( EditContextEventArg e )
        {
            // For example, with values {"A","B"} and an item value of "B", button 1 is checked; a
            // value of "C" gives -1, no button, and an indeterminate group.
            int radioBtnNumber = GetRadioButtonNumber( e.ItemValue );
            RadioButton radioButton = GetRadioButton( radioBtnNumber );
            if ( radioButton == null )
            {
                this.Indeterminate = true;
            }
            else
            {
                this.Indeterminate = false;
                radioButton.Checked = true;
            }
        }

        public override bool OnUpdateModelItemFromControl( EditContextEventArg e )
        {
            bool retvalue = false;
            if ( Enabled )
            {
                // With no button checked the index is -1, so null is stored as the item value.
                int radioBtnNumber = GetCheckedRadioButtonNumber();
                object modelValue = GetRadioButtonValue( radioBtnNumber );
                e.ItemValue = modelValue;
                retvalue = true;
            }
            return retvalue;
        }

        public override bool Indeterminate
        {
            get
            {
                // Stays indeterminate only while the flag is set and no button is checked; once
                // the user picks a button it reads false.
                bool indeterminate = base.Indeterminate;
                int checkedbtnnumber = GetCheckedRadioButtonNumber();
                if ( ( indeterminate == true ) && ( checkedbtnnumber < 0 ) )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                base.Indeterminate = value;
                if ( value )
                {
                    // Setting true unchecks every button, so none is shown as selected.
                    foreach ( RadioButton radiobutton in this.radioButtons )
                    {
                        radiobutton.Checked = false;
                    }
                }
            }
        }

    }
}
