using System;

namespace DrabeTix.Splitter
{
    /// <summary>
    /// Eventargs containing string
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        /// <summary>
        /// The message string
        /// </summary>
        private string message;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public StringEventArgs(string message)
        {
            // The message is stored as given, null included. The public setter lets handlers
            // replace it after the event is raised.
            this.message = message;
        }
        #region Public properties

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        #endregion Public properties
    }
}
