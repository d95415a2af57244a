/*
 * Keeps a list of named Script entries for the processing stages named by the constants. The
 * Scripts setter seeds ten stub scripts when handed an empty list, and GetScript finds a script by
 * name or creates one on a miss, so a lookup by a non-empty name always yields an entry.
 * GetScriptName reads the "Scripting" annotation off a data pool's root. Script holds each entry's
 * name, language, code and namespaces, and normalizes line endings when they are read.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.ScriptingHost
{
    /// <summary>
    /// Class representing a ScriptingManager
    /// </summary>
    public class ScriptingManager
    {
        /// <summary>
        /// These are the script names; GetScript matches them with ordinal, case-sensitive string
        /// equality, so the lowercase start of "preInvoiceLogic" matters.
        /// </summary>
        public const string importName = "Import";
        public const string classificationName = "Classification";
        public const string separationName = "Separation";
        public const string indexingName = "Indexing";
        public const string validationName = "Validation";
        public const string preInvoiceLogicName = "preInvoiceLogic";
        public const string validationFieldChangedName = "Validation_FieldChanged";
        public const string validationFieldDeactivatedName = "Validation_FieldDeactivated";
        public const string validationDatapoolClosingName = "Validation_DatapoolClosing";
        public const string validationDocumentLoadedName = "Validation_DocumentLoaded";
        public const string exportName = "Export";
        public const string customExportName = "CustomExport";

        List<Script> scripts = new List<Script>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ScriptingManager()
        {
        }

        /// <summary>
        /// Clears and releases the scripts.
        /// </summary>
        public void Dispose()
        {
            if (scripts != null)
            {
                scripts.Clear();
                scripts = null;
            }
        }

        /// <summary>
        /// Gets the name (application) that has to be executed
        /// </summary>
        public static string GetScriptName(DataPool data)
        {
            // The root node is cast to Field to reach its annotations; a missing annotation gives
            // an empty string rather than null.
            Annotation annotation = ((Field)data.RootNode).Annotations["Scripting"];
            if (annotation == null)
                return string.Empty;
            else
                return annotation.Value;
        }

        public List<Script> Scripts
        {
            get { return scripts; }
            set
            {
                // An empty list is never stored: the stubs are appended to the current list, so
                // any scripts already held stay in front of them.
                if (value.Count == 0)
                {
                    scripts.Add(new Script(importName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(classificationName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(separationName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(preInvoiceLogicName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(indexingName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(exportName, "//Parameters:\n" + "//DataPool data\n" + "//ITrace trace\n"));
                    // Each stub's code is a comment header listing the parameters it receives; the
                    // three bool-returning stubs add a default return, true here and false for the
                    // two field events.
                    scripts.Add(new Script(validationDatapoolClosingName, "//Parameters:\n" + "//DataPool data\n" + "//int mode\n" + "//IScriptHelper helper\n" + "//ITrace trace\n" + "//return bool\n" + "return true;\n"));
                    scripts.Add(new Script(validationDocumentLoadedName, "//Parameters:\n" + "//Document doc\n" + "//IScriptHelper helper\n" + "//ITrace trace\n"));
                    scripts.Add(new Script(validationFieldChangedName, "//Parameters:\n" + "//IField field\n" + "//IScriptHelper helper\n" + "//ITrace trace\n" + "//return bool\n" + "return false;\n"));
                    scripts.Add(new Script(validationFieldDeactivatedName, "//Parameters:\n" + "//IField field\n" + "//bool belravel\n" + "//IScriptHelper helper\n" + "//ITrace trace\n" + "//return bool\n" + "return false;\n"));
                }
                else
                    scripts = value;
            }
        }

        public Script GetScript(string name)
        {
            // A null or empty name returns null without touching the list.
            if (string.IsNullOrEmpty(name))
                return null;

            // The first match wins, so later entries with the same name are never returned.
            foreach (Script script in scripts)
                if (script.Name == name)
                    return script;

            // On a miss, a script with empty code is added, so a second call with the same name
            // returns this same instance.
            Script scriptTemp = new Script();
            scriptTemp.Name = name;
            scripts.Add(scriptTemp);
            return scriptTemp;
        }
    }

    /// <summary>
    /// Class representing a Script
    /// </summary>
    [Serializable]
    public class Script
    {
        public string Name { get; set; } = string.Empty;
        public int Language { get; set; } = 0;
        string code = string.Empty;
        public string Code
        {
            // Code is stored as given but read with CRLF turned into LF, e.g. "a\r\nb" reads back
            // as "a\nb".
            get { return code.Replace("\r\n", "\n"); }
            set { code = value; }
        }
        /// <summary>
        /// Default namespaces, one per line, CRLF-separated.
        /// </summary>
        string namespaces = "System\r\nSystem.Drawing\r\nSystem.Windows.Forms\r\nDrabeTix.Data.Xml\r\n";
        public string Namespaces
        {
            // Namespaces are stored LF or CRLF but returned as CRLF.
            get { return namespaces.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
            // The value is stored raw; the getter first collapses CRLF to LF and then expands each
            // LF to CRLF, so mixed endings never become "\r\r\n".
            set { namespaces = value; }
        }

        public Script()
        {
        }
        public Script(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Sets the backing field directly, bypassing the property, though reads still pass through
        /// the Code getter's normalization.
        /// </summary>
        public Script(string name, string code) : this(name)
        {
            this.code = code;
        }
    }
}
