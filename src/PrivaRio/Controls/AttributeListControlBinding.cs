/*
 * Binds a property holding a list of strings to the items of a ListBox or ComboBox. Loading copies
 * every element of the value into the control's items, saving builds a new StringCollection from
 * those items, and an indeterminate state replaces the items with a single "-". Values are
 * compared element by element through their text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Model;
using System.Collections.Specialized;
using System.Collections;

namespace AlraVia.Cafe.Controls
{
    public class AttributeListControlBinding : AttributeControlBinding
    {
        private ListControl listControl;

          public AttributeListControlBinding(AttributeControlBindingAccessibility controlMode, ListBox control, string modelItemProperty, Type attributeDataType)
            : base(controlMode, control, modelItemProperty, attributeDataType)
        {
            this.listControl = control;
            // Clears any items set up in the designer, so the items come only from the model.
            control.Items.Clear();
        }

        public AttributeListControlBinding(AttributeControlBindingAccessibility controlMode, ComboBox control, string modelItemProperty, Type attributeDataType)
            : base(controlMode, control, modelItemProperty, attributeDataType)
        {
            this.listControl = control;
            control.Items.Clear();
        }
     
        public override void OnUpdateControlFromFirstModelItem( EditContextEventArg e )
        {
            if ( e.ItemValue != null )
            {
              
                // A non-null value must be a list of strings, since each element is cast to string
                // as it is added.
                IList itemvalue = e.ItemValue as IList;
                this.ListControlItems.Clear();                
                foreach ( string stringvalue in itemvalue )
                {
                    this.ListControlItems.Add( stringvalue );
                }
            }
        }

        public override bool OnUpdateModelItemFromControl( EditContextEventArg e )
        {
            bool retvalue = true;
            // A fresh collection is always produced, so the returned value is never the same
            // object as the one held by the model item.
            StringCollection collection = new StringCollection();
            e.ItemValue = collection;
            IList itemvalue = e.ItemValue as IList;
            itemvalue.Clear();
            foreach ( Object obj in this.ListControlItems )
            {
                string stringvalue = obj as string;
                itemvalue.Add( stringvalue );
            }
            return retvalue;
        }

        public override bool Indeterminate
        {
            get
            {
                // True only while the flag is set and the first item is the "-" placeholder.
                return base.Indeterminate && ( this.ListControlItems.Count > 0 ) && ( this.ListControlItems[ 0 ].ToString() == "-" );
            }
            set
            {
                base.Indeterminate = value;
                if ( value )
                {
                    // Setting true replaces all items with "-"; setting false leaves the items as
                    // they are until the next load.
                    this.ListControlItems.Clear();
                    this.ListControlItems.Add( "-" );
                }
            }
        }

        protected override bool CompareTypes( object itemvalue1, object itemvalue2 )
        {
            bool retval = false;
            // Two nulls are equal and a null against a value is not.
            if ( ( itemvalue1 == null ) || ( itemvalue2 == null ) )
            {
                retval = itemvalue1 == itemvalue2;
            }
            else
            if ( ( itemvalue1 is IList ) && ( itemvalue2 is IList ) )
            {
                IList list1 = itemvalue1 as IList;
                IList list2 = itemvalue2 as IList;
                // Lists of different length differ; otherwise each pair of elements is compared by
                // ToString, so ["a","b"] equals ["a","b"] but not ["b","a"]. Two non-null values
                // that are not both lists count as different.
                if ( list1.Count == list2.Count )
                {
                    retval = true;
                    for ( int counter = 0; counter < list1.Count; counter++ )
                    {
                        if ( list1[ counter ].ToString() != list2[ counter ].ToString() )
                        {
                            retval = false;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Gives ListBox and ComboBox items a common IList view; any other control yields null.
        /// </summary>
        private IList ListControlItems
        {
            get
            {
                if ( this.listControl is ListBox )
                {
                    ListBox listbox = this.listControl as ListBox;
                    return listbox.Items;
                }                
                else
                if ( this.listControl is ComboBox )
                {
                    ComboBox combobox = this.listControl as ComboBox;
                    return combobox.Items;
                }
                return null;
            }
        }

    }
}
