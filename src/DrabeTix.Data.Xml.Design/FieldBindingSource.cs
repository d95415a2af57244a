using System;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// Specialized version of <c>BindingSource</c> to manage different <c>FieldBindingProxy</c>.
    /// </summary>
    public class FieldBindingSource : System.Windows.Forms.BindingSource
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>FieldBindingSource</c> class.
        /// </summary>
        public FieldBindingSource() : base() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method returns the field with the given name
        /// </summary>
        /// <param name="name">The field name</param>
        /// <returns>The <c>FieldBindingProxy</c> with the given name</returns>
        public FieldBindingProxy GetFieldByName(string name)
        {
            // Every item is cast to FieldBindingProxy, so any other item type in the list throws
            // InvalidCastException.
            foreach (FieldBindingProxy field in this)
            {
                // A null name never matches, not even a field whose name is null; the first match
                // in list order wins.
                if (field.Name != null && name != null && field.Name.Equals(name))
                {
                    return field;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the current field identified by its name.
        /// </summary>
        /// <param name="name">The name of the field we are searching for.</param>
        /// <returns>The field or null if nothing was found.</returns>
        public FieldBindingProxy CurrentFieldByName(string name)
        {
            // The counter tracks the list index so that Position can be set to the matched field.
            int i = 0;
            foreach (FieldBindingProxy field in this)
            {
                if (field.Name != null && name != null && field.Name.Equals(name))
                {
                    // Setting Position raises PositionChanged, so listeners such as the centering
                    // adapter react to this lookup.
                    this.Position = i; //Update position
                    return field;
                }
                i++;
            }

            // When nothing matches, Position keeps its old value.
            return null;    //We reached end of fields
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the typesafe current <c>FieldBindingProxy</c> object.
        /// </summary>
        public FieldBindingProxy CurrentField
        {
            get
            {
                return (FieldBindingProxy)this.Current;
            }
        }

        /// <summary>
        /// Moves the current item pointer to the next item, or the first item 
        /// if at the end of the list.
        /// </summary>
        public void NextRoundTrip()
        {
            // On an empty list Count - 1 is -1, which matches the Position of an empty source, so
            // MoveFirst is called.
            if (Position == Count - 1)
            {
                MoveFirst();
                return;
            }

            MoveNext();
        }

        #endregion
    }
}
