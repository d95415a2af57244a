/*
 * Base class that ties one model-item property to one WinForms control and moves values in both
 * directions. The collection loads the first selected item through UpdateControlFromFirstModelItem
 * and each further item through UpdateControlFromNextModelItem, which marks the binding
 * indeterminate when a value differs. UpdateModelItemFromControl later writes the control's value
 * back if it changed. Subclasses override the OnUpdate hooks, CompareTypes, Enabled and
 * Indeterminate to fit their control.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Forms;

namespace AlraVia.Cafe.Controls
{
    public class AttributeControlBinding
    {
        /// <summary>
        /// Chooses how UpdateControlsState enables the control: always, only for a single item, or
        /// never.
        /// </summary>
        private AttributeControlBindingAccessibility controlMode;
        private bool indeterminate = false;

        private Control control;
        private String propertyName = "";
        /// <summary>
        /// The property whose attribute supplies the ReadOnlyUI flag; it equals propertyName unless
        /// the second constructor sets it apart.
        /// </summary>
        private String propertyNameForState = "";
        /// <summary>
        /// Value taken from the first model item; later items are compared against it.
        /// </summary>
        private object itemValue = null;

        protected Type attributeDataType = null;

        /// <summary>
        /// True only while a model-to-control update is running, so control event handlers can tell
        /// program-made changes from user edits.
        /// </summary>
        private bool isUpdateFromModel = false;

        public AttributeControlBinding( AttributeControlBindingAccessibility controlMode, Control control, string propertyName, Type attributeDataType )
        {
            this.controlMode = controlMode;
            this.control = control;
            this.propertyName = propertyName;
            this.propertyNameForState = propertyName;
            this.attributeDataType = attributeDataType;
        }

        public AttributeControlBinding( AttributeControlBindingAccessibility controlMode, Control control, string propertyName, string propertyNameForState, Type attributeDataType )
        {
            this.controlMode = controlMode;
            this.control = control;
            this.propertyName = propertyName;
            this.propertyNameForState = propertyNameForState;
            this.attributeDataType = attributeDataType;
        }

        public virtual bool Indeterminate
        {
            get { return this.indeterminate; }
            set { this.indeterminate = value; }
        }    

        public object ItemValue
        {
            get { return this.itemValue; }
            set { this.itemValue = value; }
        }

        public string ItemValueString
        {
            get 
            {
                if ( null == this.itemValue )
                {
                    // Null is shown as an empty string.
                    return "";
                }
                return this.itemValue.ToString();
            }
        }
  
        public virtual bool Enabled
        {
            get { return this.Control.Enabled; }
            set { this.Control.Enabled = value; }
        }

        public Control Control
        {
            get { return this.control; }
        }

        public string ModelItemProperty
        {
            get { return this.propertyName; }
        }

        protected bool IsUpdateFromModel
        {
            get { return this.isUpdateFromModel; }
        }

        public bool CompareItem( object itemvalue )
        {
            return CompareTypes( this.ItemValue, itemvalue );
        }

        /// <summary>
        /// Equality rule used for both the indeterminate check and the change check on write;
        /// subclasses narrow it, for example to a bit mask.
        /// </summary>
        protected virtual bool CompareTypes( object itemvalue1, object itemvalue2 )
        {
            return ModelHelper.CompareObjects( itemvalue1, itemvalue2 );
        }

        private void OnEditModeChanged( IModelItemAttribute attr )
        {
            this.Enabled = false;
        }

        public virtual void UpdateControlFromFirstModelItem( EvalModelItem evalModelItem )
        {
            // Sets the flag before any control is touched so that event handlers fired by the
            // changes see a model update.
            isUpdateFromModel = true;
            this.ItemValue = evalModelItem.EvalPropertyAsObject( this.propertyName );
            IModelItemAttribute attr = evalModelItem.EvalPropertyAsModelItemAttribute( propertyNameForState );
            if ( null != attr )
            {
                if ( attr.ReadOnlyUI )
                {
                    // ReadOnlyUI only ever disables the control here; it never enables it, which
                    // is left to UpdateControlsState.
                    Enabled = false;
                }
            }        
            // Clears any indeterminate state from an earlier selection before the subclass shows
            // the new value.
            this.Indeterminate = false;
            this.OnUpdateControlFromFirstModelItem( new EditContextEventArg( this.ItemValue ) );
            isUpdateFromModel = false;
        }

        public virtual void UpdateControlFromNextModelItem( EvalModelItem evalModelItem )
        {
            isUpdateFromModel = true;
            object itemvalue = evalModelItem.EvalPropertyAsObject( this.ModelItemProperty );
            // Only the first difference switches to indeterminate; once set, later items are not
            // compared again.
            if ( !this.Indeterminate && !CompareItem( itemvalue ) )
            {
                this.Indeterminate = true;
            }
            IModelItemAttribute attr = evalModelItem.EvalPropertyAsModelItemAttribute( propertyNameForState );
            if ( null != attr )
            {
                if ( attr.ReadOnlyUI )
                {
                    Enabled = false;
                }
            }   
            isUpdateFromModel = false;
        }

        public virtual void ResetValue()
        {
            this.ItemValue = null;
        }

        public virtual bool UpdateModelItemFromControl( EvalModelItem evalModelItem )
        {
            // Writes nothing while indeterminate or disabled, so a mixed value shown across
            // several items is not copied onto all of them.
            if ( this.UpdateModelItemFromControlEnabled )
            {
                object itemvalue = evalModelItem.EvalPropertyAsObject( this.ModelItemProperty );
                EditContextEventArg e = new EditContextEventArg( itemvalue );
                // The hook's return value is not used; whether to write is decided only by whether
                // e.ItemValue now differs from the stored value.
                OnUpdateModelItemFromControl( e );
                if ( !CompareTypes( e.ItemValue, itemvalue ) )
                {
                    try
                    {
                        // If setting the property throws, the exception is swallowed and the
                        // method returns false, as if nothing had changed.
                        evalModelItem.EvalSetPropertyValue( this.propertyName, e.ItemValue, this.attributeDataType );
                        return true;
                    }
                    catch ( Exception ) { }
                }
            }         
            return false;        
        }

        protected virtual bool UpdateModelItemFromControlEnabled
        {
            get
            {            
                return !this.Indeterminate && this.Enabled;
            }   
        }

        #region Event Handler

        public virtual void OnUpdateControlFromFirstModelItem( EditContextEventArg arg )
        {
        }

        public virtual bool OnUpdateModelItemFromControl( EditContextEventArg arg )
        {
            return false;
        }

        #endregion

        public virtual void UpdateControlsState( bool isMulti )
        {
            // ReadOnlyForMulti enables the control for one item and disables it when several are
            // selected; unknown modes fall through to disabled.
            switch (controlMode)
            {
                case AttributeControlBindingAccessibility.ReadWrite:            
                    this.Enabled = true;
                    break;
                case AttributeControlBindingAccessibility.ReadOnlyForMulti:
                    this.Enabled = !isMulti;
                    break;
                case AttributeControlBindingAccessibility.ReadOnly:
                default:
                    this.Enabled = false;
                    break;
            }
        }
    
    }

}
