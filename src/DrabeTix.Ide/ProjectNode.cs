using System.Collections.Generic;

namespace DrabeTix.Ide
{
    using DrabeTix.Ide.Plugins.Workbench;

    /// <summary>
    /// Supplies a project type's New and Open commands and the actions behind them; a null command
    /// item means that command is not offered.
    /// </summary>
    public interface IProjectNatureExtension
    {
        CommandItem GetNewCommandItem();

        CommandItem GetOpenCommandItem();

        /// <summary>
        /// May return null, and the plug-in then records and announces nothing.
        /// </summary>
        IWorkspaceProject New();

        List<ITemplate> Templates { get;}

        IWorkspaceProject Open();

        /// <summary>
        /// Returns null when this extension does not handle the given file.
        /// </summary>
        IWorkspaceProject OpenFromRecentFiles(string file);
    }

    /// <summary> A template for new projects </summary>
    public interface ITemplate
    {
        string Name { get; } // name in the gui
        string Group { get; }
        string DefaultNewProjectName { get; }
        string Description { get; }

        IWorkspaceProject CreateInstanceOfTemplate(string destination, string name);
    }

    /// <summary> Interface to clearly identify a workspace project in the interfaces </summary>
    public interface IWorkspaceProject
    {
        /// <summary>
        /// Its value is used as the key in the recent-projects list.
        /// </summary>
        string GetFileName();
    }
}
