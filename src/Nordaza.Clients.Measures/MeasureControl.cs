/*
 * A user control lets the user pick a measurement unit from a drop-down list and stores the choice
 * through MeasurementSettings. The constructor builds the label and combo box, then fills the
 * combo with three localized entries in a fixed order and selects the stored value. SaveSetting
 * writes the selected position back. The list position itself is the stored value, which
 * MeasureConverter later casts to MeasureTypes, so the order of the added items must match that
 * enum.
 */
using System;
using System.Windows.Forms;
using Nordaza.Clients.Settings;
using Nordaza.Clients.CommonLibrary;
using System.Runtime.InteropServices;

namespace Nordaza.Clients.Measures
{
    [ComVisible(true)]
    [Guid("65140273-CCAF-4428-8949-14968856800E"),
    ProgId("Nordaza.Clients.Measures_Scan.MeasureControl")]
    public class MeasureControl : System.Windows.Forms.UserControl, IMeasureSetting
    {
        public System.Windows.Forms.ComboBox comboBoxUnits;
        public System.Windows.Forms.Label labelMeasure;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public MeasureControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because comboBoxUnits is null until that method
            // creates it.
            FillCombo();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        public void SaveSetting()
        {
            IMeasurementSettings ms = new MeasurementSettings();
            ms.Measurement = comboBoxUnits.SelectedIndex;
            ms = null;
        }

        protected void FillCombo()
        {
            comboBoxUnits.Items.Add( StringTable.GetString( "MeasureType.System" ) );
            comboBoxUnits.Items.Add( StringTable.GetString( "MeasureType.MM" ) );
            comboBoxUnits.Items.Add( StringTable.GetString( "MeasureType.Inches" ) );
            // Selecting the first entry beforehand leaves a valid default if reading the stored
            // setting fails.
            comboBoxUnits.SelectedIndex = 0;
            try
            {
                IMeasurementSettings ms = new MeasurementSettings();
                // A stored value outside 0 to 2, for example 5, makes the setter throw
                // ArgumentOutOfRangeException, which is swallowed below, so the first entry stays
                // selected.
                comboBoxUnits.SelectedIndex = ms.Measurement;
            }
            catch( Exception )
            {
            }
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MeasureControl ) );
            this.labelMeasure = new System.Windows.Forms.Label();
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelMeasure
            // 
            resources.ApplyResources( this.labelMeasure, "labelMeasure" );
            this.labelMeasure.Name = "labelMeasure";
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources( this.comboBoxUnits, "comboBoxUnits" );
            this.comboBoxUnits.Name = "comboBoxUnits";
            // 
            // MeasureControl
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.DropList;
            this.Controls.Add( this.comboBoxUnits );
            this.Controls.Add( this.labelMeasure );
            resources.ApplyResources( this, "$this" );
            this.Name = "MeasureControl";
            this.ResumeLayout( false );

        }
        #endregion

    }
}
