using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Forms
{
    /// <summary>
    /// Summary description for EditContextEventArg.
    /// </summary>
    public class EditContextEventArg
    {
        #region Class Member Variables

        private object itemValue;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="itemValue">The value that we hold.</param>
        public EditContextEventArg(object itemValue)
        {
            //check to see if attribute is array.
            //if it is then clone it so that it does not get changed unexpectedly.
            if( itemValue is System.Array )
            {
                this.ItemValue = ((System.Array)itemValue).Clone();
            }
            else if( itemValue is System.Collections.IList )
            {
                // Lists are copied into a new instance of the same type, filled item by item, so
                // later adds or removes on the caller's list do not show here. The items
                // themselves are shared, not cloned.
                this.ItemValue = System.Activator.CreateInstance( itemValue.GetType() );
                foreach( object o in (itemValue as System.Collections.IList) )
                {
                    (this.ItemValue as System.Collections.IList).Add( o );
                }
            }
            else
            {
                // Non-list values, including null, are held by reference as given.
                this.itemValue = itemValue;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value of the event.
        /// </summary>
        public object ItemValue
        {
            get
            {
                return itemValue;
            }
            set
            {
                itemValue = value;
            }
        }

        /// <summary>
        /// Gets the string representation of the value.
        /// </summary>
        public string ItemValueString
        {
            get
            {
                // A null value gives an empty string, so callers never get null here.
                if( itemValue == null )
                {
                    return "";
                }
                return itemValue.ToString();
            }
        }

        #endregion
    }
}
