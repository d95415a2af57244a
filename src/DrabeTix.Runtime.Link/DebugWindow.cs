/*
 * A topmost form filled entirely by a TraceListView, which is wired to its own trace listener with
 * a Finest threshold and a view filter starting at Fine. Tracer opens it when debug mode is on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using System.Diagnostics;

namespace DrabeTix.Runtime.Link {
    public class DebugWindow : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components = null;

        public DebugWindow() {
            InitializeComponent();

            // Hides the Computer and Application columns and shows PID, ThreadId and Category.
            traceListView.EnableColumn("Computer", false);
            traceListView.EnableColumn("Application", false);
            traceListView.EnableColumn("PID", true);
            traceListView.EnableColumn("ThreadId", true);
            traceListView.EnableColumn("Category", true);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            DrabeTix.Diagnostics.Tracing.Filter filter1 = new DrabeTix.Diagnostics.Tracing.Filter();
            DrabeTix.Diagnostics.Tracing.FindFilter findFilter1 = new DrabeTix.Diagnostics.Tracing.FindFilter();
            DrabeTix.Diagnostics.Tracing.TraceListener traceListener1 = new DrabeTix.Diagnostics.Tracing.TraceListener();
            this.traceListView = new DrabeTix.Diagnostics.Tracing.UI.TraceListView();
            this.SuspendLayout();

            this.traceListView.AutoScroll = true;
            this.traceListView.Dock = System.Windows.Forms.DockStyle.Fill;
            findFilter1.Expression = "";
            findFilter1.MatchCase = false;
            findFilter1.MatchWholeWord = false;
            findFilter1.RegularExpression = false;
            filter1.FindFilter = findFilter1;
            filter1.Settings = @"<filter level=""Fine""><columns /></filter>";
            filter1.TraceLevel = DrabeTix.Diagnostics.Tracing.TraceLevel.Fine;
            this.traceListView.Filter = filter1;
            this.traceListView.HeaderVisible = true;
            this.traceListView.ListViewHeaderVisible = true;
            this.traceListView.Location = new System.Drawing.Point(0, 0);
            this.traceListView.MaxMessages = 0;
            this.traceListView.Name = "traceListView";
            this.traceListView.Size = new System.Drawing.Size(553, 376);
            this.traceListView.TabIndex = 0;
            this.traceListView.ToolBarVisible = true;
            traceListener1.Filter = null;
            traceListener1.Formatter = null;
            traceListener1.IndentLevel = 0;
            traceListener1.IndentSize = 4;
            traceListener1.Name = "";
            traceListener1.Protected = true;
            traceListener1.QueueMessages = false;
            traceListener1.Threshold = DrabeTix.Diagnostics.Tracing.TraceLevel.Finest;
            traceListener1.TraceOutputOptions = System.Diagnostics.TraceOptions.None;
            this.traceListView.TraceListener = traceListener1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(553, 376);
            this.Controls.Add(this.traceListView);
            this.Name = "DebugWindow";
            this.Text = "DrabeTix.Runtime.Link.DebugWindow";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private DrabeTix.Diagnostics.Tracing.UI.TraceListView traceListView;
    }
}
