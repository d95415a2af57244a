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
    /// Shows an error the project model could not handle to the user, and traces it.
    /// </summary>
    public static class Helper
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Helper));

        public static void ShowError(Exception ex)
        {
            trace.WriteError(ex);
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
