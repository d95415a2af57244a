/*
 * Shows any NormBase in a property grid, which edits the object's public properties in place.
 * Setting returns the grid's selected object, or null if that object is not a NormBase.
 */
using System.Resources;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Shows a norm setting within a property grid
    /// </summary>
    public partial class PropertyGridDesign : UserControl, IOcrNormDesigner
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyGridDesign()
        {
            InitializeComponent();
        }

        public NormBase Setting
        {
            get
            {
                return propertyGrid.SelectedObject as NormBase;
            }
            set
            {
                propertyGrid.SelectedObject = value;
            }
        }

    }
}
