using System;
using System.Windows.Forms;
using System.Drawing;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Controllers;
using AxSHDocVw;

namespace AlraVia.Cafe.Views {
    /// <summary>
    /// Abstract class for views impleneted as web browsers.
    /// </summary>
    public abstract class ServletView: BasePropertyView {
        /// <summary>
        /// The required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The ActiveX web browser control that displays the servlet
        /// </summary>
        protected AxSHDocVw.AxWebBrowser axWebBrowser;
        private string servletUrl;
        private EventHandler reloadEventHandler;

        /// <summary>
        /// Gets the absolute servlet URL
        /// The method is abstract to allow every decendant of the ServletView
        /// to either assemble the URL or read it from its configuration files. 
        /// </summary>
        /// <returns>The absolute URL of the servlet to run in this view.</returns>
        public abstract string GetAbsoluteUrl( );

        /// <summary>
        /// Constructor required by MDI interfaces
        /// </summary>
        public ServletView() {
            InitializeComponent();
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="parent"></param>
        /// <param name="descriptor"></param>
        public ServletView( IController controller, IView parent, ViewDescriptor descriptor ) : base( controller, parent, descriptor ) {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Docking is set here and not in InitializeComponent, so the parameterless constructor
            // keeps the fixed 300x150 browser and never subscribes or navigates.
            axWebBrowser.Dock = DockStyle.Fill;
            SetReloadEvent();
            // The first page load happens inside the constructor, so GetAbsoluteUrl in a subclass
            // runs before that subclass's own constructor body.
            BrowserView_Reload( this, new EventArgs() );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ServletView));
            this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
            this.SuspendLayout();
            // 
            // axWebBrowser
            // 
            this.axWebBrowser.Enabled = true;
            this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
            this.axWebBrowser.Size = new System.Drawing.Size(300, 150);
            this.axWebBrowser.TabIndex = 1;
            // 
            // ServletView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(496, 294);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.axWebBrowser});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ServletView";
            try {
                ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
            } catch ( Exception ) {
            }
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Check if this view can display the item of the specific type
        /// </summary>
        /// <param name="modelItem"></param>
        /// <returns></returns>
        public override bool SupportsModelItem(AlraVia.Cafe.Model.IModelItem modelItem ) {
            // Everything is OK for a generic servlet view.  Specific browser
            // views should override this behavior based on their destination
            // servlets.
            return true;
        }

        /// <summary>
        /// Navigate the browser to the prepared URL
        /// </summary>
        protected void Navigate() {
            // The flags argument is passed as 0, and target frame, headers and post data as empty
            // strings, which requests a plain GET in the same window.
            object missing = 0;
            object empty = string.Empty;
            object optionsHeader = string.Empty;
            object postData = string.Empty;


            try {
                axWebBrowser.Navigate(
                    servletUrl,
                    ref missing,
                    ref empty,
                    ref optionsHeader,
                    ref postData );
            } catch ( Exception ex ) {
                // Navigation failures are reported to the user as a message event instead of
                // propagating to the caller.
                string m = IXCafe.FormatString( "ServletView.NavigationError", servletUrl, ex.Message );
                MessageEvent me = new MessageEvent( this, m, MessageEventType.UserError );
                ProcessAppEvent( me );
            }
        }

        /// <summary>
        /// Load the specified URL
        /// </summary>
        /// <param name="URL">Absolute URL of the servlet used by the view</param>
        public void Navigate( string URL) {
            // The URL is stored, so a later parameterless Navigate reopens it until the next
            // reload replaces it with GetAbsoluteUrl.
            servletUrl = URL;
            Navigate();
        }

        private void BrowserView_Reload( object sender, EventArgs e ) {
            servletUrl = GetAbsoluteUrl();
            Navigate();
        }

        /// <summary>
        /// Assign the Controller used to communicate with user
        /// </summary>
        public override AlraVia.Cafe.Controllers.IController Controller {
            set {
                // Unsubscribes from the outgoing controller first, so that it can no longer
                // trigger reloads of this view.
                if ( Controller != null ) {
                    ResetReloadEvent();
                }

                base.Controller = value;

                // Setting a null controller leaves the view unsubscribed and keeps the page it
                // already shows.
                if ( Controller != null ) {
                    SetReloadEvent();
                    // A new controller means the URL may differ, so it is rebuilt and opened
                    // immediately.
                    BrowserView_Reload( this, new EventArgs() );
                }
            }
            get {
                return base.Controller;
            }
        }

        /// <summary>
        /// Detaches the cached delegate from the current controller. This must run before
        /// base.Controller changes, while Controller still returns the old instance.
        /// </summary>
        private void ResetReloadEvent( ) {
            ServletController sc = Controller as ServletController;
            if ( reloadEventHandler != null ) {
                sc.Reload -= reloadEventHandler;
            }
        }

        /// <summary>
        /// Creates the delegate once and reuses it, so ResetReloadEvent can detach the same
        /// instance later. The controller must be a ServletController; any other type makes sc null
        /// and the subscription throws.
        /// </summary>
        private void SetReloadEvent() {
            ServletController sc = Controller as ServletController;
            if ( reloadEventHandler == null) {
                reloadEventHandler = new EventHandler(BrowserView_Reload);
            }
            sc.Reload += reloadEventHandler;
        }
    }
}
