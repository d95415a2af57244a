#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

#endregion //Using directives



namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Edits one MSBuild project file in memory. Call an Init overload first. SetRootNameSpace and
    /// SetAssemblyName read wizardSettings, so they need Init(WizardSettings). Changes reach disk
    /// only through Save.
    /// </summary>
    class VisualStudioProjectFile
    {
        string filename;
        private XmlDocument xDoc;
        XmlElement xElem;
        XmlNodeList xElems;
        string str;
        XmlNamespaceManager xMgr;
        WizardSettings wizardSettings;



        public void Init(string filename)
        {
            this.filename = filename;

            // A missing file is shown to the user and then thrown, so the caller stops before any
            // edit.
            if (!File.Exists(this.filename))
            {
                MessageBox.Show("File " + this.filename + " is missing.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception("Error");
            }

            this.xDoc = new XmlDocument();

            this.xDoc.Load(this.filename);

            this.xMgr = new XmlNamespaceManager(this.xDoc.NameTable);


            // Project elements live in the MSBuild default namespace. An XPath step without a
            // prefix matches only elements with no namespace, so every query here uses "ns:".
            this.xMgr.AddNamespace("ns", "http://schemas.microsoft.com/developer/msbuild/2003");
        }


        public void Init(WizardSettings wizardSettings)
        {
            this.wizardSettings = wizardSettings;
            // ProjectFile is derived from the settings, e.g. <SolutionPath>\Foo\Foo\Foo.csproj for
            // module "Foo" in C#.
            Init(wizardSettings.ProjectFile);
        }


        /// <summary>
        /// create a backup file before storing changed project file.
        /// </summary>
        public void CreateBackupFile()
        {
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            if (!File.Exists(filename))
            {
                // no file to backup
                return;
            }

            string backupFilename = "";
            try
            {
                // Foo.csproj becomes Foo.csproj.bak, and an older backup is overwritten.
                backupFilename = filename + ".bak";
                File.Copy(filename, backupFilename, true);
            }
            catch (Exception ex)
            {
                // A failed backup is shown but not thrown, so a following Save still runs.
                string errmsg = string.Format(Runtime.Design.Properties.Resources.FileBackupError, backupFilename, ex.Message);
                MessageBox.Show(errmsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

        }
        public void SetRootNameSpace()
        {
            this.xElem = (XmlElement)this.xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup/ns:RootNamespace", this.xMgr);
            if (this.xElem == null)
            {
                MessageBox.Show("File " + this.filename + ": Cannot find node RootNamespace", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception("Error");
            }
            this.xElem.InnerText = wizardSettings.Namespace;
        }

        public void SetAssemblyName()
        {
            this.xElem = (XmlElement)this.xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup/ns:AssemblyName", this.xMgr);
            if (this.xElem == null)
            {
                MessageBox.Show("File " + this.filename + ": Cannot find node AssemblyName", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception("Error");
            }

            // Only the file name without extension is kept: "DrabeTix.Modules.Foo.dll" becomes
            // "DrabeTix.Modules.Foo".
            this.xElem.InnerText = Path.GetFileNameWithoutExtension(wizardSettings.Assembly);
        }

        public string GetAssemblyName()
        {
            xElem = (XmlElement)xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup/ns:AssemblyName", xMgr);
            if (xElem == null)
            {
                // A missing AssemblyName gives "" rather than null.
                return "";
            }

            return xElem.InnerText;
        }

        /// <summary>
        /// ersetze den post build event in der projektdatei mit dem angegebenen wert.
        /// 
        /// Ist kein postbuilder event vorhanden, dann wird einer angelegt.
        /// </summary>
        /// <param name="commands"></param>
        public void SetPostBuildEvent(string commands)
        {
            // get postbuilder event
            xElem = (XmlElement)xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup/ns:PostBuildEvent", xMgr);
            if (xElem == null)
            {
                // create and add node PostBuildEvent
                xElem = (XmlElement)xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup", xMgr);
                // The element is created in the MSBuild namespace. Without it, the element would
                // be saved with xmlns="" and fall outside the project namespace.
                XmlElement x1 = xDoc.CreateElement("PostBuildEvent", "http://schemas.microsoft.com/developer/msbuild/2003");
                // SelectSingleNode returns the first PropertyGroup, so a new PostBuildEvent always
                // goes there.
                xElem.AppendChild(x1);
                x1.InnerText = commands;  //set buildpath

                return;
            }

            xElem.InnerText = commands;
        }


        /// <summary>
        /// hole post build event aus projektdatei.
        /// 
        /// Ist kein postbuilder event vorhanden, dann wird eine leere zeichenkette retourniert.
        /// </summary>
        public string GetPostBuildEvents()
        {
            // get postbuilder event
            xElem = (XmlElement)xDoc.SelectSingleNode("/ns:Project/ns:PropertyGroup/ns:PostBuildEvent", xMgr);
            if (xElem == null)
            {

                return "";
            }

            return xElem.InnerText;
        }



        /// <summary>
        /// Setze postbuilder event in projektdatei auf projektdefinierte werte.
        /// </summary>
        public void SetPostBuildEvent()
        {
            // get output root
            string outputRoot = @"..\..\..\..\";

            //  (xcopy "$(TargetPath)" "$(TargetDir)..\..\..\..\" /Y)
            string cmd = String.Format("xcopy \"$(TargetPath)\" \"$(TargetDir){0}\" /Y", outputRoot);
        // The command copies the built file four folders above TargetDir and overwrites without a
        // prompt (/Y). With TargetDir <ProjectPath>\bin\Debug\, that folder is SolutionPath.
        SetPostBuildEvent(cmd);
        }

        /// <summary>
        /// Change the references
        /// 1. All workspace components must point to the lastest Drabetix.DLLs (not to the older Drabetix.DLLs delivered with the source code).
        /// The folder DspHomePath contains the latest components.
        /// 2. Change vb or cs file
        /// </summary>
        public bool SetReferences()
        {
            // 1. for all reference element with name starting with Drabetix change the hintpath
            xElems = xDoc.SelectNodes("/ns:Project/ns:ItemGroup/ns:Reference", xMgr);
            foreach (XmlElement xElem in xElems)
            {
                this.xElem = xElem;
                str = this.xElem.GetAttribute("Include");
                // The prefix test is case-sensitive, so only Includes starting exactly with
                // "DrabeTix." get a new HintPath.
                if (str.StartsWith("DrabeTix."))
                {
                    // The first failure returns false at once. Hint paths already changed stay
                    // changed in memory.
                    if (!ChangeHintPath(this.xElem, xMgr))
                    {
                        return false;
                    }
                }
            }


            // 2. set classname in project file
            if (wizardSettings != null)
            {
                // This only runs after Init(WizardSettings). With Init(string), the Compile entry
                // is left alone.
                if (!EditRuntimeProjectRuntimeClasses(xDoc, xMgr))
                {
                    return false;
                }
            }

            return true;
        }


        private bool ChangeHintPath(XmlElement xElem, XmlNamespaceManager xMgr)
        {
            string str = xElem.GetAttribute("Include");
            XmlElement xHintPath;

            // The Include attribute may carry version and culture after the assembly name, e.g.
            // <Reference Include="DrabeTix.Runtime.Design.Image, Version=4.0.3.2, Culture=neutral, processorArchitecture=x86">
            int pos = str.IndexOf(",");
            // pos > 0 keeps an Include without a comma whole.
            if (pos > 0)
            {
                str = str.Substring(0, pos);
            }

            xHintPath = (XmlElement)xElem.SelectSingleNode("ns:HintPath", xMgr);
            if (xHintPath == null)
            {

                MessageBox.Show(str + " HintPath not found in project file.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // "DrabeTix.Runtime.Design.Image, Version=…" becomes
            // <DspHomePath>\DrabeTix.Runtime.Design.Image.DLL.
            xHintPath.InnerText = Path.Combine(Paths.DspHomePath, str + ".DLL");

            return true;
        }


        bool EditRuntimeProjectRuntimeClasses(XmlDocument xDoc, XmlNamespaceManager xMgr)
        {
            try
            { // get root namespace
                // This finds the template's Compile entry, "MyModule.cs" or "MyModule.vb". The
                // path is relative to the document node, so it matches the same elements as
                // "/ns:Project/...".
                XmlElement xElemClassName = (XmlElement)xDoc.SelectSingleNode("ns:Project/ns:ItemGroup/ns:Compile[@Include='" + "MyModule" + wizardSettings.LanguageFileExtension + "']", xMgr);

                if (xElemClassName == null)
                {
                    MessageBox.Show("File " + filename + ": Cannot find class name", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                //<Compile Include="MyModule.cs" />
                xElemClassName.SetAttribute("Include", wizardSettings.ModuleNameWellFormed + wizardSettings.LanguageFileExtension);
                return true;
            }
            catch (Exception)
            {
                // Any exception gives false with no message.
                return false;
            }
        }


        /// <summary>
        /// Save changed project file.
        /// </summary>
        public void Save()
        {
            // Writes back to the file given to Init. CreateBackupFile must run before this to keep
            // the previous content.
            xDoc.Save(filename);
        }
    }
}
