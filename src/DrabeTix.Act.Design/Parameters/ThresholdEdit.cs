/*
 * Edits a Thresholds object through two track bars, a class combo box and three buttons. A slider
 * position from 0 to 20 is divided by 20 into a fraction. CreateSelectectedThresholdPair prepares
 * the pair for the class chosen in the combo, the fraction is written into it, and then
 * OnThresholdsChanged is called. UpdateThresholdTrackbars goes the other way: it refills the combo
 * from the class names and sets the sliders and percentage text boxes from the selected values.
 * Assigning Thresholds rewires the event handlers, redraws the controls and keeps a snapshot in
 * loadedThresholds, which buttonLoadedSettings copies back.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DrabeTix.Act.Engine;

#endregion

namespace DrabeTix.Act.Design.Parameters
{
	/// <summary>
	/// Summary description for ThresholdEdit.
	/// </summary>
	public class ThresholdEdit : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button buttonResetThreshold;
		private System.Windows.Forms.TrackBar trackBarDistance;
		private System.Windows.Forms.Label labelDistance;
		private System.Windows.Forms.Label labelThreshold;
		private System.Windows.Forms.TrackBar trackBarThreshold;
		private System.Windows.Forms.ComboBox comboBoxClassParameters;
		private System.Windows.Forms.Button buttonClearClassParameters;
		private System.Windows.Forms.Button buttonLoadedSettings;
		private System.Windows.Forms.Label labelResultClass;
		private System.Windows.Forms.ToolTip toolTipThresholdEdit;
		private System.Windows.Forms.TextBox textBoxThreshold;
		private System.Windows.Forms.TextBox textBoxDistance;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// Indicates whether parameters (e.g. thresholds) have been modified
		// since ParametersModified has been triggered the last time.
		private bool parametersmodified = false;

		#region Constructor and initialization

		/// <summary>
		/// The reset button is wired here rather than in InitializeComponent.
		/// </summary>
		public ThresholdEdit()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			buttonResetThreshold.Click += new EventHandler(this.buttonResetThreshold_Click);
		}

		#endregion

		#region Dispose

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

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdEdit));
            this.buttonResetThreshold = new System.Windows.Forms.Button();
            this.trackBarDistance = new System.Windows.Forms.TrackBar();
            this.labelDistance = new System.Windows.Forms.Label();
            this.labelThreshold = new System.Windows.Forms.Label();
            this.trackBarThreshold = new System.Windows.Forms.TrackBar();
            this.comboBoxClassParameters = new System.Windows.Forms.ComboBox();
            this.buttonClearClassParameters = new System.Windows.Forms.Button();
            this.buttonLoadedSettings = new System.Windows.Forms.Button();
            this.labelResultClass = new System.Windows.Forms.Label();
            this.toolTipThresholdEdit = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxThreshold = new System.Windows.Forms.TextBox();
            this.textBoxDistance = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarThreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonResetThreshold
            // 
            resources.ApplyResources(this.buttonResetThreshold, "buttonResetThreshold");
            this.buttonResetThreshold.Name = "buttonResetThreshold";
            // 
            // trackBarDistance
            // 
            resources.ApplyResources(this.trackBarDistance, "trackBarDistance");
            this.trackBarDistance.Maximum = 20;
            this.trackBarDistance.Name = "trackBarDistance";
            this.toolTipThresholdEdit.SetToolTip(this.trackBarDistance, resources.GetString("trackBarDistance.ToolTip"));
            this.trackBarDistance.Value = 2;
            this.trackBarDistance.Scroll += new System.EventHandler(this.trackBarDistance_Scroll);
            this.trackBarDistance.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarDistance_MouseUp);
            // 
            // labelDistance
            // 
            resources.ApplyResources(this.labelDistance, "labelDistance");
            this.labelDistance.Name = "labelDistance";
            // 
            // labelThreshold
            // 
            resources.ApplyResources(this.labelThreshold, "labelThreshold");
            this.labelThreshold.Name = "labelThreshold";
            // 
            // trackBarThreshold
            // 
            resources.ApplyResources(this.trackBarThreshold, "trackBarThreshold");
            this.trackBarThreshold.Maximum = 20;
            this.trackBarThreshold.Name = "trackBarThreshold";
            this.toolTipThresholdEdit.SetToolTip(this.trackBarThreshold, resources.GetString("trackBarThreshold.ToolTip"));
            this.trackBarThreshold.Value = 10;
            this.trackBarThreshold.Scroll += new System.EventHandler(this.trackBarThreshold_Scroll);
            this.trackBarThreshold.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarThreshold_MouseUp);
            // 
            // comboBoxClassParameters
            // 
            resources.ApplyResources(this.comboBoxClassParameters, "comboBoxClassParameters");
            this.comboBoxClassParameters.Name = "comboBoxClassParameters";
            this.toolTipThresholdEdit.SetToolTip(this.comboBoxClassParameters, resources.GetString("comboBoxClassParameters.ToolTip"));
            this.comboBoxClassParameters.SelectedIndexChanged += new System.EventHandler(this.comboBoxClassParameters_SelectedIndexChanged);
            // 
            // buttonClearClassParameters
            // 
            resources.ApplyResources(this.buttonClearClassParameters, "buttonClearClassParameters");
            this.buttonClearClassParameters.Name = "buttonClearClassParameters";
            this.toolTipThresholdEdit.SetToolTip(this.buttonClearClassParameters, resources.GetString("buttonClearClassParameters.ToolTip"));
            this.buttonClearClassParameters.Click += new System.EventHandler(this.buttonClearClassParameters_Click);
            // 
            // buttonLoadedSettings
            // 
            resources.ApplyResources(this.buttonLoadedSettings, "buttonLoadedSettings");
            this.buttonLoadedSettings.Name = "buttonLoadedSettings";
            this.buttonLoadedSettings.Click += new System.EventHandler(this.buttonLoadedSettings_Click);
            // 
            // labelResultClass
            // 
            resources.ApplyResources(this.labelResultClass, "labelResultClass");
            this.labelResultClass.Name = "labelResultClass";
            // 
            // textBoxThreshold
            // 
            resources.ApplyResources(this.textBoxThreshold, "textBoxThreshold");
            this.textBoxThreshold.Name = "textBoxThreshold";
            this.textBoxThreshold.ReadOnly = true;
            // 
            // textBoxDistance
            // 
            resources.ApplyResources(this.textBoxDistance, "textBoxDistance");
            this.textBoxDistance.Name = "textBoxDistance";
            this.textBoxDistance.ReadOnly = true;
            // 
            // ThresholdEdit
            // 
            this.Controls.Add(this.textBoxDistance);
            this.Controls.Add(this.textBoxThreshold);
            this.Controls.Add(this.labelResultClass);
            this.Controls.Add(this.buttonLoadedSettings);
            this.Controls.Add(this.buttonClearClassParameters);
            this.Controls.Add(this.comboBoxClassParameters);
            this.Controls.Add(this.buttonResetThreshold);
            this.Controls.Add(this.trackBarDistance);
            this.Controls.Add(this.labelDistance);
            this.Controls.Add(this.labelThreshold);
            this.Controls.Add(this.trackBarThreshold);
            this.Name = "ThresholdEdit";
            resources.ApplyResources(this, "$this");
            this.SizeChanged += new System.EventHandler(this.ThresholdEdit_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarThreshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Raised through OnParametersModified, which the slider mouse-up handlers call when
        /// parametersmodified is set.
        /// </summary>
        public event EventHandler ParametersModified;

        /// <summary>
        /// The flag is cleared only when someone is subscribed, so with no listeners a pending
        /// change stays recorded.
        /// </summary>
        protected virtual void OnParametersModified()
        {
            // If any event subscribers are registered...
            if (ParametersModified != null)
            {
                // ...inform them.
                ParametersModified.Invoke(this, EventArgs.Empty);

                // Reset the parametersmodified flag since we reported about changes.
                this.parametersmodified = false;
            }
        }

        /// <summary>
        /// The Threshold class that is edited by this ThresholdEdit.
        /// </summary>
        public Thresholds Thresholds
        {
            // Set-only. Assigning null detaches the old object without touching the controls.
            set
            {
                // Avoid redundant calls when there is no change.
                if (value == this.thresholds) return;

                // Unsubscribe from previously assigned thresholds object.
                if (this.thresholds != null)
                {
                    this.thresholds.SelectedClassEvent -= this.thresholds_SelectedClassEvent;
                    this.thresholds.ThresholdsChangedEvent -= this.thresholds_ThresholdsChangedEvent;
                }

                // Remember assigned thresholds object.
                this.thresholds = value;

                // Initialize threshold control and subscribe for internal notifications.
                if (value != null)
                {
                    this.thresholds.SelectedClassEvent += this.thresholds_SelectedClassEvent;
                    this.thresholds.ThresholdsChangedEvent += this.thresholds_ThresholdsChangedEvent;

                    // UpdateThresholds takes the snapshot before the change notification, so
                    // buttonLoadedSettings later restores the values as they were assigned here.
                    this.UpdateThresholds();
                    this.thresholds.OnThresholdsChanged();
                }
            }
        }

        /// <summary>
        /// Updates the visual representation of the Thresholds (e.g. after reloading the thresholds)
        /// </summary>
        public void UpdateThresholds()
        {
            // reset changes made (with buttonResetThreshold) since the last save
            this.thresholds.SelectedClass = null;
            // With the class selection cleared just above, the sliders show the default pair and
            // the snapshot below is taken without a selected class.
            this.UpdateThresholdTrackbars();
            // A new object each time, so the snapshot is kept apart from the edited thresholds;
            // CopyTo fills it.
            this.loadedThresholds = new Thresholds();
            this.thresholds.CopyTo(this.loadedThresholds);
            this.buttonLoadedSettings.Enabled = true;
        }

        private void trackBarThreshold_Scroll(object sender, System.EventArgs e)
        {
            // Turns the slider position into a fraction: position 7 of 20 gives 0.35, and the
            // designer start value of 10 gives 0.5.
            float newThreshold = (float)this.trackBarThreshold.Value
                / (float)this.trackBarThreshold.Maximum;

            // UpdateThreshold first lets CreateSelectectedThresholdPair prepare the pair for the
            // combo's class, then writes the value.
            UpdateThreshold(newThreshold);
            this.thresholds.OnThresholdsChanged();
        }

        private void trackBarDistance_Scroll(object sender, System.EventArgs e)
        {
            // Same mapping for distance; the designer start value of 2 gives 0.1.
            float newDistance = (float)this.trackBarDistance.Value
                / (float)this.trackBarDistance.Maximum;

            UpdateDistance(newDistance);
            this.thresholds.OnThresholdsChanged();
        }

        private void trackBarThreshold_MouseUp(object sender, MouseEventArgs e)
        {
            // Inform listeners about changes in parameters if any
            // modification has occured since the last call
            // (in case of slow painting).
            if (this.parametersmodified)
                this.OnParametersModified();
        }

        private void trackBarDistance_MouseUp(object sender, MouseEventArgs e)
        {
            // Inform listeners about changes in parameters if any
            // modification has occured since the last call
            // (in case of slow painting).
            if (this.parametersmodified)
                this.OnParametersModified();
        }

        private void buttonResetThreshold_Click(object sender, System.EventArgs e)
        {
            // Reset runs on the Thresholds object, then the sliders are redrawn from it before
            // listeners are told.
            thresholds.Reset();
            UpdateThresholdTrackbars();
            thresholds.OnThresholdsChanged();
        }

        /// <summary>
        /// "&lt;Default&gt;" is the same literal that UpdateThresholdTrackbars puts first in the
        /// list, so choosing it maps to a null SelectedClass.
        /// </summary>
        private void comboBoxClassParameters_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Does the user want to create/edit/delete specific settings?
            if (this.comboBoxClassParameters.Text != "<Default>")
                this.thresholds.SelectedClass = this.comboBoxClassParameters.Text;
            else
                this.thresholds.SelectedClass = null;
        }

        private void buttonClearClassParameters_Click(object sender, System.EventArgs e)
        {
            // Without a selected class nothing can be deleted.
            if (this.thresholds.SelectedClass == null)
                return;

            // Only handle existing class specific thresholds.
            if (this.thresholds.ContainsSpecificThreshold(this.thresholds.SelectedClass))
            {
                // Delete class specific thresholds and select default ones.
                this.thresholds.RemoveSpecificThreshold(this.thresholds.SelectedClass);
                // The combo and the selection are both set back to default before the redraw, so
                // UpdateThresholdTrackbars shows the default pair and disables the clear button.
                this.comboBoxClassParameters.Text = "<Default>";
                this.thresholds.SelectedClass = null;

                // Update the trackbar controls to reflect the changed view.
                UpdateThresholdTrackbars();
            }
        }

        private void buttonLoadedSettings_Click(object sender, System.EventArgs e)
        {
            // Default is selected before copying so the snapshot goes back into the default view.
            // SelectedClass is cleared again after CopyTo, so the default pair is shown whatever
            // the copy carries over.
            this.comboBoxClassParameters.Text = "<Default>";
            this.thresholds.SelectedClass = null;
            this.loadedThresholds.CopyTo(this.thresholds);
            this.thresholds.SelectedClass = null;
            this.UpdateThresholdTrackbars();
            this.thresholds.OnThresholdsChanged();
        }


        private void ThresholdEdit_SizeChanged(object sender, System.EventArgs e)
        {
            // Places the two buttons side by side with an 8-pixel outer margin and an 8-pixel gap.
            // A width of 200 gives halfwidth 100: buttonLoadedSettings starts at 8 with width 88,
            // and buttonResetThreshold starts at 104 with width 88, ending at 192.
            int halfwidth = this.Width / 2;

            this.buttonLoadedSettings.Left = 8;
            this.buttonLoadedSettings.Width = halfwidth - 4 - 8;

            this.buttonResetThreshold.Left = halfwidth + 4;
            this.buttonResetThreshold.Width = this.buttonLoadedSettings.Width;
        }


        private void thresholds_SelectedClassEvent(object sender, EventArgs selectedClassEventArgs)
        {
        }

        private void thresholds_ThresholdsChangedEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The object being edited. It is null until the Thresholds property is set, and the
        /// handlers use it without a null check.
        /// </summary>
        private DrabeTix.Act.Engine.Thresholds thresholds;
        // a copy of the thresholds as they have been when the user has 
        // opened the analyzer
        private DrabeTix.Act.Engine.Thresholds loadedThresholds;

        /// <summary>
        /// Reads the Thresholds object into every control. It runs after resets, clears and
        /// reloads; the slider handlers do not call it.
        /// </summary>
        public void UpdateThresholdTrackbars()
        {
            string def = "<Default>";

            // Fill combo with specific results available plus default option.
            this.comboBoxClassParameters.Items.Clear();
            // "<Default>" is always the first entry, followed by each specific class name.
            this.comboBoxClassParameters.Items.Add(def);
            foreach (string target in this.thresholds.GetSpecificResultClassNames())
                this.comboBoxClassParameters.Items.Add(target);

            // Check which selection status we are in: Default or results class specific.
            if (this.thresholds.SelectedClass != null)
            {
                // Check whether edition of explicit parameters are possible.
                if (this.thresholds.ContainsSpecificThreshold(this.thresholds.SelectedClass))
                    this.buttonClearClassParameters.Enabled = true;
                else
                    this.buttonClearClassParameters.Enabled = false;

                // The combo then shows the selected class name, even when that class has no
                // specific pair yet.
                def = this.thresholds.SelectedClass;
            }
            else
            {
                this.buttonClearClassParameters.Enabled = false;
            }

            this.comboBoxClassParameters.Text = def;

            // Set the slider positions.
            this.trackBarThreshold.Value = (int)(this.thresholds.SelectedThreshold * this.trackBarThreshold.Maximum + 0.0001f);
            // Both positions add 0.0001 before truncating: 0.35 × 20 can come out just below 7 in
            // float and would otherwise truncate to 6. A fraction outside 0 to 1 gives a position
            // outside the track bar range, and TrackBar.Value rejects that with an exception.
            this.trackBarDistance.Value = (int)(this.thresholds.SelectedDistance * this.trackBarDistance.Maximum + 0.0001f);

            // Print correspondending values on labels.
            this.UpdateThresholdLabel(thresholds.SelectedThreshold);
            this.UpdateDistanceLabel(thresholds.SelectedDistance);
        }

        private void UpdateThresholdLabel(float threshold)
        {
            // Shown as a whole percentage with invariant formatting; 0.35 displays as "35".
            threshold *= 100;
            this.textBoxThreshold.Text = threshold.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
        }

        private void UpdateDistanceLabel(float distance)
        {
            distance *= 100;
            this.textBoxDistance.Text = distance.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
        }

        private void UpdateThreshold(float threshold)
        {
            // Runs before the value is written, so a class named in the combo is selected first
            // and the write goes to its pair.
            CreateSelectectedThresholdPair();
            thresholds.SelectedThreshold = threshold;
        }

        private void UpdateDistance(float distance)
        {
            CreateSelectectedThresholdPair();
            thresholds.SelectedDistance = distance;
        }

        /// <summary>
        /// Tells the thresholds editor to modify specified parameters only.
        /// </summary>
        private void CreateSelectectedThresholdPair()
        {
            // Does the user want to create/edit/delete specific settings?
            if ((this.comboBoxClassParameters.Text != "<Default>")
                && (this.comboBoxClassParameters.Text != this.thresholds.SelectedClass))
                this.thresholds.SelectedClass = this.comboBoxClassParameters.Text;

            // A class name in the combo that differs from SelectedClass is selected above;
            // "<Default>" leaves the current selection unchanged. The Thresholds object is then
            // asked to create the pair for that selection.
            this.thresholds.CreateSelectedThresholdPair();
        }
    }
}
