/*
 * Event argument carrying one string message, which handlers can both read and replace through the
 * Message property.
 */
using System;

namespace DrabeTix.Art.Engine
{
    public class StringEventArgs : EventArgs
    {
        private string message;

        public StringEventArgs(string message)
            : base()
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
