/*
 * Edits the DateType of a DateNormAction through a combo box of the enum's member names. The list
 * holds strings, not enum values, so the setter selects by name via ToString. Both the getter and
 * the change handler turn the chosen name back into a DateType with Enum.Parse. The action
 * constructor chains to the parameterless one so the list is filled before Settings selects.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Provides the designer for the date norm action
    /// </summary>
    public partial class DateNormActionDesigner : UserControl
    {
        DateNormAction settings;

        /// <summary>
        /// Constructor
        /// </summary>
        public DateNormActionDesigner()
        {
            InitializeComponent();
            // Enum.GetNames returns one string per named member, sorted by their underlying
            // values.
            comboBoxDateType.Items.AddRange(Enum.GetNames(typeof(DateType)));
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">The DateNormAction to display</param>
        public DateNormActionDesigner(DateNormAction action)
            : this()
        {
            Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public DateNormAction Settings
        {
            get
            {
                settings.DateType = (DateType)Enum.Parse(typeof(DateType), comboBoxDateType.SelectedItem.ToString());

                return settings;
            }
            set
            {
                settings = value;
                // Selecting after the field is set matters: the change handler fires and parses
                // the name into this same action, so a name round-trips to the value it came from.
                comboBoxDateType.SelectedItem = settings.DateType.ToString();
            }
        }

        private void comboBoxDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            settings.DateType = (DateType)Enum.Parse(typeof(DateType), comboBoxDateType.SelectedItem.ToString());
        }
    }
    /// <summary>
    /// Provides a description of the date norm action
    /// </summary>
    public class DateNormActionDescriptor : INormActionDescriptor
    {
        #region INormActionDescriptor Member

        public Type Designer
        {
            get { return typeof(DateNormActionDesigner); }
        }

        public string Name
        {
            get { return "Date"; }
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
