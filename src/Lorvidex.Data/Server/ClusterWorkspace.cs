/*
 * Workspace that hosts a ClusterControl in the shell's content region. The control is created on
 * the first Show that has a content region and is then reused. Show adds and activates it, and
 * Hide removes it before the base hide. The Id "ClusterWorkspace" is what StartPageAspect uses to
 * place this workspace in the server ribbon group.
 */
using System;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows;
using Infragistics.Windows.Ribbon;
using Lorvidex.Data;
using System.Windows.Automation;
using Lorvidex.Services;
using Assembly = System.Reflection.Assembly;
using DalmeVia.Common;

namespace Lorvidex.Data.Server
{
    /// <summary>
    /// This class represents the "Server" landing page.
    /// </summary>
    public class ClusterWorkspace : Workspace
    {
        #region Constructor
        /// <summary>
        /// Kept across Hide and Show, so the same control instance is re-added each time.
        /// </summary>
        DrabeTix.Runtime.Project.Design.Server.ClusterControl innerControl;

        public ClusterWorkspace(IUnityContainer services, ValidationAspect aspect)
            : base(services, aspect)
        {
            // Registers the home ribbon tab as visible with this workspace's UI manager.
            this.UIManager.Register("RibbonTab.Home", System.Windows.Visibility.Visible);
        }
        #endregion

        #region Overrides
        public override string Caption
        {
            get
            {
                return Lorvidex.Properties.Resources.Cluster;
            }
        }

        public override void Run()
        {
            base.Run();
        }

        public override void Show()
        {
            base.Show();

            // Without a content region nothing is added, and the control is not created.
            if (ContentRegion != null)
            {
                if (innerControl == null)
                {
                    innerControl = new DrabeTix.Runtime.Project.Design.Server.ClusterControl();
                }

                // Added on every Show; Hide removes it again, so Show and Hide are expected to
                // alternate.
                ContentRegion.Add(innerControl);
                ContentRegion.Activate(innerControl);
            }
        }

        public override void Hide()
        {
            if (ContentRegion != null && innerControl != null)
            {
                // Removed before base.Hide, the reverse of Show's order.
                ContentRegion.Remove(innerControl);
            }

            base.Hide();
        }

        public override void SetFocus()
        {
            // Before the first successful Show there is no control, so this does nothing.
            if (innerControl != null)
            {
                innerControl.Focus();
            }
        }

        #region Toolbar

       
        public override System.Windows.Media.ImageSource ToolbarIcon
        {
            get
            {
                // A new BitmapImage is built from the pack URI on each get.
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri("pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/server_network.png");
                image.EndInit();

                return image;
            }
        }
        public override string Id
        {
            get
            {
                // StartPageAspect matches this Id to add the workspace to the server group and
                // hide it for ICC users.
                return "ClusterWorkspace";
            }
        }

        #endregion

        #endregion
    }
}
