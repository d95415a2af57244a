/*
 * Draws a live two-trace chart of cluster load and queue size. The constructor registers two
 * SampleHistogram sources with the Histogram control, and each source wraps one of this class's
 * sampling methods. When sampled, each method reads the current ClusterPropertiesEx, refreshes its
 * caption label and returns a value for the 0 to 100 range given to AddHistogram. Until
 * ClusterProperties is set, both sources report 0 and the labels keep their resource text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using DrabeTix.Cluster.Gui.Properties;
using System.Drawing;

namespace DrabeTix.Cluster
{
       public class ClusterHistogram : UserControl
    {
           #region attributes
           private ClusterPropertiesEx clusterProperties;
           private IContainer components;
           private Histogram histogram;
           private Label labelLoad;
           private Label labelQueue;
           #endregion

           #region constructor
        public ClusterHistogram()
        {
            InitializeComponent();

            this.histogram.UpdateDelay = TimeSpan.FromMilliseconds(1000);

            // The green trace plots Load as returned, and the red trace plots the normalized queue
            // size. Both are registered with the bounds 0 and 100, which match the clamp in
            // QueueDelegate.
            this.histogram.AddHistogram(new SampleHistogram(this.LoadDelegate), Color.FromArgb(0, 0xff, 0), 0, 100);
            this.histogram.AddHistogram(new SampleHistogram(this.QueueDelegate), Color.Red, 0, 100);
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets/Sets ClusterProperties
        /// </summary>
        public ClusterPropertiesEx ClusterProperties 
        {
            get
            {
                return this.clusterProperties;
            }
            set
            {
                // If the same reference is assigned, nothing is done. The histogram reads the
                // field on its next sample, so nothing is redrawn here.
                if (this.clusterProperties == value)
                {
                    return;
                }

                this.clusterProperties = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// AdjustControls
        /// </summary>
        public void AdjustControls()
        {
            // Only the histogram's width follows the control; its height and the two labels keep
            // their designer layout.
            this.histogram.Width = this.Width;
        }
        #endregion

        #region private methods
        /// <summary>
        /// LoadDelegate
        /// </summary>
        public double LoadDelegate()
        {
            // Without properties, both traces read 0 and neither label is touched.
            if (this.clusterProperties == null)
            {
                return 0;
            }

            // The label is refreshed as a side effect of sampling, so its text changes only when
            // the histogram calls this method, not when the properties change.
            this.labelLoad.Text = String.Format("Processing nodes: {0} of {1}", this.clusterProperties.ProcessingModulesCount, this.clusterProperties.TotalNotSuspendedClusterNodeCount);

            return this.clusterProperties.Load;
        }
        /// <summary>
        /// QueueDelegate
        /// </summary>
        public double QueueDelegate()
        {
            if (this.clusterProperties == null)
            {
                return 0;
            }

            int queueSize = this.clusterProperties.QueueSize;
            this.labelQueue.Text = String.Format("Queue: {0}", queueSize.ToString());

            // Using 0.05 as the scale maps queue length q onto 0..100. For example, q=0 gives 0,
            // q=14 gives 50, q=20 gives 63 and q=100 gives 99, so very long queues approach 100.
            double dbl = this.normalizeValue(queueSize, 0.05);
            // A negative queue size yields a negative score, and any result outside 0..100 is
            // shown as 0.
            if (dbl < 0 || dbl > 100)
            {
                dbl = 0;
            }

            return dbl;
        }
        /// <summary>
        /// Returns round(100·(1 − e^(−x·a))) as an int, a curve that rises steeply for small x and
        /// flattens toward 100.
        /// </summary>
        private int normalizeValue(int x, double a)
        {
            double value = 1 - 1 / Math.Exp(x*a);  
            value = value*100; 
            return (int)Math.Round(value);
        }
        #endregion

        #region Component Designer generated code
        #region dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterHistogram));
            this.labelLoad = new System.Windows.Forms.Label();
            this.labelQueue = new System.Windows.Forms.Label();
            this.histogram = new DrabeTix.Cluster.Histogram();
            this.SuspendLayout();
            // 
            // labelLoad
            // 
            resources.ApplyResources(this.labelLoad, "labelLoad");
            this.labelLoad.ForeColor = System.Drawing.Color.Lime;
            this.labelLoad.Name = "labelLoad";
            // 
            // labelQueue
            // 
            resources.ApplyResources(this.labelQueue, "labelQueue");
            this.labelQueue.ForeColor = System.Drawing.Color.Red;
            this.labelQueue.Name = "labelQueue";
            // 
            // histogram
            // 
            resources.ApplyResources(this.histogram, "histogram");
            this.histogram.BackColor = System.Drawing.Color.Black;
            this.histogram.DrawGridLines = true;
            this.histogram.GridColour = System.Drawing.Color.Green;
            this.histogram.GridSpacing = 10;
            this.histogram.MoveSpeed = 2;
            this.histogram.Name = "histogram";
            this.histogram.UpdateDelay = System.TimeSpan.Parse("00:00:01");
            // 
            // ClusterHistogram
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelQueue);
            this.Controls.Add(this.labelLoad);
            this.Controls.Add(this.histogram);
            resources.ApplyResources(this, "$this");
            this.Name = "ClusterHistogram";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
