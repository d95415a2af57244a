/*
 * Holds the designer's user preferences as plain properties with defaults: open last projects off,
 * clear output before a run on, and save layout on close on. The Description text is what a
 * PropertyGrid shows for each option. LastLoadedProjects is hidden from the grid with
 * Browsable(false) and keeps project entries in one semicolon-separated string, which
 * GetLasLoadedProjectsAsArray splits back apart.
 */
using DrabeTix.Runtime.Configuration;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DrabeTix.Runtime.Design
{
    public class VisualDesignerSettings
    {
        private bool openLastLoadedProjects;
        private string lastLoadedProjects = string.Empty;
        private bool clearOutputBeforeRun = true;
        private bool saveLayoutOnClose = true;

        [Description("Opens the last loaded projects on start of the Capture Document Reader Visual Designer.")]
        public bool OpenLastLoadedProjects { get => openLastLoadedProjects; set => openLastLoadedProjects = value; }

        [Description("Save the layout on close of the Capture Document Reader Visual Designer.")]
        public bool SaveLayoutOnClose
        {
            get
            {
                return saveLayoutOnClose;
            }

            set
            {
                saveLayoutOnClose = value;
            }
        }

        [Browsable(false)]
        public string LastLoadedProjects { get => lastLoadedProjects; set => lastLoadedProjects = value; }

        /// <summary>
        /// Splitting the default empty string yields a one-element array holding an empty string,
        /// not an empty array. A trailing ';' also adds an empty last entry.
        /// </summary>
        public string[] GetLasLoadedProjectsAsArray()
        {
            return lastLoadedProjects.Split(';');
        }

        [Description("Clears the messages in the output view before starting a new run.")]
        public bool ClearOutputBeforeRun { get => clearOutputBeforeRun; set => clearOutputBeforeRun = value; }


    }
}
