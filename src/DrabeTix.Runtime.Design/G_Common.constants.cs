/*
 * Groups string constants as named values: a message box title, a registry key and value name,
 * folder names, a template module name, and names for two languages and two roles.
 */
namespace DrabeTix.Runtime.Design {
    internal sealed class constants {
        public const string MSGBOX_TITLE = "Create Project Module";
        /// <summary>
        /// Verbatim strings keep the backslashes in this registry path and the template folder path
        /// literal.
        /// </summary>
        public const string REG_KEY_VS = @"Software\Microsoft\VisualStudio";
        public const string REG_STRING_INSTALLDIR = "InstallDir";
        public const string DIR_MODULES = "Modules";
        public const string DIR_PROJECTS = "Projects";
        public const string DEVELOP_DIR_TEMPLATES = @"ModuleWizard\Templates";
        public const string MODULE_NAME_TEMPLATE = "MyModule";
        public const string LANG_VB = "Visual Basic.NET";
        public const string LANG_CSHARP = "C#";
        public const string LANG_DIR_VB = "VB";
        public const string LANG_DIR_CSHARP = "CSharp";
        public const string ROLE_TRANSFORMER = "Transformer";
        public const string ROLE_MATCHER = "Matcher";
    }
}
