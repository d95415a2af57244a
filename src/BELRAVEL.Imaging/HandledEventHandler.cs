/*
 * Wraps another event's arguments and lets handlers flag that event as handled.
 */
using System;

namespace BELRAVEL.Imaging
{
    public class HandledEventHandler : EventArgs
    {
        public HandledEventHandler(EventArgs e)
        {
            EventArgs = e;
        }

        public EventArgs EventArgs { get; }

        /// <summary>
        /// Public field that starts false until a handler sets it.
        /// </summary>
        public bool Handled;
    }
}
