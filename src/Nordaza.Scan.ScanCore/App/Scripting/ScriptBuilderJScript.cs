/*
 * Generates the source text of a JScript .NET program from a dictionary of named global objects, a
 * user script and an optional global script. BuildScript emits, in order, import lines, one typed
 * var per global item, a package holding a ScriptExecutor class, the user script and then the
 * global script. ScriptExecutor's SetGlobalObjects assigns its positional arguments to those vars,
 * and UnlinkGlobalObjects sets each one to null. GetScript returns the text of the last build.
 */
using System.Collections.Generic;
using System.Text;

namespace Nordaza.Scan.App.Scripting
{
    internal class ScriptBuilderJScript
    {
        string m_RootNamespace;
        /// <summary>
        /// Held by reference, not copied, so entries added to the caller's dictionary after
        /// construction appear in the next build; every value must be non-null because its runtime
        /// type is read.
        /// </summary>
        Dictionary<string, object> m_GlobalItems;
        StringBuilder m_StringBuilder;

        public ScriptBuilderJScript(Dictionary<string, object> items, string rootNamespace)
        {
            m_RootNamespace = rootNamespace;
            m_StringBuilder = new StringBuilder();
            m_GlobalItems = items;
        }

        /// <summary>
        /// Starts a fresh builder on each call, so a rebuild replaces the earlier text instead of
        /// appending to it; the order of the calls below fixes the layout of the generated program.
        /// </summary>
        public void BuildScript(string script, string globalScript)
        {
            m_StringBuilder = new StringBuilder();
            AddHeaders();
            AddGlobalItems();
            AddStartNamespace();
            AddScriptExecutor();
            AddEndNamespace();
            AddUserScript(script);
            AddGlobalScript(globalScript);
        }

        public string GetScript()
        {
            return m_StringBuilder.ToString();
        }

        void AddHeaders()
        {
            m_StringBuilder.AppendLine("import System;");
            m_StringBuilder.AppendLine("import System.Reflection;");
            m_StringBuilder.AppendLine("import System.Collections;");
            m_StringBuilder.AppendLine("import Nordaza.Scan.Indexing;");
        }

        void AddStartNamespace()
        {
            m_StringBuilder.AppendLine();
            m_StringBuilder.AppendLine("package " + m_RootNamespace);
            m_StringBuilder.AppendLine("{");
        }

        void AddEndNamespace()
        {
            m_StringBuilder.AppendLine("}");
        }

        void AddGlobalItems()
        {
            m_StringBuilder.AppendLine();
            m_StringBuilder.AppendLine("//-- global items");
            foreach (KeyValuePair<string, object> item in m_GlobalItems)
            {
                string itemName = item.Key;
                // The declared type is the object's full runtime type name, so an item "doc"
                // holding a System.String gives "var doc : System.String;".
                string itemType = item.Value.GetType().ToString();

                m_StringBuilder.AppendFormat("var {0} : {1};", itemName, itemType);
                m_StringBuilder.AppendLine();
            }
        }

        void AddScriptExecutor()
        {
            m_StringBuilder.AppendLine("class ScriptExecutor");
            m_StringBuilder.AppendLine("{");
            AddSetGlobalObjects(m_StringBuilder, m_GlobalItems);
            AddUnlinkGlobalObjects(m_StringBuilder, m_GlobalItems);
            m_StringBuilder.AppendLine("};");
        }

        static void AddSetGlobalObjects(StringBuilder sb, Dictionary<string, object> globalItems)
        {
            sb.Append("   function SetGlobalObjects(");
            // Parameters are numbered from 1 in dictionary enumeration order, so items a and b
            // give "SetGlobalObjects(arg1 : TypeA, arg2 : TypeB)", and values must be passed in
            // that same order.
            int nParam = 1;
            foreach (KeyValuePair<string, object> item in globalItems)
            {
                if (nParam > 1)
                    sb.AppendFormat(", ");

                string itemName = item.Key;
                string itemType = item.Value.GetType().ToString();
                sb.AppendFormat("arg{0} : {1}", nParam, itemType);
                nParam++;
            }
            sb.AppendLine(")");
            sb.AppendLine("   {");
            // Restarting at 1 over the same dictionary pairs each var with its own parameter,
            // giving "a = arg1;" and "b = arg2;".
            nParam = 1;
            foreach (KeyValuePair<string, object> item in globalItems)
            {
                string itemName = item.Key;
                string itemType = item.Value.GetType().ToString();
                sb.AppendFormat("      {0} = arg{1};", itemName, nParam);
                sb.AppendLine();
                nParam++;
            }
            sb.AppendLine("   }");
        }

        static void AddUnlinkGlobalObjects(StringBuilder sb, Dictionary<string, object> globalItems)
        {
            sb.Append("   function UnlinkGlobalObjects()");
            sb.AppendLine("   {");
            foreach (KeyValuePair<string, object> item in globalItems)
            {
                sb.AppendFormat("      {0} = null;\n", item.Key);
            }
            sb.AppendLine("   }");
        }

        void AddUserScript(string script)
        {
            m_StringBuilder.AppendLine();
            m_StringBuilder.AppendLine("//-- Start of user script. Error messages refer to line numbers starting from line after position directive!");
            m_StringBuilder.AppendLine(script);
            m_StringBuilder.AppendLine("//-- End of user script");
        }

        void AddGlobalScript(string globalScript)
        {
            // A null or empty global script adds nothing, not even the position directives.
            if (string.IsNullOrEmpty(globalScript))
                return;

            m_StringBuilder.AppendLine();
            // The JScript @position directive restarts line numbering at 1 under the given file
            // label, so errors in the global script report lines counted from its own start, and
            // @position(end) ends that numbering.
            m_StringBuilder.AppendLine("\n@set @position(file = \"Global script functions \"; line = 1)");
            m_StringBuilder.Append(globalScript);
            m_StringBuilder.AppendLine("\n@set @position(end)\n");
        }
    }
}
