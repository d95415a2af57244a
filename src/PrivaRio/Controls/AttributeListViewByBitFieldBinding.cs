/*
 * Binds a single bit of an Int64 model property to the check box of one item in a ListView, so
 * several bindings can share one ListView, one bit each. Loading sets the item's check from the
 * masked bit, saving sets or clears only that bit and keeps the others, and CompareTypes compares
 * only the masked bits. The ItemCheck handler turns user clicks into a three-state cycle while
 * several items disagree and blocks clicks on disabled items. The handleItemCheckedEvent flag
 * keeps the handler from reacting to checks made by this binding.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Forms;




namespace AlraVia.Cafe.Controls
{
    public class AttributeListViewByBitFieldBinding : AttributeControlBinding
    {
        private ListView listView;
        /// <summary>
        /// Position of this binding's item in the ListView; the methods check it against the item
        /// count before use.
        /// </summary>
        private int listViewItemIndex;
        /// <summary>
        /// Bits that this binding owns in the Int64 value.
        /// </summary>
        private Int64 bitFieldMask;
        /// <summary>
        /// Cleared while the binding itself changes an item's check, so its own ItemCheck handler
        /// does not react.
        /// </summary>
        private bool handleItemCheckedEvent = true;
        /// <summary>
        /// Own enabled flag, used instead of the ListView's, since the list is shared by several
        /// bindings.
        /// </summary>
        private bool enabled = true;

        public AttributeListViewByBitFieldBinding( AttributeControlBindingAccessibility controlMode, ListView listView, string modelItemProperty, Int64 bitFieldMask, int listViewItemIndex, Type attributeDataType )
            : base( controlMode, listView, modelItemProperty, attributeDataType )
        {
            this.listView = listView;
            // Every binding on the same ListView subscribes; each handler filters on its own item
            // index.
            this.listView.ItemCheck += new ItemCheckEventHandler( listView_ItemCheck );
            this.listViewItemIndex = listViewItemIndex;
            this.bitFieldMask = bitFieldMask;
        }

        private AttributeControlBindingListViewItem GetListViewItem( int index )
        {
            if ( ( 0 <= index ) && ( index < this.listView.Items.Count ) )
            {
                ListViewItem item = this.listView.Items[ index ];
                // Returns null for an index out of range or an item of another type.
                return item as AttributeControlBindingListViewItem;
            }
            return null;
        }
       
        #region ListView Item Event Handling
     
        public override void OnUpdateControlFromFirstModelItem( EditContextEventArg e )
        {
            if ( e.ItemValue != null )
            {
                Int64 longvalue = (Int64)e.ItemValue;
                if ( ( 0 <= this.listViewItemIndex ) && ( this.listViewItemIndex < this.listView.Items.Count ) )
                {
                    AttributeControlBindingListViewItem item = GetListViewItem( this.listViewItemIndex );
                    // Checked when any bit of the mask is set in the value; with mask 4, a value
                    // of 6 checks the item and 3 does not.
                    item.Checked = ( longvalue & this.bitFieldMask ) == 0 ? false : true;
                    item.CheckState = item.Checked ? CheckState.Checked : CheckState.Unchecked;
                    item.IsTristate = false;
                }
            }
        }

        public override bool OnUpdateModelItemFromControl( EditContextEventArg e )
        {
            bool retvalue = true;
            if ( ( 0 <= this.listViewItemIndex ) && ( this.listViewItemIndex < this.listView.Items.Count ) )
            {
                // A null model value is treated as 0.
                Int64 longvalue = ( e.ItemValue != null ) ? (Int64)e.ItemValue : 0;
                AttributeControlBindingListViewItem item = GetListViewItem( this.listViewItemIndex );
                // A disabled or indeterminate item leaves the value as it was.
                if ( item.Enabled && ( item.CheckState != CheckState.Indeterminate ) )
                {
                    if ( item.Checked )
                    {
                        // For example, with the value 11 (binary 1011) and mask 2, setting gives
                        // 11 and clearing gives 9 (binary 1001); the other bits never change.
                        longvalue = longvalue | this.bitFieldMask;
                    }
                    else
                    {
                        // Equal to longvalue with the mask bits cleared.
                        longvalue = ~( ~longvalue | this.bitFieldMask );
                    }
                }
                e.ItemValue = longvalue;
            }
            else
            {
                retvalue = false;
            }
            return retvalue;
        }

        public override bool Indeterminate
        {
            get
            {
                return base.Indeterminate;
            }
            set
            {
                base.Indeterminate = value;
                ListViewItem item = GetListViewItem( this.listViewItemIndex );
                if ( item is AttributeControlBindingListViewItem )
                {
                    AttributeControlBindingListViewItem attritem = item as AttributeControlBindingListViewItem;
                    if ( value )
                    {
                        attritem.IsTristate = true;
                        attritem.CheckState = CheckState.Indeterminate;

                        // Unchecks the item with the handler muted, so this change does not run
                        // the three-state logic below.
                        this.handleItemCheckedEvent = false;
                        attritem.Checked = false;
                        this.handleItemCheckedEvent = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only the bits under the mask are compared, with null read as 0. For example, with mask 4
        /// the values 5 and 4 are equal, so items that differ only in other bits do not make this
        /// binding indeterminate.
        /// </summary>
        protected override bool CompareTypes( object itemvalue1, object itemvalue2 )
        {
            Int64 longvalue1 = 0;
            Int64 longvalue2 = 0;
          
            if ( itemvalue1 != null )
            {
                Int64 iv = (Int64)itemvalue1;
                longvalue1 = iv & this.bitFieldMask;
            }
            if ( itemvalue2 != null )
            {
                Int64 iv = (Int64)itemvalue2;
                longvalue2 = iv & this.bitFieldMask;
            }

            return longvalue1 == longvalue2;     
        }

        private void listView_ItemCheck( object sender, ItemCheckEventArgs e )
        {          
            // Reacts only to its own item, and only when the change did not come from this
            // binding; the flag is also cleared at once so that changes made inside the handler do
            // not re-enter it.
            if ( this.handleItemCheckedEvent && ( this.listViewItemIndex == e.Index ) )
            {
                this.handleItemCheckedEvent = false;
                AttributeControlBindingListViewItem item = GetListViewItem( this.listViewItemIndex );

                // Disabled items keep their state against user clicks, but changes made while
                // loading from the model still go through.
                if ( ( !item.Enabled ) && ( !IsUpdateFromModel ) )
                {                    
                    e.NewValue = e.CurrentValue;                    
                }
                else
                if (item.IsTristate)
                {
                    // In three-state mode the clicks cycle: from Unchecked a check becomes
                    // Indeterminate with the box shown unchecked, a click from Indeterminate
                    // becomes Checked, and a click from Checked goes back to Unchecked.
                    if ( (CheckState.Checked == e.NewValue ) && ( item.CheckState == CheckState.Unchecked ) )
                    {
                        e.NewValue = CheckState.Unchecked;
                        item.CheckState = CheckState.Indeterminate;
                        this.Indeterminate = true;
                    }
                    else
                    {
                        item.CheckState = e.NewValue;
                        this.Indeterminate = false;
                    }
                }
                this.handleItemCheckedEvent = true;
            }
        }
       
        #endregion
        
        /// <summary>
        /// Enables or disables only this binding's item, so the other bindings on the same ListView
        /// are not affected.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                AttributeControlBindingListViewItem item = GetListViewItem( this.listViewItemIndex );
                if (item != null)
                {
                    item.Enabled = value;
                }                
            }                
        }

    }
}
