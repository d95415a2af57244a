/*
 * Data and event arguments for the project manager. ProjectManagerData is the serializable store
 * for the descriptor list and connection settings, and each event args type carries the affected
 * ProjectDescriptor. The delete and close args add a Cancel flag that handlers set to stop the
 * action, and the delete args also carry a Text.
 */
namespace DalmeVia.Common
{
    using DrabeTix.Diagnostics.Tracing;
    using DrabeTix.Runtime.Base;
    using DrabeTix.Runtime.Link;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    [Serializable()]
    public class ProjectManagerData
    {
        public List<ProjectDescriptor> Descriptors { get; set; } = new List<ProjectDescriptor>();
        /// <summary>
        /// Each new instance asks DatabaseManager for the default connection when it is
        /// constructed.
        /// </summary>
        public DatabaseConnection DatabaseConnection { get; set; } = DatabaseManager.GetDefaultDbConnection();
        public string ReportingServer { get; set; } = "localhost";
        public int RefreshCycle { get; set; } = 2000;
    }

    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(ProjectDescriptor projectDescriptor)
        {
            ProjectDescriptor = projectDescriptor;
        }

        public ProjectDescriptor ProjectDescriptor { get; }
    }

    public class ProjectDeleteEventArgs : ProjectEventArgs
    {
        public bool Cancel { get; set; }
        public string Text { get; set; }

        public ProjectDeleteEventArgs(ProjectDescriptor projectDescriptor)
            : base(projectDescriptor)
        {
        }
    }

    public class ProjectCloseEventArgs : ProjectEventArgs
    {
        public bool Cancel { get; set; }

        public ProjectCloseEventArgs(ProjectDescriptor projectDescriptor)
            : base(projectDescriptor)
        {
        }
    }

    public class ProjectsEventArgs : EventArgs
    {
    }
}
