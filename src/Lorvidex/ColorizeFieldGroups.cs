#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using DalmeVia.Common;
using Lorvidex.Properties;

#endregion

namespace Lorvidex
{
    #region Class ColorizeFieldGroups

    /// <summary>
    /// Definition of the ColorizeFieldGroups class.
    /// </summary>
	public partial class ColorizeFieldGroups : Form
    {
        #region Private Methods (1)

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorizeFieldGroups));
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.ColorControl = new DalmeVia.Common.ColorizeFieldGroupsControl();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.MaximumSize = new System.Drawing.Size(343, 24);
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // ColorControl
            // 
            this.ColorControl.AmountGroupColor = System.Drawing.Color.White;
            resources.ApplyResources(this.ColorControl, "colorizeFieldGroupsControl1");
            this.ColorControl.BackColor = System.Drawing.Color.White;
            this.ColorControl.CompanyCodeGroupColor = System.Drawing.Color.White;
            this.ColorControl.Name = "colorizeFieldGroupsControl1";
            this.ColorControl.RemitToGroupColor = System.Drawing.Color.White;
            this.ColorControl.SelectedFieldErrorColor = System.Drawing.Color.White;
            this.ColorControl.SelectedFieldOkColor = System.Drawing.Color.White;
            this.ColorControl.SelectedTableRowColor = System.Drawing.Color.White;
            this.ColorControl.ShipToGroupColor = System.Drawing.Color.White;
            this.ColorControl.StandardGroupColor = System.Drawing.Color.White;
            this.ColorControl.TableGroupColor = System.Drawing.Color.White;
            this.ColorControl.VendorGroupColor = System.Drawing.Color.White;
            // 
            // ColorizeFieldGroups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ColorControl);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "ColorizeFieldGroups";
            this.TransparencyKey = System.Drawing.Color.Transparent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods
    }

    #endregion Class ColorizeFieldGroups
}
