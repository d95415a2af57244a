/*
 * Lets a user pick the culture for a CurrencyNormAction from a combo box listing every culture the
 * runtime knows, and keeps the action's CultureInfo in step with the selection. The parameterless
 * constructor fills the list, and the action constructor chains to it so the list exists before
 * Settings selects the stored culture. After that, the change handler writes each new pick
 * straight into the held action.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Provides the designer for the currency norm action
    /// </summary>
    public partial class CurrencyNormActionDesigner : UserControl
    {
        CurrencyNormAction settings;

        /// <summary>
        /// Constructor
        /// </summary>
        public CurrencyNormActionDesigner()
        {
            InitializeComponent();
            // CultureTypes.AllCultures includes both neutral and specific cultures, so languages
            // without a region appear in the list too.
            comboBoxCurrentCulture.Items.AddRange(CultureInfo.GetCultures(CultureTypes.AllCultures));
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">The CurrencyNormAction to display</param>
        public CurrencyNormActionDesigner(CurrencyNormAction action)
            : this()
        {
            Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public CurrencyNormAction Settings
        {
            get
            {
                // Reads the selection again before returning. With nothing selected, the action's
                // CultureInfo becomes null.
                settings.CultureInfo = comboBoxCurrentCulture.SelectedItem as CultureInfo;

                return settings;
            }
            set
            {
                // The field is assigned before the selection changes because selecting fires the
                // change handler, which writes into whatever object the field holds at that
                // moment.
                settings = value;
                comboBoxCurrentCulture.SelectedItem = settings.CultureInfo;
            }
        }

        private void comboBoxCurrentCulture_SelectedIndexChanged(object sender, EventArgs e)
        {
            settings.CultureInfo = comboBoxCurrentCulture.SelectedItem as CultureInfo;
        }
    }
    /// <summary>
    /// Provides a description of the currency norm action
    /// </summary>
    public class CurrencyNormActionDescriptor : INormActionDescriptor
    {
        #region INormActionDescriptor Member

        public Type Designer
        {
            get { return typeof(CurrencyNormActionDesigner); }
        }

        public string Name
        {
            get { return "Currency"; }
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
