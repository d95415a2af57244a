using System.Windows.Forms;
using System.Drawing;

namespace AlraVia.Cafe.Views {
    /// <summary>
    /// Fixes broken AutoScrollMinSize of a parent due to automatic scaling for child controls. 
    /// </summary>
    /// <remarks>
    /// This is need for .NET Winows.Forms because AutoScrollMinSize of a parent
    /// is calculated before automatic scaling for child controls is occurred.
    /// As well AutoScrollMinSize is not scaled during automatic scaling for the parent
    /// due to the parent is an AutoScaleMode.None.
    /// To realize the workaround it's necessary:
    /// - call InitView before InitializeComponent;
    /// - set AutoScrollMinSizeWorkaround.Enabled to true;
    /// - call the parent's PerformAutoScale after InitializeComponent (see example below);
    /// </remarks>
    /// Example:
    //  InitView();
    //  InitializeComponent();
    //  PerformAutoScale();
    //  /* .... ResumeLayout ....*/
    // 
    public class AutoScrollMinSizeWorkaround {
        /// <summary>
        /// The owner's AutoScrollMinSize is adjusted in place, so OnInitView must run once per
        /// scaling.
        /// </summary>
        private readonly BasePropertyView owner;
        private System.Nullable<SizeF> autoScaleFactor = null;

        internal AutoScrollMinSizeWorkaround(BasePropertyView owner) {
            this.owner = owner;
            this.Enabled = false;
        }

        public bool Enabled {
            get;
            set;
        }

        /// <summary>
        /// Only enabled instances record a factor, so Enabled must be set before the parent's
        /// automatic scaling runs.
        /// </summary>
        internal void ScaleControl(SizeF factor, BoundsSpecified specified) {
            // Saves automatic scale factor only one time.
            // This is a need because the internals of system .NET Windows.Forms
            // will call this method more than once. 
            if (Enabled && !autoScaleFactor.HasValue) {
                // The first factor wins; later calls with factor 1 or repeated factors are
                // ignored.
                autoScaleFactor = factor;
            }
        }

        /// <summary>
        /// Nothing happens when scaling never occurred, leaving AutoScrollMinSize as designed.
        /// </summary>
        internal void OnInitView() {
            // Fix AutoScrollMinSize. In fact, scaling was executed for child controls.
            if (Enabled && autoScaleFactor.HasValue) {
                // Example: a 300x200 minimum at factor 1.25 becomes 375x250; fractions are
                // truncated, not rounded.
                owner.AutoScrollMinSize = new Size(
                    (int)(owner.AutoScrollMinSize.Width * autoScaleFactor.Value.Width), 
                    (int)(owner.AutoScrollMinSize.Height * autoScaleFactor.Value.Height));
            }
        }
    }
}
