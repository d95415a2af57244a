/*
 * Binds a model attribute to a ComboBox through two parallel arrays, where the model value at
 * position i is shown as the display string at position i. Loading rebuilds the item list if
 * needed, finds the model value's position and selects the matching display string, and saving
 * maps the selected text back to the model value at the same position. The constructor taking a
 * string array uses the same array for both lists and also allows free text. A "-" item stands for
 * a mixed value across several items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlraVia.Cafe.Model;
using System.Collections;
using AlraVia.Cafe.Forms;
using System.Diagnostics;

namespace AlraVia.Cafe.Controls
{
    public class AttributeComboBoxBinding : AttributeControlBinding
    {
        protected ComboBox comboBox;
        /// <summary>
        /// Parallel to modelValues: the same index links a display string to its model value.
        /// </summary>
        private String[] displayValues = new string[]{};
        private Array modelValues = new object[]{};         

        protected virtual String[] DisplayValues
        {
            get
            {
                return this.displayValues;
            }
        }
        protected virtual Array ModelValues
        {
            get
            {
                return this.modelValues;
            }
        }

        /// <summary>
        /// Set only by the string-array constructor; in that mode the combo's text is read and
        /// written directly as the model value.
        /// </summary>
        private bool allowTextBoxInput = false;

        public AttributeComboBoxBinding( AttributeControlBindingAccessibility controlMode, ComboBox control, string modelItemProperty, String[] modelValues )
            : base( controlMode, control, modelItemProperty, typeof( string ) )
        {
            this.comboBox = control;
            this.allowTextBoxInput = true;
            // The same array serves as both model and display values, so each string is shown as
            // itself.
            OnUpdateComboBox( modelValues, modelValues );
        }

        public AttributeComboBoxBinding( AttributeControlBindingAccessibility controlMode, ComboBox control, string modelItemProperty, Type attributeDataType, Array modelValues, String[] displayValues )
            : base( controlMode, control, modelItemProperty, attributeDataType )
        {
            this.comboBox = control;
            OnUpdateComboBox( modelValues, displayValues );
        }

        /// <summary>
        /// Replaces both arrays but not the visible items; UpdateComboBoxItems rebuilds them on the
        /// next load from the model.
        /// </summary>
        public void OnUpdateComboBox( Array modelValues, String[] displayValues )
        {
            this.displayValues = displayValues;
            this.modelValues = modelValues;
        }

        public override void OnUpdateControlFromFirstModelItem( EditContextEventArg e )
        {
            // Brings the item list in line with DisplayValues before searching it for the entry to
            // select.
            UpdateComboBoxItems();
            int itemnumber = 0;
            try
            {
                // For example, with model values {1, 2} and display values {"Low", "High"}, an
                // item value of 2 matches at index 1, so the item whose text is "High" is
                // selected; no match leaves the selection unchanged.
                foreach ( object modelvalue in this.ModelValues )
                {
                    if ( CompareTypes( modelvalue, e.ItemValue ) )
                    {
                        int counter = 0;
                        foreach ( string item in this.comboBox.Items )
                        {
                            if ( String.Compare( this.DisplayValues[ itemnumber ], item ) == 0 )
                            {
                                this.comboBox.SelectedIndex = counter;
                                break;
                            }
                            counter++;
                        }
                        break;
                    }
                    itemnumber++;
                }
                if ( allowTextBoxInput )
                {
                    // In free-text mode the value is also written as the text, which shows values
                    // that are not in the list; the cast to String requires a string or null.
                    this.comboBox.Text = (String)e.ItemValue;
                }
            }
            catch ( Exception exc )
            {
                // Errors from the search or the casts are written to trace output and the control
                // keeps its previous state.
                Trace.WriteLine( exc );
            }
        }
             

        /// <summary>
        /// Rebuilds the items only when the current items, ignoring "-", differ from DisplayValues
        /// as a set. For example, items {"A","B"} with display values {"A","B"} are kept, while
        /// display values {"A","C"} or {"A"} cause a rebuild.
        /// </summary>
        private void UpdateComboBoxItems()
        {
            System.Collections.Hashtable ht = new Hashtable();
            foreach ( string item in this.comboBox.Items )
            {
                if ( !item.Equals( "-" ) )
                {
                    ht.Add( item, false );
                }
            }
            // A count mismatch alone already forces a rebuild; the loop below catches display
            // values that are missing from the items.
            bool modeignored = (ht.Count != this.DisplayValues.Length);
            foreach ( string displayvalue in this.DisplayValues )
            {
                if ( !ht.ContainsKey( displayvalue ) )
                {
                    modeignored = true;
                    break;
                }
            }             
            if ( modeignored )
            {
                this.comboBox.Items.Clear();
                // Re-adds the "-" placeholder at the top when the binding is currently
                // indeterminate.
                if ( Indeterminate )
                {
                    this.comboBox.Items.Add( "-" );
                }
                foreach ( string displayvalue in this.DisplayValues )
                {
                    this.comboBox.Items.Add( displayvalue );
                }
            }
        }

        public override bool OnUpdateModelItemFromControl( EditContextEventArg e )
        {
            bool retvalue = false;
            if ( Enabled )
            {
                int counter = 0;
                string stringvalue = comboBox.Text;
                // Free-text mode stores the text as is and turns an empty text into null.
                if ( allowTextBoxInput )
                {
                    e.ItemValue = String.IsNullOrEmpty( stringvalue ) ? null : stringvalue;
                    retvalue = true;
                }
                else
                {
                    // Otherwise the text must equal one of the display strings exactly, and the
                    // model value at the same position is stored; text that matches nothing
                    // returns false and leaves the item value unchanged.
                    foreach ( string displayvalue in this.DisplayValues )
                    {
                        if ( String.Compare( displayvalue, stringvalue ) == 0 )
                        {
                            int counter2 = 0;
                            foreach ( object modelvalue in this.ModelValues )
                            {
                                if ( counter2 == counter )
                                {
                                    e.ItemValue = modelvalue;
                                    retvalue = true;
                                    break;
                                }
                                counter2++;
                            }
                            break;
                        }
                        counter++;
                    }
                }
            }
            return retvalue;
        }

        private bool LookupItem( string stringvalue )
        {
            foreach ( string itemstring in this.comboBox.Items )
            {
                if ( itemstring == stringvalue )
                {
                    return true;
                }
            }
            return false;
        }

        public override bool Indeterminate
        {
            get
            {
                // Counts as indeterminate only while the flag is set and the text still shows "-";
                // choosing a real entry clears it.
                return base.Indeterminate && ( this.comboBox.Text == "-" );
            }
            set
            {
                // Setting true adds a single "-" item if it is absent and shows it; setting false
                // removes it from the list.
                base.Indeterminate = value;
                if ( value )
                {
                    if ( !LookupItem( "-" ) )
                    {
                        this.comboBox.Items.Add( "-" );
                    }
                    this.comboBox.Text = "-";
                }
                else
                {
                    if ( LookupItem( "-" ) )
                    {
                        this.comboBox.Items.Remove( "-" );
                    }
                }

            }
        }
    }
}
