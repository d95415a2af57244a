using System;
using System.Drawing;

namespace BELRAVEL.Adapters
{
    using Rectangle = System.Drawing.Rectangle;
    /// <summary>
    /// Provides the arguments of the committed event, which is fired if the
    /// user has committed a result and a data type has edited.
    /// </summary>
    public class CommittedEventArgs: EventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="CommittedEventArgs" /> class.
        /// </summary>
        /// <param name="text">The text of the result</param>
        /// <param name="box">The box of the result</param>
        /// <param name="mouseZone">The mouse zone of the result</param>
        /// <param name="resultManager">The result manager</param>
        public CommittedEventArgs(string text, Rectangle box, Rectangle mouseZone, ResultManager resultManager)
        {
            // The rectangles are value types and are copied here, so later changes to the caller's
            // rectangles do not show. The result manager is shared by reference. The text is
            // stored without a null check.
            this.text = text;
            this.box = box;
            this.mouseZone = mouseZone;
            this.resultManager = resultManager;
        }

        /// <summary>
        /// The text
        /// </summary>
        protected string text;

        /// <summary>
        /// The box
        /// </summary>
        protected Rectangle box;

        /// <summary>
        /// The mouse zone
        /// </summary>
        protected Rectangle mouseZone;

        /// <summary>
        /// The result manager
        /// </summary>
        protected ResultManager resultManager;

        /// <summary>
        /// Provides the text
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Provides the box
        /// </summary>
        public Rectangle Box
        {
            get { return box; }
        }

        /// <summary>
        /// Provides the mouse zone
        /// </summary>
        public Rectangle MouseZone
        {
            get { return mouseZone; }
        }

        /// <summary>
        /// Provides the result manager
        /// </summary>
        public ResultManager ResultManager
        {
            get { return resultManager; }
        }
    }
}
