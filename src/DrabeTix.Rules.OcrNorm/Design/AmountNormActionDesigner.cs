/*
 * Holds an AmountNormAction for a panel whose only visible part is an empty group box, and
 * describes that action to the editor through AmountNormActionDescriptor. The panel edits nothing,
 * so Settings hands back exactly the object it was given.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Provides the designer for the amount norm action
    /// </summary>
    public partial class AmountNormActionDesigner : UserControl
    {
        AmountNormAction settings;

        /// <summary>
        /// Constructor
        /// </summary>
        public AmountNormActionDesigner()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">The AmountNormAction to display</param>
        public AmountNormActionDesigner(AmountNormAction action)
            : this()
        {
            Settings = action;
        }

        /// <summary>
        /// Hidden from property windows and marked read-only there. The getter returns the stored
        /// object unchanged, so a panel built with the parameterless constructor returns null until
        /// Settings is set.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public AmountNormAction Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }
    }
    /// <summary>
    /// Provides a description of the amount norm action
    /// </summary>
    public class AmountNormActionDescriptor : INormActionDescriptor
    {
        #region INormActionDescriptor Member

        /// <summary>
        /// Gives the control type used to show this action. The name is "Amount", the category is
        /// "OcrNorm", and there is no image.
        /// </summary>
        public Type Designer
        {
            get { return typeof(AmountNormActionDesigner); }
        }

        public string Name
        {
            get { return "Amount"; }
        }

        public string Category
        {
            get { return "OcrNorm"; }
        }

        public System.Drawing.Image Image
        {
            get { return null; }
        }

        #endregion
    }
}
