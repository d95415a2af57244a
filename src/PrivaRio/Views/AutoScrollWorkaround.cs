using System.Collections.Generic;
using System.Windows.Forms;

namespace AlraVia.Cafe.Views {
    /// <summary>
    /// This is a workaround for fixing the ScrollableControl.AutoScroll problem ("false" at DesignerMode and "true" at RuntimeMode) and 
    /// AutoSize problem for child controls of the type ScrollableControl (sometimes they are not realigned).
    /// </summary>
    /// <remarks>
    /// The workaround uses the Visibility of the view to suspend the real process to set AutoScroll.
    /// From the point of view of consumers it's necessary:
    /// - call InitView before InitializeComponent;
    /// - set AutoScrollWorkaround.Enabled to true;
    /// - re-wrap the real settings of AutoSize, AutoScaleMode, AutoScale... in
    /// if (!Controller.AppState.DesignMode) ... by
    /// if (Controller.AppState.DesignMode || autoScrollWorkaround.Enabled) ...
    /// </remarks>
    public class AutoScrollWorkaround {
        private readonly BasePropertyView owner;
        /// <summary>
        /// Remembers which controls had AutoScroll on so that only those are switched back later.
        /// </summary>
        private readonly HashSet<ScrollableControl> autoScrollFormSet = new HashSet<ScrollableControl>();
        private bool onUpdateViewProcessed;        

        internal AutoScrollWorkaround(BasePropertyView owner) {
            this.owner = owner;
            this.Enabled = false;
        }

        public bool Enabled {
            get;
            set;
        }

        /// <summary>
        /// Must run after the controls exist and their AutoScroll values are set, but before the
        /// view is shown; controls nested deeper than the first level keep their AutoScroll.
        /// </summary>
        internal void OnInitView() {
            if (Enabled) {
                // Looks for the first level controls only.
                foreach (Control item in this.owner.Controls) {
                    // Processes only for ScrollableControl type items.
                    if (item is ScrollableControl) {
                        ScrollableControl scrollableControl = item as ScrollableControl;                       
                        // Remembers AutoScroll.
                        if (scrollableControl.AutoScroll) {
                            // Turned off now so layout is not driven by scrolling while the view
                            // is still hidden.
                            autoScrollFormSet.Add(scrollableControl);
                            // Sets to false for future actions (see "OnUpdateView" method).
                            scrollableControl.AutoScroll = false;
                        }
                    }
                }
                // Processes a parent ScrollableControl
                if (this.owner.AutoScroll) {
                    // The owner is added to the same set, so the loop in OnUpdateView already
                    // restores it.
                    autoScrollFormSet.Add(this.owner);
                    this.owner.AutoScroll = false;
                }
            }
        }

        internal void OnUpdateView(bool isFirstUpdate) {
            // Restoring waits until the owner is visible; calls while hidden do nothing and leave
            // the restore pending.
            if (Enabled && !onUpdateViewProcessed && owner.Visible) {
                foreach (ScrollableControl s in autoScrollFormSet) {
                    s.AutoScroll = true;
                }
                // Redundant with the loop above when the owner was recorded, as setting true again
                // has no further effect.
                if (autoScrollFormSet.Contains(this.owner)) {
                    this.owner.AutoScroll = true;
                }
                // Performs action only first time.
                this.onUpdateViewProcessed = true;
            }
        }           
    }
}
