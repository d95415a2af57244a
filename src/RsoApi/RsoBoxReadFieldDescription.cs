using System.Collections.Generic;
using System.Drawing;
using RsoApi;

namespace RsoApi
{
    /// <summary>
    /// The creator is named by its full type name as a string, so renaming RsoBoxReadProjectCreator
    /// needs this string changed too.
    /// </summary>
    [RsoProjectCreatorType("RsoApi.RsoBoxReadProjectCreator")]
    public class RsoBoxReadFieldDescription : RsoTextFieldDescription
    {
         private double boxMinSpace;
         private List<RsoBoxArea> boxAreas;
         private bool  closed = true;
         /// <summary>
         /// This stays an all-zero rectangle until a result is assigned.
         /// </summary>
         private RectangleF resultGeometry = RectangleF.Empty;

         public RsoBoxReadFieldDescription()
         {
             this.useProjectPool = false;
             // The list starts empty rather than null; only the setter can make it null.
             boxAreas = new List<RsoBoxArea>();
         }   
      
        /// <summary>Maximum distance between adjacent print items in unit of construction characters. </summary>
        public double BoxMinSpace
        {
          get { return boxMinSpace; }
          set { boxMinSpace = value; }
        }

        /// <summary>
        /// If true, the recognition result describes a closed
        /// curve / form. So the test of the Closed-attribute of a DualPencil or SingleLine
        /// allows only the recognition of closed forms
        /// </summary>
        public bool Closed
        {
            get { return closed; }
            set { closed = value; }
        }

        /// <summary>The recognition result. </summary>
        public RectangleF ResultGeometry
        {
            get { return resultGeometry; }
            set { resultGeometry = value; }
        }
        /// <summary>
        /// Holds both RsoBoxAreaDefinition and RsoBoxAreaDistance items through their abstract
        /// base.
        /// </summary>
        public List<RsoBoxArea> BoxAreas
        {
          get { return boxAreas; }
          set { boxAreas = value; }
        }    
    }
}
