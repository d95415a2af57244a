using System;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Encapsulates the hot folders error handling.
    /// </summary>
    public static class ErrorHandler
    {
        /// <summary>
        /// Occurs when an internal hot folders error occurs.
        /// </summary>
        public static event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Represents an error event info that is passed to the <see cref="Error">Error event handler</see>.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            private readonly Exception error;

            /// <summary>
            /// Initializes a new instance of the <see cref="ErrorEventArgs" /> class.
            /// </summary>
            /// <param name="error">The error.</param>
            public ErrorEventArgs(Exception error)
            {
                // Stored as given, so a null exception is passed through to subscribers.
                this.error = error;
            }

            /// <summary>
            /// Gets the error.
            /// </summary>
            /// <value>The error.</value>
            public Exception Error
            {
                get { return error; }
            }
        }

        /// <summary>
        /// Raises Error with the sender unchanged; when nobody has subscribed the exception is
        /// dropped silently, so it is neither rethrown nor logged here.
        /// </summary>
        internal static void ShowError(object sender, Exception ex)
        {
            // Reading the event field and invoking it in two steps means a subscriber removed on
            // another thread in between can leave it null at invocation.
            if (Error != null)
            {
                Error(sender, new ErrorEventArgs(ex));
            }
        }
    }
}
