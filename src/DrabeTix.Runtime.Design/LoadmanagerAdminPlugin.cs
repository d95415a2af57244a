/*
 * Puts a Cluster Monitor entry on the workbench's Tools menu and toolbar and starts a separate
 * monitor program when it is chosen. The constructor registers the instance with the command
 * broker, which routes "command:OpenClusterMonitor" to the two attributed handlers. The UI handler
 * keeps the command enabled, and the command handler launches the program.
 */
using System;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Ide;
using System.Windows.Forms;
using DrabeTix.Runtime.Design.Properties;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Plugin class for integration into DrabeTix 
    /// </summary>
    public class LoadmanagerAdminPlugin : IWorkbenchExtension
    {
        #region Members

        private IWorkbench workbench;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadmanagerAdminPlugin"/> class.
        /// </summary>
        public LoadmanagerAdminPlugin()
        {
            // Registering here lets the broker find the attributed handlers below.
            DrabeTix.Ide.CommandBroker.Instance.RegisterHandler(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Perform the plugin startup
        /// </summary>
        /// <param name="workbench">the Workbench</param>
        public void StartUp(IWorkbench workbench)
        {
            this.workbench = workbench;
        }

        /// <summary>
        /// Initializes the layout.
        /// </summary>
        /// <param name="workbench">the Workbench</param>
        public void InitializeLayout(IWorkbench workbench)
        {
            // One item serves both the menu and the toolbar; its command string must match the
            // handler attributes below.
            CommandItem item = new CommandItem("Cluster &Monitor", "command:OpenClusterMonitor", null, CommandItemType.Button, Resources.DSPCM.ToBitmap());
            item.Tooltip = "Cluster Monitor";

            workbench.AddMenuItem("Tools|&Tools", item);
            workbench.AddToolbarItem("Tools", item);
        }

        public void StartUpComplete(IWorkbench workbench)
        {
        }

        #endregion

        #region IWorkbenchExtension Members

        public void InitializeLayoutComplete()
        {
        }

        [DrabeTix.Ide.CommandHandlerAttribute("command:OpenClusterMonitor", DrabeTix.Ide.CommandHandlerType.Global)]
        protected void OnCommandOpenClusterMonitor(object sender, DrabeTix.Ide.CommandRoutedEventArgs args)
        {
            try
            {
                // The program is looked up next to this assembly's own file, not in the current
                // working directory.
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string command = Path.Combine(path, @"DrabeTixLoadManagerMonitor.exe");

                Process.Start(command);
            }
            catch (Exception ex)
            {
                // Any launch failure, such as the file being absent, is reported to the user
                // instead of propagating.
                MessageBox.Show(ex.Message);
            }
        }

        [DrabeTix.Ide.CommandUIHandlerAttribute("command:OpenClusterMonitor", DrabeTix.Ide.CommandHandlerType.Global)]
        protected void OnCommandOpenClusterMonitorUIHandler(object sender, DrabeTix.Ide.CommandUIEventArgs args)
        {
            // Marking the event handled with Enabled set keeps the button and menu entry always
            // clickable.
            args.Handled = true;
            args.Enabled = true;
        }

        #endregion
    }
}
