/*
 * Edits a PhraseBaseNormAction: a relative similarity shown as a percentage, and a grid bound to
 * the action's own PhraseValues collection. Unlike the phrase norm panel, this one makes no copy,
 * so grid edits act on that collection and the getter returns the action as is.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Provides the designer for the phrase norm action
    /// </summary>
    public partial class PhraseNormActionDesigner : UserControl
    {
        PhraseBaseNormAction settings;

        /// <summary>
        /// Constructor
        /// </summary>
        public PhraseNormActionDesigner()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">The PhraseBaseNormAction to display</param>
        public PhraseNormActionDesigner(PhraseBaseNormAction action)
            : this()
        {
            Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public PhraseBaseNormAction Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;

                // The stored fraction is scaled to a percentage, so 0.85 shows as 85. With the
                // box's default range of 0 to 100, a fraction above 1 does not fit and the
                // assignment throws.
                numericUpDownRelSimilarity.Value = (decimal)settings.RelSimilarity * 100;

                bindingSourcePhraseValue.DataSource = settings.PhraseValues;
            }
        }

        private void numericUpDownRelSimilarity_ValueChanged(object sender, EventArgs e)
        {
            // Reverses the scaling, so 85 is stored as 0.85. This also runs whenever the setter
            // changes Value.
            settings.RelSimilarity = (double)numericUpDownRelSimilarity.Value / 100;
        }
    }
    /// <summary>
    /// Provides a description of the phrase norm action
    /// </summary>
    public class PhraseNormActionDescriptor : INormActionDescriptor
    {
        #region INormActionDescriptor Member

        public Type Designer
        {
            get { return typeof(PhraseNormActionDesigner); }
        }

        public string Name
        {
            get { return "Phrase"; }
        }

        public string Category
        {
            // Unlike the OcrNorm descriptors, this one gives no category.
            get { return null; }
        }

        public System.Drawing.Image Image
        {
            get { return null; }
        }

        #endregion
    }
}
