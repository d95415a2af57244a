using System;
using System.Windows.Forms;

namespace AlraVia.Customization.Model
{
    /// <summary>
    /// Event arguments of the IModel events
    /// </summary>
    public class ModelEventArgs : EventArgs
    {
        /// <summary>
        /// default User-Interface result
        /// </summary>
        private DialogResult result = DialogResult.Yes;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ModelEventArgs()
        {
        }

        /// <summary>
        /// Gets and sets the result of a modal user-interface in response to the event
        /// </summary>
        public DialogResult Result
        {
            get
            {
                // The default of Yes means a handler that never sets Result lets the requested
                // action go ahead.
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }
    }
}
