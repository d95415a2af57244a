using System;

namespace BELRAVEL.Adapters
{
    /// <summary>
    /// Provides the arguments of the gesture event, which is fired if the
    /// user has gestured using the mouse
    /// </summary>
    public class GestureEventArgs: EventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="GestureEventArgs" /> class.
        /// </summary>
        /// <param name="type">The gesture type</param>
        public GestureEventArgs(GestureType type)
        {
            // The gesture is fixed at construction; handlers can read it but not change it.
            this.type = type;
        }

        /// <summary>
        /// The gesture type
        /// </summary>
        protected GestureType type;

        /// <summary>
        /// Provides the gesture type
        /// </summary>
        public GestureType Gesture
        {
            get { return type; }
        }
    }
}
