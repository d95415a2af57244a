/*
 * Loads, edits and saves the per-user project file (".csproj.user") so that debugging a generated
 * module starts the running executable. Create first copies a template from DspHomePath over the
 * target path and then loads it, while Open only loads the file already there. If the path is null
 * or no file exists, the document stays null, and both Save and SetDebugEXEToDrabetix then return
 * without doing anything. CreateBackupFile should run before Save to keep the previous contents.
 */
using System;
using System.IO;
using System.Xml;

namespace DrabeTix.Runtime.Design
{
    internal class VisualStudioProjectUserFile
    {
        string qualifiedFilename;

        /// <summary>
        /// Stays null until load finds the file; each public method that reads or writes the
        /// document checks this first.
        /// </summary>
        XmlDocument xDoc;

        /// <summary>
        /// Kept private so instances come only from Create or Open, both of which set the file
        /// name.
        /// </summary>
        private VisualStudioProjectUserFile()
        {

        }

        private VisualStudioProjectUserFile(string qualifiedFilename)
        {
            this.qualifiedFilename = qualifiedFilename;
        }

        public static VisualStudioProjectUserFile Create(string qualifiedFilename)
        {
            VisualStudioProjectUserFile file = new VisualStudioProjectUserFile(qualifiedFilename);
            // Copy runs before load so the loaded document is the fresh template. If the template
            // is missing, any file already at the target is loaded unchanged.
            file.Copy();

            file.load();

            return file;
        }



        public static VisualStudioProjectUserFile Open(string qualifiedFilename)
        {
            VisualStudioProjectUserFile file = new VisualStudioProjectUserFile(qualifiedFilename);
            file.load();

            return file;
        }

        private void Copy()
        {
            string dspHomePath = Paths.DspHomePath;
            // Always the C# Transformer template, whatever language or role was chosen.
            string srcTemplate = dspHomePath + @"\ModuleWizard\Templates\CSharp\Transformer\MyModule\MyModule.csproj.user";

            if (File.Exists(srcTemplate))
            {
                // Overwrite is true, so an existing user file at the target is replaced.
                File.Copy(srcTemplate, this.qualifiedFilename, true);
            }
        }

        private void load()
        {
            if (this.qualifiedFilename == null)
            {
                return;
            }

            // With no file, xDoc stays null and SetDebugEXEToDrabetix does nothing.
            if (!File.Exists(qualifiedFilename))
            {
                return;
            }

            this.xDoc = new XmlDocument();

            this.xDoc.Load(this.qualifiedFilename);


        }

        /// <summary>
        /// create a backup file before storing changed project file.
        /// </summary>
        public void CreateBackupFile()
        {
            if (string.IsNullOrEmpty(this.qualifiedFilename))
            {
                return;
            }

            if (!File.Exists(this.qualifiedFilename))
            {
                // no file to backup
                return;
            }

            string backupFilename = "";
            try
            {
                // The backup name appends to the full name, e.g. "Foo.csproj.user" gives
                // "Foo.csproj.user.bak". An earlier backup is overwritten, and a failed copy ends
                // the method without rethrowing.
                backupFilename = qualifiedFilename + ".bak";
                File.Copy(qualifiedFilename, backupFilename, true);
            }
            catch (Exception ex)
            {
                string errmsg = string.Format(Runtime.Design.Properties.Resources.FileBackupError, backupFilename, ex.Message);
                return;
            }

        }

        public void Save()
        {
            if (this.xDoc == null)
            {
                return;
            }

            // Writes back to the same path the document was loaded from.
            this.xDoc.Save(this.qualifiedFilename);
        }

        public void SetDebugEXEToDrabetix()
        {
            if (this.xDoc == null)
            {
                return;
            }

            //<?xml version="1.0" encoding="utf-8"?>
            //<Project ToolsVersion="12.0" xmlns="http://schemas.microsoft.com/developer/msbuild/2003">
            //  <PropertyGroup>
            //    <StartAction>Program</StartAction>
            //    <StartProgram>C:\Program Files\DrabeTix\Runtime\4.0.4.0e\Client\Win32\DrabeTix.Runtime.Client.exe</StartProgram>
            //    <StartWorkingDirectory> C:\Program Files\DrabeTix\Runtime\4.0.4.0e\Client\Win32</StartWorkingDirectory>
            //    <StartArguments>/admin</StartArguments>
            //    <EnableUnmanagedDebugging>true</EnableUnmanagedDebugging>
            //  </PropertyGroup>
            //</Project>

            XmlElement xElem;
            XmlNodeList xElems;
            // The MSBuild elements are in a default namespace, and XPath needs a prefix to match
            // them; without this mapping every query below would select nothing.
            XmlNamespaceManager xMgr = new XmlNamespaceManager(this.xDoc.NameTable);

            xMgr.AddNamespace("ns", "http://schemas.microsoft.com/developer/msbuild/2003");

            // Only existing elements are changed and none are created, so a file without
            // StartAction stays without it. Every match in every PropertyGroup gets the same
            // value.
            xElems = this.xDoc.SelectNodes("/ns:Project/ns:PropertyGroup/ns:StartAction", xMgr);
            if (xElems != null)
            {
                foreach (XmlNode xNode in xElems)
                {
                    xElem = (XmlElement)xNode;
                    xElem.InnerText = "Program";
                }
            }


            xElems = this.xDoc.SelectNodes("/ns:Project/ns:PropertyGroup/ns:StartProgram", xMgr);
            if (xElems != null)
            {
                foreach (XmlNode xNode in xElems)
                {
                    xElem = (XmlElement)xNode;
                    // The full path of the executable running this code, so the module is debugged
                    // inside the same host program.
                    xElem.InnerText = System.Windows.Forms.Application.ExecutablePath;
                }
            }

            xElems = this.xDoc.SelectNodes("/ns:Project/ns:PropertyGroup/ns:StartWorkingDirectory", xMgr);
            if (xElems != null)
            {
                foreach (XmlNode xNode in xElems)
                {
                    xElem = (XmlElement)xNode;
                    // The directory of that executable, used as the working directory during
                    // debugging.
                    xElem.InnerText = System.Windows.Forms.Application.StartupPath;
                }
            }
        }
    }
}
