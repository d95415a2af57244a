#region Using directives

using System;
using System.Windows.Forms;
using System.IO;
using DrabeTix.Runtime.Design;

#endregion //Using directives


namespace DrabeTix.Runtime.Design

{
    /// <summary>
    /// Hält die werte, die auf der wizard-dialogoberfläche eingegeben wurden.
    /// Die werte von wizardsetting werden in den entsprechenden projektdateien bzw. sourcefiles geschrieben.
    /// </summary>
    public class WizardSettings
    {
        public enum ProgrammingLanguage
        {
            CSharp,
            VisualBasic
        }


        /// <summary>
        /// Flag gibt an, ob nach anlegen vom projekt ein visual studio gestartet werden soll.
        /// </summary>
        public bool StartVisualStudio
        {
            get { return this.startVisualStudio; }
            set { this.startVisualStudio = value; }
        }



        /// <summary>
        /// Name des Moduls.
        /// </summary>
        public string ModuleName
        {
            get { return this.moduleName; }
            // Every set overwrites SolutionName and Assembly, so custom values for those must be
            // set after ModuleName. Example: "My-Module (v2)" gives SolutionName "MyModulev2" and
            // Assembly "DrabeTix.Modules.MyModulev2.dll".
            set
            {
                // The value must not be null, because Replace on null throws. The stored name
                // keeps its spaces; only ModuleNameWellFormed drops them.
                this.moduleName = value;

                // replace double quotes with empty string
                // as this leads to weird behaviour in regions between statements with quotes in between
                this.moduleName = this.moduleName.Replace('"', ' ');

                // Replace backslash by space
                // This can happen when pasting a workspace reference from Rule Definition Workspace Reference
                    this.moduleName = this.moduleName.Replace('\\', ' ');

                // set the solutionname automatically to the wellformed modulename
                this.SolutionName = ModuleNameWellFormed;

                // set the assemblyname automatically to the correlating assemblyname
                this.Assembly = "DrabeTix.Modules." + ModuleNameWellFormed + ".dll";
            }
        }



        /// <summary>
        /// Gibt eine wohlgeformte modulbezeichnung zurück.
        /// </summary>
        public string ModuleNameWellFormed
        {
            get
            {
                // Null or empty gives "" before cleaning. A name made only of forbidden characters
                // also ends up as "".
                if (string.IsNullOrEmpty(this.moduleName))
                {
                    return "";
                }

                return RemoveForbiddenCharacters(this.moduleName);
            }
        }


        /// <summary>
        /// Entferne im Text alle Zeichen, die für Dateinamen oder als Teil von Namespaces nicht gültig sind.
        /// </summary>
        /// <param name="dirtyString"></param>
        /// <returns></returns>
        string RemoveForbiddenCharacters(string dirtyString)
        {

            // alle Zeichen, die in einem Modulnamen nichts verloren haben.
            char[] characters = new char[]{
                '\'', '|', '!', '\\', '/', 
                '*','&','.',',',';',':','?', '"', '<', '>', '!', '(', ')', '{','}','-'
            };
            

            // get all invalid characters from invalid workspace variables and filenames
            char[] ar1 = Path.GetInvalidFileNameChars();
            // Order matters here. Each forbidden character first becomes a space, then all spaces
            // are removed. So "My-Module (v2)" becomes "MyModulev2" with no gaps between words.
            char[] ar2 = Path.GetInvalidPathChars();


            foreach (char c in ar1)
            {
                dirtyString = dirtyString.Replace(c, ' ');
            }

            foreach (char c in ar2)
            {
                dirtyString = dirtyString.Replace(c, ' ');
            }

            // '.' and '-' are removed too, so the result has no namespace separators. Digits and
            // '_' stay, so the result may begin with a digit.
            foreach (char c in characters)
            {
                dirtyString = dirtyString.Replace(c, ' ');
            }

            // remove all blanks
            dirtyString = dirtyString.Replace(" ", "");

            // Replace german umlaut-Vokale
            CharacterConverter converter = new CharacterConverter();
            // Umlauts and ß are mapped only after the blanks are removed, so the inserted text is
            // never stripped.
            converter.AddItems('Ä', "Ae");
            converter.AddItems('Ü', "Ue");
            converter.AddItems('Ö', "Oe");
            converter.AddItems('ä', "ae");
            converter.AddItems('ü', "ue");
            converter.AddItems('ö', "oe");
            converter.AddItems('ß', "ss");

            dirtyString = converter.Convert(dirtyString);

            return dirtyString;

        }


        /// <summary>
        /// Hersteller des Moduls.
        /// </summary>
        public string Manufacturer
        {
            get { return this.manufacturer; }
            set {
                // Every set overwrites Namespace with ManufacturerWellFormed + ".Transformer". The
                // suffix is fixed and does not follow Role. Example: "Acme Inc." gives
                // "AcmeInc.Transformer". The value must not be null.
                this.manufacturer = value;

                // Setze den Namespace passend zu dieser Rolle
                this.Namespace = ManufacturerWellFormed + ".Transformer";
            }
        }


        /// <summary>
        /// Liefert den wohlgeformten String für den Manufacturer.
        /// </summary>
        public string ManufacturerWellFormed
        {
            get
            {
                // Unlike ModuleNameWellFormed, this has no null check, so a null manufacturer
                // throws here.
                return RemoveForbiddenCharacters(this.manufacturer);
            }
        }

        

        /// <summary>
        /// Beschreibung des
        /// Zweckes des Moduls
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }


        /// <summary>
        /// Liefert die description so zurück, 
        /// dass NL (Neue Linie) raus sind. Damit kann diese Beschreibung sauber in eine 
        /// Moduldefinition gesetzt werden, ohne die Zeilenzahl zu erhöhen.
        /// </summary>
        public string DescriptionNoCr
        {
            // Only CR LF pairs are replaced, and a lone LF stays. "a\r\nb" becomes "a b".
            // Description must not be null.
            get { return description.Replace("\r\n", " "); }
        }



        /// <summary>
        /// Liefert die Rolle, in der das Modul erstellt werden soll.
        /// </summary>
        public string Role
        {
            get { return this.role; }
            set { this.role = value; }
        }


        /// <summary>
        /// programmiersprache
        /// </summary>
        public ProgrammingLanguage Language
        {
            get { return this.language; }
            set
            {

                this.language = value;
            }
        }


        /// <summary>
        /// klartext zur programmiertsprache
        /// </summary>
        public string LanguageString
        {
            get
            {
                // These texts must match the cases in LanguageFromString, which parses them back.
                switch (this.language)
                {
                    case ProgrammingLanguage.CSharp:
                        return "C#";
                    case ProgrammingLanguage.VisualBasic:
                        return "Visual Basic.NET";
                    default:
                        return "";

                }
            }
        }


        /// <summary>
        /// Programming language directory within the templates folder
        /// </summary>
        public string LanguageDirectory
        {
            get
            {
                // These are folder names under ModuleWizard\Templates; changing them changes where
                // SourceSolutionPath points.
                switch (this.language)
                {
                    case ProgrammingLanguage.CSharp:
                        return "CSharp";
                    case ProgrammingLanguage.VisualBasic:
                        return "VB";
                    default:
                        return "";
                }
            }
        }


        public string LanguageFileExtension
        {
            get
            {
                // Used to find the template's Compile entry in the project file and to build
                // ClassFile.
                switch (this.language)
                {
                    case ProgrammingLanguage.CSharp:
                        return ".cs";
                    case ProgrammingLanguage.VisualBasic:
                        return ".vb";
                    default:
                        return "";
                }
            }
        }




        /// <summary>
        /// baut die standardextension für projektdateien nach sprachauswahl zusammen.
        /// </summary>								   
        /// <returns></returns>
        public string LanguageProjectExtension
        {
            get
            {
                switch (this.language)
                {
                    case ProgrammingLanguage.CSharp:
                        return ".csproj";

                    case ProgrammingLanguage.VisualBasic:
                        return ".vbproj";

                    default:
                        return "";
                }
            }
        }


        /// <summary>
        /// Solutionpath liefert das verzeichnis unter dem das soutionfile
        /// gesucht werden soll bzw. ein neues solutionfile angelegt werden muss.
        /// </summary>
        public string SolutionPath
        {
            get { return this.solutionPath; }
            set { this.solutionPath = value; }

        }


        public string SolutionName
        {
            get { return this.solutionName; }
            set { this.solutionName = value; }
        }


        public string SolutionFile
        {
            get
            {
                // Example: SolutionPath C:\Mods and SolutionName Foo give C:\Mods\Foo\Foo.sln.
                // SolutionName must be set first, because Path.Combine throws on null.
                string dir = Path.Combine(this.SolutionPath, this.solutionName);
                dir = Path.Combine(dir, this.solutionName);
                dir = dir + ".sln";
                return dir;

            }
        }



        public string ProjectPath
        {
            get
            {
                // The name is used twice, giving C:\Mods\Foo\Foo, so the project folder sits
                // inside the solution folder.
                string dir = Path.Combine(this.SolutionPath, this.solutionName);
                dir = Path.Combine(dir, this.solutionName);

                return dir;
            }
        }


        public string ProjectFile
        {
            get
            {
                // Uses ModuleNameWellFormed, not SolutionName. A solution renamed to Bar still
                // gives Foo.csproj under C:\Mods\Bar\Bar.
                return Path.Combine(this.ProjectPath, this.ModuleNameWellFormed + this.LanguageProjectExtension);
            }
        }


        public string ProjectUserFile
        {
            get
            {
                return Path.Combine(this.ProjectPath, this.ModuleNameWellFormed + this.LanguageProjectExtension + ".user");
            }
        }


        /// <summary>
        /// Link to '.\Properties'-directory, where AssemblyInfo.cs file resides.
        /// </summary>
        public string PropertiesPath
        {
            get
            {
                string dir = this.ProjectPath;
                dir = AddPropertiesPath(dir);
                return dir;
            }

        }


        /// <summary>
        /// Add language specific directory for Assemblyinfo.cs-file.
        /// 
        /// C# Property
        /// VB My Project
        /// </summary>
        /// <param name="dir">dir where path is going to be added</param>
        /// <returns></returns>
        private string AddPropertiesPath(string dir)
        {
            switch (this.language)
            {
                case ProgrammingLanguage.CSharp:
                    dir = Path.Combine(dir, "Properties");
                    break;
                case ProgrammingLanguage.VisualBasic:
                    dir = Path.Combine(dir, "My Project");
                    break;
                // Any other language gets the VB folder name.
                default:
                    dir = Path.Combine(dir, "My Project");
                    break;

            }
            return dir;
        }

        /// <summary>
        /// der wert aussagekräftig namespace für das modul wird benötigt.
        /// </summary>
        public string Namespace
        {
            get { return this.theNamespace; }
            set { this.theNamespace = value; }
        }

        /// <summary>
        /// der assemblyname, der für die erstellung des moduls benötigt wird.
        /// </summary>
        public string Assembly
        {
            get { return this.theAssembly; }
            set { this.theAssembly = value; }
        }


        /// <summary>
        /// Template folder for the selected language and role.
        /// </summary>
        public string SourceSolutionPath
        {
            get
            {
                string dir = Path.Combine(Paths.DspHomePath, @"ModuleWizard\Templates");
                dir = Path.Combine(dir, this.LanguageDirectory);
                // The default is <DspHomePath>\ModuleWizard\Templates\CSharp\Transformer. Role
                // must not be null.
                dir = Path.Combine(dir, this.role);

                return dir;
            }
        }



        public string SourceSolutionFile
        {
            get
            {
                string dir = this.SourceSolutionPath;
                // Template names are fixed: MyModuleOneProject.sln here and MyModule\MyModule plus
                // the project extension below.
                dir = Path.Combine(dir, "MyModuleOneProject.sln");


                return dir;
            }
        }


        public string SourceProjectPath
        {
            get
            {
                string dir = this.SourceSolutionPath;
                dir = Path.Combine(dir, "MyModule");
                return dir;
            }
        }


        public string SourceProjectFile
        {
            get
            {
                string dir = this.SourceProjectPath;
                dir = Path.Combine(dir, "MyModule" + this.LanguageProjectExtension);

                return dir;
            }
        }


        public string SourceProjectUserFile
        {
            get
            {
                string dir = this.SourceProjectPath;
                dir = Path.Combine(dir, "MyModule" + this.LanguageProjectExtension + ".user");

                return dir;
            }
        }


        /// <summary>
        /// sourcefile/assemblyinfo müssen bearbeitet werden, ebenfalls die projektdatei.
        /// das wird hier vorbereitet.
        /// </summary>
        public string ClassName
        {
            get
            { 
               // The class name equals the cleaned module name, so it matches the Compile entry
               // renamed in the project file.
               return this.ModuleNameWellFormed;
            }
        }


        public string ClassFile
        {
            get
            {
                string dir = this.ProjectPath;
                dir = Path.Combine(dir, this.ClassName + this.LanguageFileExtension);
                return dir;
            }
        }



        private ProgrammingLanguage language;

        private string moduleName;

        private string manufacturer;
        private string description;

        private string role;

        /// <summary>
        /// Full absolute path.
        /// </summary>
        private string solutionPath;

        /// <summary>
        /// The name of the solution
        /// </summary>
        private string solutionName;


        private string theNamespace;
        private string theAssembly;

        /// <summary>
        /// Starting Visual Studio is on by default.
        /// </summary>
        bool startVisualStudio = true;



        /// <summary>
        /// Ctor: Default constructor.
        /// </summary>
        public WizardSettings()
        {
            // ModuleName and Manufacturer stay null until set, so SolutionName, Assembly and
            // Namespace are null until then.
            this.Role = "Transformer";
            this.Language = ProgrammingLanguage.CSharp;

            this.SolutionPath = Paths.ProjectModulesPath;
        }


        /// <summary>
        /// Setze Language aus Clartext der Auswahlbox
        /// </summary>
        /// <param name="language"></param>
        public void LanguageFromString(string language)
        {
            // Needs an exact, case-sensitive match against a LanguageString text. Anything else,
            // including null, throws.
            switch (language)
            {
                case "C#":
                    {
                        this.Language = ProgrammingLanguage.CSharp;
                        break;
                    }
                case "Visual Basic.NET":
                    {
                        this.Language = ProgrammingLanguage.VisualBasic;
                        break;
                    }

                default:
                    {
                        throw new Exception("Internal error: Invalid language string");

                    }
            }
        }
    }
}
