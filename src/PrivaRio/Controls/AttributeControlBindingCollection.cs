/*
 * Holds the attribute bindings of one view and runs each update step across all of them.
 * UpdateControls first sets every control's enabled state from the selection size, then loads the
 * first model item into all bindings and compares every later item against it.
 * UpdateModelItemCollection writes the controls back into each item and returns the items that
 * actually changed.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Views;
using AlraVia.Cafe.Model;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
    /// <summary>
    /// Summary description for AttributeControlBindingCollection.
    /// </summary>
    public class AttributeControlBindingCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Stored by the constructor and not read in the code here.
        /// </summary>
        private IView view;

        public AttributeControlBindingCollection( IView view )
        {
            this.view = view;
        }

        public int Add( AttributeControlBinding attributeControlBinding )
        {
            return this.List.Add( attributeControlBinding );
        }

        public bool Contains( AttributeControlBinding attributeControlBinding )
        {
            return this.List.Contains( attributeControlBinding );
        }

        /// <summary>
        /// Returns the index of a binding object in the collection.
        /// </summary>
        public int IndexOf( AttributeControlBinding attributeControlBinding )
        {
            return this.List.IndexOf( attributeControlBinding );
        }

        public void Insert( int index, AttributeControlBinding attributeControlBinding )
        {
            this.List.Insert( index, attributeControlBinding );
        }

        public void Remove( AttributeControlBinding attributeControlBinding )
        {
            this.List.Remove( attributeControlBinding );
        }

        /// <summary>
        /// Indexer property for the collection.
        /// </summary>
        public AttributeControlBinding this[int index]
        {
            get
            {
                return this.List[index] as AttributeControlBinding;
            }
        }

        public void UpdateControlFromNextModelItem( EvalModelItem evalModelItem )
        {
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                attrControlBinding.UpdateControlFromNextModelItem( evalModelItem );
            }
        }

        public void UpdateControlsState( bool isMulti )
        {
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                attrControlBinding.UpdateControlsState( isMulti );
            }
        }

        public void UpdateControls( IModelItemCollection modelItemCollection )
        {
            if ( modelItemCollection != null )
            {
                // Sets the enabled state first, so the ReadOnlyUI check during loading can still
                // disable a control afterwards.
                UpdateControlsState( modelItemCollection.Count > 1 );
                // The first item sets each binding's value; every later item can only turn a
                // binding indeterminate.
                bool first = true;
                foreach ( IModelItem modelItem in modelItemCollection )
                {
                    EvalModelItem evalModelItem = new EvalModelItem( modelItem );
                    if ( first )
                    {
                        first = false;
                        UpdateControlFromFirstModelItem( evalModelItem );
                    }
                    else
                    {
                        UpdateControlFromNextModelItem( evalModelItem );
                    }
                }
            }
        }      

        public void DisableControls()
        {
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                attrControlBinding.Enabled = false;
            }
        }

        public IModelItemCollection<IModelItem> UpdateModelItemCollection( IModelItemCollection modelItemCollection )
        {
            // Only items for which at least one binding wrote a new value are added, so an empty
            // result means nothing changed.
            ModelItemCollection<IModelItem> updatedModelItemCollection = new ModelItemCollection<IModelItem>( ModelItemCollectionKeyMode.RuntimeId, true );
            foreach ( IModelItem modelItem in modelItemCollection )
            {
                EvalModelItem evalModelItem = new EvalModelItem( modelItem );
                // Every binding is applied to every item; a binding that declines to write leaves
                // that property as it is.
                bool updated = this.UpdateModelItemFromControl( evalModelItem );
                if ( updated )
                {
                    updatedModelItemCollection.Add( modelItem );
                }
            }
            return updatedModelItemCollection;
        }

        public AttributeControlBinding GetAttributeControlBindingByControl( Control control )
        {
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                if ( attrControlBinding.Control == control )
                {
                    // Returns the first binding whose control is the same object; null if none
                    // matches.
                    return attrControlBinding;
                }
            }
            return null;
        }

        private void UpdateControlFromFirstModelItem( EvalModelItem evalModelItem )
        {
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                attrControlBinding.UpdateControlFromFirstModelItem( evalModelItem );
            }
        }    

        private bool UpdateModelItemFromControl( EvalModelItem evalModelItem )
        {
            bool updateVal = false;

            // Runs all bindings even after one has reported a change, so every edited property is
            // written.
            foreach ( AttributeControlBinding attrControlBinding in this )
            {
                if ( attrControlBinding.UpdateModelItemFromControl( evalModelItem ) )
                {
                    updateVal = true;
                }
            }
            return updateVal;
        }

    }
}
