/*
 * Shows the field group color editor filled with the current project colors. The constructor
 * builds the controls, then SetColors copies each BusinessFieldGroup color from
 * ProjectManager.Instance.GroupColors, with its resource caption, into ColorControl. The reset
 * button asks ProjectManager to restore defaults, flags ColorControl.DefaultColor and reloads the
 * same way. ShellSettingsDialog reads the control's values after this dialog closes.
 */
#region using directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using DalmeVia.Common;
using Lorvidex.Properties;

#endregion using directives

namespace Lorvidex
{
    #region class ColorizeFieldGroups

    /// <summary>
    /// Class description
    /// </summary>
    public partial class ColorizeFieldGroups : Form
    {
        #region Constructors

        /// <summary>
        /// ColorizeFieldGroups constructor
        /// </summary>
        public ColorizeFieldGroups()
        {
            // InitializeComponent creates ColorControl, so it has to run before SetColors, which
            // would otherwise dereference a null property.
            this.InitializeComponent();
            this.AllowTransparency = false;
            SetColors();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// ColorControl.
        /// </summary>
        public ColorizeFieldGroupsControl ColorControl { get; private set; }

        #endregion Properties

        #region GUI Events

        /// <summary>
        /// Event handler for button3.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void button3_Click(object sender, EventArgs e)
        {
            // ProjectManager is updated before SetColors so that the re-read of GroupColors
            // reflects what this call changed; DefaultColor is later copied by ShellSettingsDialog
            // into its own defaultColor flag.
            ProjectManager.Instance.SetDefaultFieldGroupColor(true);
            ColorControl.DefaultColor = true;
            // und jetzt setze ich neue werte
            SetColors();
        }

        /// <summary>
        /// Sets the colors.
        /// </summary>
        private void SetColors()
        {
            // The dictionary indexer throws KeyNotFoundException for any of the ten groups that is
            // missing, so GroupColors must hold every key read below.
            Dictionary<BusinessFieldGroup, Color> testcolors = ProjectManager.Instance.GroupColors;

            ColorControl.VendorGroupColor = testcolors[BusinessFieldGroup.Vendor];
            ColorControl.VendorGroupText = Lorvidex.Properties.Resources.VendorGroup;
            
            // The Recipient group is shown through the control's CompanyCode properties.
            ColorControl.CompanyCodeGroupColor = testcolors[BusinessFieldGroup.Recipient];
            ColorControl.CompanyCodeGroupText = Lorvidex.Properties.Resources.RecipientGroup;

            ColorControl.AmountGroupColor = testcolors[BusinessFieldGroup.Amount];
            ColorControl.AmountGroupText = Lorvidex.Properties.Resources.AmountGroup;

            ColorControl.TableGroupColor = testcolors[BusinessFieldGroup.Table];
            ColorControl.TableGroupText = Lorvidex.Properties.Resources.TableGroup;

            ColorControl.StandardGroupColor = testcolors[BusinessFieldGroup.Standard];
            ColorControl.StandardGroupText = Lorvidex.Properties.Resources.StandardGroup;

            ColorControl.SelectedFieldOkColor = testcolors[BusinessFieldGroup.SelectedOk];
            ColorControl.SelectedFieldOkText = Lorvidex.Properties.Resources.SelectedFieldOk;

            ColorControl.SelectedFieldErrorColor = testcolors[BusinessFieldGroup.SelectedError];
            ColorControl.SelectedFieldErrorText = Lorvidex.Properties.Resources.SelectedFieldError;

            ColorControl.SelectedTableRowColor = testcolors[BusinessFieldGroup.SelectedRow];
            ColorControl.SelectedTableRowText = Lorvidex.Properties.Resources.SelectedTableRow;

            ColorControl.ShipToGroupColor = testcolors[BusinessFieldGroup.Shipto];
            ColorControl.ShipToGroupText = Lorvidex.Properties.Resources.ShipToGroup;

            ColorControl.RemitToGroupColor = testcolors[BusinessFieldGroup.Remitto];
            ColorControl.RemitToGroupText = Lorvidex.Properties.Resources.RemitToGroup;
        }
        #endregion GUI Events

    }

    #endregion class ColorizeFieldGroups
}
