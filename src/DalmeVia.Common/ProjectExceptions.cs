using System;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    /// <summary>
    /// Thrown by an import into a profile name that is in use while its application is to be
    /// kept, so the caller can ask the user whether to overwrite it.
    /// </summary>
    public class ProjectExistsException : Exception
    {
        public ProjectExistsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when a profile's sitemap parts (repositories, pipelines) cannot be generated.
    /// </summary>
    public class GenerationFailedException : Exception
    {
        public GenerationFailedException(string message) : base(message)
        {
        }

        public GenerationFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Shows an error the project model could not handle to the user, and traces it; names the custom extensions.
    /// </summary>
    public static class Helper
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Helper));

        public static void ShowError(Exception ex)
        {
            trace.WriteError(ex);
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Starts a program of the installation with its arguments.</summary>
        public static void Execute(string fileName, string arguments)
        {
            try
            {
                System.Diagnostics.Process.Start(fileName, arguments);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>Starts a program of the installation with its arguments; exited is called when it ends.</summary>
        public static void Execute(string fileName, string arguments, EventHandler exited)
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(fileName, arguments);
                process.EnableRaisingEvents = true;
                process.Exited += exited;
                process.Start();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>A table's name without the profile's job class prefix ("id_"): the name users see.</summary>
        public static string elimJobClass(string tableName)
        {
            int separator = tableName == null ? -1 : tableName.IndexOf('_');
            return separator < 0 ? tableName : tableName.Substring(separator + 1);
        }

        public static void ShowError(string message)
        {
            trace.WriteError(message);
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string message)
        {
            ShowWarning("Warning", message);
        }

        public static void ShowWarning(string caption, string message)
        {
            trace.WriteWarning(message);
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The custom extensions (class name to assembly file) that the script host calls after a
        /// script, read from the same configuration files.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> GetCustomExtensions()
        {
            return DrabeTix.Runtime.ScriptingHost.ScriptHost.GetCustomExtensions();
        }
    }
}
