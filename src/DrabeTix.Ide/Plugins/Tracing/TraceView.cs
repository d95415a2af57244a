/*
 * Hosts a trace list as a dockable Output pane in the workbench. frmTracing wraps a TraceListView
 * with no time column or header and with its trace filter set to Warning. TracingPlugin owns one
 * instance of that control for its whole lifetime. As a core extension, the plugin restores its
 * public settings from the local user configurator at startup and writes them back at shutdown,
 * keyed by its type name. As a workbench extension, it keeps the workbench, adds a View menu
 * command and docks the pane at the bottom, and the command re-adds the same pane.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Diagnostics.Tracing.UI;
using DrabeTix.Ide.Plugins.Workbench;

namespace DrabeTix.Ide.Plugins.Tracing {
	/// <summary>
	/// User control whose only child is the trace list, docked to fill the whole control.
	/// </summary>
	public class frmTracing : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		public TraceListView traceListView1;

		public frmTracing()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Any exception from these display tweaks is swallowed, so construction continues and
			// the list still gets docked.
			try
			{
				this.traceListView1.EnableColumn("Time",false);
				this.traceListView1.ListView.HeaderStyle = ColumnHeaderStyle.None;
				this.traceListView1.Filter.TraceLevel = TraceLevel.Warning;
			}
			catch
			{
			}

			this.traceListView1.Dock = DockStyle.Fill;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.traceListView1 = new TraceListView();
			this.SuspendLayout();
			// 
			// traceListView1
			// 
			this.traceListView1.AutoScroll = true;
			this.traceListView1.Location = new System.Drawing.Point(40, 88);
			this.traceListView1.MaxMessages = 0;
			this.traceListView1.Name = "traceListView1";
			this.traceListView1.Size = new System.Drawing.Size(296, 224);
			this.traceListView1.TabIndex = 0;
			this.traceListView1.ToolBarVisible = false;
			// 
			// frmTracing
			// 
			this.ClientSize = new System.Drawing.Size(360, 342);
			this.Controls.Add(this.traceListView1);
			this.Name = "frmTracing";
			this.Text = "frmTracing";
			this.ResumeLayout(false);

		}
		#endregion

	}

    public class TracingPlugin : IWorkbenchExtension, ICoreExtension
    {
        private frmTracing tracing;
        private IWorkbench workbench;

        public TracingPlugin() {
            this.tracing = new frmTracing();
        }

        public int MaxMessages {
            get {
                return this.tracing.traceListView1.MaxMessages;
            }
            set {
                this.tracing.traceListView1.MaxMessages = value;
            }
        }

        /// <summary>
        /// openTracingList later uses the stored workbench, so this must run before that menu
        /// command fires.
        /// </summary>
        public void StartUp(IWorkbench workbench) 
        {
            if(workbench == null) 
            {
                throw new ArgumentNullException("workbench");
            }
            this.workbench = workbench;
        }

        public void InitializeLayout(IWorkbench workbench)
        {
            CommandItem cmd = new CommandItem("&Output", new CommandItemEventHandler(this.openTracingList), CommandItemType.Button);
            cmd.Tooltip = "Trace output";
            // Bitmap(Type, string) looks for the resource in Dummy's assembly under Dummy's
            // namespace, so the full name is DrabeTix.Ide.Plugins.tracing.text_code.png.
            cmd.Image = new Bitmap(typeof(Dummy), "tracing.text_code.png");
            workbench.AddMenuItem( "View|&View", cmd);
            if(this.tracing != null ) 
            {
                workbench.AddView(this.tracing, DockingState.Bottom, "Output",new Bitmap(typeof(Dummy), "tracing.text_code.png"));
            }
        }

        public void StartUpComplete(IWorkbench workbench)
        {

        }

        public void InitializeLayoutComplete()
        {

        }

        private void openTracingList(object sender, CommandItemEventArgs e) 
        {
            if(this.tracing != null ) 
            {
                this.workbench.AddView(this.tracing, DockingState.Bottom, "Output", new Bitmap(typeof(Dummy), "tracing.text_code.png"));
            }
        }

        public void Clear() 
        {
            tracing.traceListView1.Clear();
        }
    
        /// <summary>
        /// XmlSerializer skips members marked XmlIgnore, so this flag is not written out with the
        /// other public settings.
        /// </summary>
        [XmlIgnore]
        public bool ToolBarVisible {
            get {
                return this.tracing.traceListView1.ToolBarVisible;
            }
            set {
                this.tracing.traceListView1.ToolBarVisible = value;
            }
        }
    
        /// <summary>
        /// Round-trips the list's state as an XML string. The getter serializes it through ToXml
        /// into a fresh document. The setter ignores an empty string; otherwise it parses the text
        /// and hands the first child node to FromXml.
        /// </summary>
        public string Settings {
            get {
                XmlDocument doc = new XmlDocument();
                return tracing.traceListView1.ToXml(doc).OuterXml;
            }
            set {
                if(value == String.Empty) {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(value);
                System.Console.WriteLine(doc.FirstChild.OuterXml);
                tracing.traceListView1.FromXml(doc.FirstChild);
            }
        }

        public void ShutDown() 
        {
          // Writes the public settings under the full type name, the same key
          // ICoreExtension.StartUp reads back.
          DrabeTix.Runtime.Configuration.ConfiguratorManager.GetLocalUserConfigurator().Serialize(this, this.GetType().ToString());
        }

        void ICoreExtension.StartUp (ICore host) 
        {
          DrabeTix.Runtime.Configuration.ConfiguratorManager.GetLocalUserConfigurator().Configure(this, this.GetType().ToString());
        }

        /// <summary>
        /// Never vetoes shutdown.
        /// </summary>
        public bool RequestShutDown() 
        {
            return true;
        }
    }
}
