/*
 * Shows trace output in a form filled by a docked trace list view, with the computer and
 * application columns hidden and the process, thread and category columns shown.
 * InitializeComponent first gives the view a filter at Fine level, and the constructor then sets
 * it to Finest.
 */
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Diagnostics.Tracing.UI;
using System.ComponentModel;

namespace DrabeTix.Dispatch.Instrumentation
{
    /// <summary>
    /// A simple TRACE window
    /// </summary>
    class DebugWindow : Form
    {
        private TraceListView traceListView;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Column and level settings must follow InitializeComponent, which creates the view.
        /// </summary>
        public DebugWindow()
        {
            InitializeComponent();

            this.traceListView.EnableColumn("Computer", false);
            this.traceListView.EnableColumn("Application", false);
            this.traceListView.EnableColumn("PID", true);
            this.traceListView.EnableColumn("ThreadId", true);
            this.traceListView.EnableColumn("Category", true);

            // This replaces the Fine level set in InitializeComponent.
            this.traceListView.Filter.TraceLevel = DrabeTix.Diagnostics.Tracing.TraceLevel.Finest;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended until the view, its filter and its listener (threshold Finest)
        /// are set and the view is added to the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.traceListView = new DrabeTix.Diagnostics.Tracing.UI.TraceListView();
            this.SuspendLayout();
            // 
            // traceListView
            // 
            this.traceListView.AutoScroll = true;
            this.traceListView.Dock = System.Windows.Forms.DockStyle.Fill;
            DrabeTix.Diagnostics.Tracing.FindFilter findFilter1 = new DrabeTix.Diagnostics.Tracing.FindFilter();
            findFilter1.Expression = "";
            findFilter1.MatchCase = false;
            findFilter1.MatchWholeWord = false;
            findFilter1.RegularExpression = false;
            DrabeTix.Diagnostics.Tracing.Filter filter1 = new DrabeTix.Diagnostics.Tracing.Filter();
            filter1.FindFilter = findFilter1;
            filter1.Settings = "<filter level=\"Fine\"><columns /></filter>";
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
            DrabeTix.Diagnostics.Tracing.TraceListener traceListener1 = new DrabeTix.Diagnostics.Tracing.TraceListener();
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
            // 
            // DebugWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(553, 376);
            this.Controls.Add(this.traceListView);
            this.Name = "DebugWindow";
            this.ShowIcon = false;
            this.Text = "DrabeTix Dispatch";
            this.ResumeLayout(false);

        }
    }
}
