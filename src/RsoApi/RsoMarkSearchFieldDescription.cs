using System;
using System.Drawing;

namespace RsoApi
{
    /// <summary>
    /// This class implements a Rso mark search field description.
    /// </summary>
    [RsoProjectCreatorType("RsoApi.RsoMarkSearchProjectCreator")]
    public class RsoMarkSearchFieldDescription : RsoFieldDescription
    {
        /// <summary>
        /// Sizes are in mm and converted to 1/100 mm. A value of 0 or less means the size is not
        /// checked.
        /// </summary>
        private MarkType type;
        private double minWidth;
        private double maxWidth;
        private double minHeight;
        private double maxHeight;
        /// <summary>
        /// Position is in mm and is converted to 1/100 mm by SetPosition.
        /// </summary>
        private PointF position;

        /// <summary>
        /// Constructs a object of type <c>RsoMarkSearchFielddescription</c>.
        /// </summary>
        public RsoMarkSearchFieldDescription() : base() { }


        /// <summary>
        /// The mark type, i.e. single stroke or point.
        /// </summary>
        public MarkType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The Minimum Width of a mark.
        /// </summary>
        public double MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        /// <summary>
        /// The Maximum Width of a mark.
        /// </summary>
        public double MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        /// <summary>
        /// The Minimum Height of a mark.
        /// </summary>
        public double MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }

        /// <summary>
        /// The Maximum Height of a mark.
        /// </summary>
        public double MaxHeight
        {
            get { return maxHeight; }
            set { maxHeight = value; }
        }

        /// <summary>
        /// The result position.
        /// </summary>
        public PointF Position
        {
            get { return position; }
            set { position = value; }
        }


    }
}
