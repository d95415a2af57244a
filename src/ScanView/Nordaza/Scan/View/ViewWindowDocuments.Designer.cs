using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.View
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [ViewInfo("Documents")]
    public class ViewWindowDocuments
        : System.Windows.Forms.UserControl, IViewWindow
    {
        private System.ComponentModel.Container components = null;
        private DocumentListBox m_DocList;

        public ViewWindowDocuments(ViewInitParams initParams, IConfigNode config, IViewManager manager)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_DocList = new DocumentListBox(initParams);
            // system font for items within documents
            this.m_DocList.Font = System.Drawing.SystemFonts.IconTitleFont;
            this.SuspendLayout();
            //
            // DocList
            //
            this.m_DocList.AllowDrop = true;
            this.m_DocList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
            this.m_DocList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DocList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.m_DocList.Enabled = true;
            this.m_DocList.HorizontalExtent = 0;
            this.m_DocList.HorizontalScrollbar = true;
            this.m_DocList.ImeMode = System.Windows.Forms.ImeMode.Inherit;
            this.m_DocList.IntegralHeight = true;
            this.m_DocList.ItemHeight = 13;
            this.m_DocList.Location = new System.Drawing.Point(0, 0);
            this.m_DocList.Name = "m_DocList";
            this.m_DocList.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            this.m_DocList.ScrollAlwaysVisible = false;
            this.m_DocList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_DocList.Size = new System.Drawing.Size(50, 50);
            this.m_DocList.TabIndex = 0;
            this.m_DocList.Visible = true;

            Controls.Add(m_DocList);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewWindowDocuments));
            this.SuspendLayout();
            // 
            // ViewWindowDocuments
            // 
            this.Name = "ViewWindowDocuments";
            resources.ApplyResources(this, "$this");
            this.SizeChanged += new System.EventHandler(this.ViewWindowDocuments_SizeChanged);
            this.ResumeLayout(false);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

        }
        #endregion

        #region IViewWindow Members
        public bool LockGUI
        {
            set
            {
            }
        }

        public void Save(IConfigNode node)
        {
        }
        public bool BlockAccelerators
        {
            get
            {
                return false;
            }
        }
        public MenuItem[] ViewMenuItems
        {
            get
            {
                return null;
            }
        }
        public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
        {
            OnScrollKeyDown = new KeyDownHandler(kbdHandler.KeyDownHandler);
            OnScrollClick = new ClickHandler(kbdHandler.ClickHandler);
        }
        public GetMenuItems PageOperations
        {
            get
            {
                return m_DocList.PageOperations;
            }
            set
            {
                m_DocList.PageOperations = value;
            }
        }
        public GetMenuItems DocumentOperations
        {
            get
            {
                return m_DocList.DocumentOperations;
            }
            set
            {
                m_DocList.DocumentOperations = value;
            }
        }

        public ToolStripMenuItem viewMenu
        {
            set
            {
            }
            get{ return null;}
        }
        #endregion

        public bool DocumentHierarchyOperations
        {
            set
            {
                
            }
            get
            {
                return true; 
            }
        }
        
        #region IViewWindow Members

        private KeyDownHandler OnScrollKeyDown
        {
            set
            {
                m_DocList.OnScrollKeyDown = value;
            }
        }

        private ClickHandler OnScrollClick
        {
            set
            {
                m_DocList.OnScrollClick = value;
            }
        }

        #endregion

        private void ViewWindowDocuments_SizeChanged(object sender, System.EventArgs e)
        {
            this.Invalidate(true);
        }
    }
}
