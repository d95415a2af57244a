/*
 * Starts the application host: OnStartup stores the command-line arguments, makes the app end when
 * the main window closes, and runs the bootstrapper. In the release path, exceptions from the UI
 * dispatcher, from any thread of the app domain, or thrown out of bootstrapping all go to
 * HandleException. HandleException logs through the bootstrapper's logger when one exists and then
 * shows an exception dialog. Args is read by Bootstrapper.ConfigureContainer while it parses
 * switches, so OnStartup must set it before the bootstrapper runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Lorvidex.Tracing;
using DrabeTix.Localization;
using DrabeTix.Validation.Product;

namespace Lorvidex.Shell
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Null until OnStartup runs; Bootstrapper reads it when parsing command-line switches.
        /// </summary>
        public static string[] Args;

        /// <summary>
        /// Stays null if the Bootstrapper constructor throws, so HandleException checks it before
        /// logging or reading the catalog.
        /// </summary>
        private static Bootstrapper boot;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            Args = e.Args;

            ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;

            // run the application
            RunInReleaseMode();
        }

        #region bootstrap

        /// <summary>
        /// Takes the debug path when a debugger is attached, so exceptions reach the debugger
        /// instead of the dialog.
        /// </summary>
        private static void RunInDebugReleaseMode()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                RunInDebugMode();
            }
            else
            {
                RunInReleaseMode();
            }
        }

        /// <summary>
        /// No exception handlers are hooked here, so failures propagate unhandled.
        /// </summary>
        private static void RunInDebugMode()
        {
            boot = new Bootstrapper();
            boot.Run();
        }

        private static void RunInReleaseMode()
        {
            try
            {
                // Handlers are attached before the bootstrapper is created, so exceptions raised
                // later on the dispatcher or on other threads are also reported.
                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;

                boot = new Bootstrapper();
                boot.Run();
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown synchronously out of Run, such as failures in
                // container configuration.
                HandleException(ex);
            }
        }

        private static void Current_DispatcherUnhandledException(System.Object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            HandleException(e.Exception);
            // Marking it handled lets the dispatcher keep running after the dialog closes, instead
            // of the application terminating.
            e.Handled = true;
        }

        private static void AppDomainUnhandledException(System.Object sender, System.UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case the cast yields null and
            // HandleException returns without showing anything.
            HandleException(e.ExceptionObject as Exception);
        }

        private static void HandleException(Exception ex)
        {
            if (ex == null)
            {
                return;
            }

            if (boot != null)
            {
                boot.logger.Log(Details(ex), Microsoft.Practices.Composite.Logging.Category.Exception, Microsoft.Practices.Composite.Logging.Priority.High);
            }

            Controls.ExceptionMessageBox dlg = new Controls.ExceptionMessageBox(ex, boot != null ? boot.Catalog : null);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Writes a type and message pair for each exception in the InnerException chain, outermost
        /// first, then the Source and StackTrace of the outermost only; for example, an exception
        /// wrapping one inner exception yields two pairs.
        /// </summary>
        private static string Details(Exception exception)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (System.Exception e = exception; e != null; e = e.InnerException)
            {
                sb.AppendLine(e.GetType().ToString() + ":");
                sb.AppendLine("   " + e.Message);
            }

            if (exception != null)
            {
                sb.AppendLine("Source:");
                sb.AppendLine("   " + exception.Source);

                sb.AppendLine("StackTrace:");
                sb.AppendLine(exception.StackTrace);
            }

            return sb.ToString();
        }
        #endregion
    }
}
