/*
 * Shows an exception in a window bound to an ExceptionDetails instance, and can copy a plain-text
 * report of it to the clipboard. The report joins the exception summary, the loaded assemblies and
 * the catalog modules under dashed headings.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Lorvidex.Controls;
using Microsoft.Practices.Composite.Modularity;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Interaction logic for ExceptionMessageBox.xaml
    /// </summary>
    public partial class ExceptionMessageBox : Window
    {
        ExceptionDetails exceptionDetails;
        
        
        public ExceptionMessageBox(Exception exception, IModuleCatalog catalog)
        {
            InitializeComponent();

            this.exceptionDetails = new ExceptionDetails(exception, catalog);
            // Bindings in the window's markup resolve against this object, so its properties are
            // what the window shows.
            this.DataContext = exceptionDetails;
        }

        private void OnCloseDialog(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        /// <summary>
        /// Does the same as OnCloseDialog: only this window closes.
        /// </summary>
        private void OnExit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnCopyToClipboard(object sender, RoutedEventArgs e)
        {
            var info = new StringBuilder();

            info.AppendLine("--------");
            info.AppendLine("Summary:");
            info.AppendLine("--------");
            info.Append(this.exceptionDetails.Details);
            info.AppendLine(String.Empty);

            info.AppendLine("-----------");
            info.AppendLine("Assemblies:");
            info.AppendLine("-----------");
            info.Append(this.exceptionDetails.LoadedAssembliesString);
            info.AppendLine(String.Empty);

            info.AppendLine("--------");
            info.AppendLine("Modules:");
            info.AppendLine("--------");
            // This is null when no catalog was given, and the Modules section then stays empty.
            info.Append(this.exceptionDetails.LoadedModulesString);

            // Clearing and then setting the text replaces any earlier clipboard content with the
            // report alone.
            Clipboard.Clear();
            Clipboard.SetText(info.ToString());
        }
    }
}
