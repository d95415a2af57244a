using System;
using System.Collections;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;
using System.Collections.Generic;

namespace Nordaza.Scan.Indexing
{
    /// <summary>
    /// class containing all scripting objects needed for scripted indexing.
    /// holds references to proxies, compiled script modules etc. .
    /// </summary>
    internal class ScriptContext : IDisposable 
    {
        #region *** proxy win-script ids definitions (naming convention follows item type)***

        /// <summary>
        /// field proxy id used within the scripts
        /// </summary>
        public const string FieldProxyId = "Field";
        /// <summary>
        /// Name under which scripts reach the registered field list.
        /// </summary>
        public const string FieldListId = "Fields";
        /// <summary>
        /// document proxy id used within the scripts
        /// </summary>
        public const string DocumentId = "Document";
        /// <summary>
        /// application proxy id used within the scripts
        /// </summary>
        public const string ApplicationProxyId = "Application";
        
        /// <summary>
        /// batch proxy id used within the scripts
        /// </summary>
        public const string StockProxyId = "Batch";
        
        /// <summary>
        /// Table key lookup proxy id used within the scripts
        /// </summary>
        public const string TableKeyLookupId = "TableKeyLookup";

        /// <summary>
        /// Namespace passed to the scripting provider for every compiled module.
        /// </summary>
        public const string RootNameSpace = "Nordaza.Scan.PreIndexing";
        #endregion

        #region class members
        protected ApplicationProxy m_ApplicationProxy;
        protected StockProxy m_StockProxy;
        protected FieldList m_Fields;
        protected ArrayList m_References;
        protected DocumentProxy m_DocumentProxy;
        protected internal FieldProxy m_FieldProxy;
        #endregion

        /// <summary>
        /// SCRIPTS container.
        /// </summary>
        protected Dictionary<ScriptType, IScripting> m_Scripts;

        #region construction/destruction/dispose
        /// <summary>
        /// The proxies, field list and references are shared with the common context, not copied.
        /// m_FieldProxy is not taken over and starts null, and the script table starts empty.
        /// </summary>
        public ScriptContext(ScriptContext commonScriptContext)
        {
            m_ApplicationProxy = commonScriptContext.m_ApplicationProxy;
            m_StockProxy = commonScriptContext.m_StockProxy;
            m_Fields = commonScriptContext.m_Fields;
            m_DocumentProxy = commonScriptContext.m_DocumentProxy;
            m_References = commonScriptContext.m_References;
            m_Scripts = new Dictionary<ScriptType, IScripting>();
            
        }

        public ScriptContext(FieldList fields, ArrayList references)
        {
            m_ApplicationProxy = new ApplicationProxy();
            m_StockProxy = new StockProxy();
            m_Fields = fields;
            m_DocumentProxy = new DocumentProxy();
            m_References = references;
            m_Scripts = new Dictionary<ScriptType, IScripting>();
        }

        /// <summary>
        /// Dispose(false) releases nothing, so compiled modules are freed only by an explicit
        /// Dispose.
        /// </summary>
        ~ScriptContext()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null entries left by failed compiles are skipped.
                foreach (IScripting scripting in m_Scripts.Values)
                {
                    if (scripting != null)
                    {
                        scripting.Dispose();
                    }
                }
                m_Scripts.Clear();
                m_Scripts = null;
                // Proxies are only dereferenced, not disposed, so a context built from this one
                // keeps using them.
                m_ApplicationProxy = null;
                m_StockProxy = null;
                m_Fields = null;
                m_DocumentProxy = null;
                m_References = null;
            }
        }
        #endregion

        public void RegisterField(FieldProxy proxy)
        {
            if (m_Fields != null && proxy != null)
            {
                // Duplicates are not checked, so registering the same proxy twice adds it twice.
                m_Fields.Add(proxy);
            }
        }

        public void UnregiserFields()
        {
            if (m_Fields != null)
            {
                // The list may be shared with other contexts, so clearing it empties it for all of
                // them.
                m_Fields.Clear();
            }
        }

        /// <summary>
        /// returns the name of the script type.
        /// </summary>
        public static string GetScriptTypeString(ScriptType scriptType)
        {
            // A type without a case returns an empty string, which then appears in messages and in
            // the position file name.
            string result = string.Empty;
            switch(scriptType)
            {
                case ScriptType.Initialization:
                    result = StringTable.GetString("InitializationScript"); 
                    break;
                case ScriptType.Selection:
                    result = StringTable.GetString("SelectionScript"); 
                    break;
                case ScriptType.Validation:
                    result = StringTable.GetString("ValidationScript"); 
                    break;
                case ScriptType.Update:
                    result = StringTable.GetString("UpdateScript"); 
                    break;
                case ScriptType.AutoIndexing:
                    result = StringTable.GetString("AutoIndexingScript"); 
                    break;
                case ScriptType.DPIndexing:
                    result = StringTable.GetString("DPIndexingScript");
                    break;
                case ScriptType.Processing:
                    result = StringTable.GetString("ProcessingScript");
                    break;
                case ScriptType.Global:
                    result = StringTable.GetString("GlobalScript");
                    break;
                case ScriptType.PreArchive:
                    result = StringTable.GetString("PreArchiveScript");
                    break;
                case ScriptType.InitProfile:
                    result = StringTable.GetString("InitProfileScript");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Compiles the given script.
        /// </summary>
        /// <param name="script">the script source</param>
        /// <param name="scriptType">script type (affects script global prologue)</param>
        /// <returns>compiled script module</returns>
        public IScripting Compile(string script, ScriptType scriptType)
        {
            if (String.IsNullOrEmpty(script))
            {
                // Null or empty source yields no module. Whitespace-only source is still compiled;
                // ContainsSript detects that case.
                return null;
            }
            // Compile may swap m_FieldProxy for a plain wrapper, and the finally block restores
            // it. The swap only affects the field object given to this script; the context keeps
            // its own proxy.
            FieldProxy tempFieldProxy = m_FieldProxy;
            try
            {
                // Each call creates a new module with its own set of global items.
                IScripting scripting = ScriptingProvider.GetScripting(m_References, RootNameSpace, scriptType);

                // add global utility proxies:
                //
                scripting.AddGlobalItem(m_DocumentProxy, DocumentId);
                scripting.AddGlobalItem(m_Fields, FieldListId);
                scripting.AddGlobalItem(m_StockProxy, StockProxyId);
                scripting.AddGlobalItem(m_ApplicationProxy, ApplicationProxyId);

                // This must run before the Field global is added, so the script gets the replaced
                // wrapper when one is chosen.
                GetFieldProxy(scriptType, ref m_FieldProxy);
                scripting.AddGlobalItem(m_FieldProxy, FieldProxyId);


                // add global scriptType specific items:
                //
                switch (scriptType)
                {
                    case ScriptType.Validation:
                        // Validation scripts get a new ValidationException object under the name
                        // "Validation". Update scripts get a table key lookup proxy.
                        scripting.AddGlobalItem(new ValidationException(), "Validation");
                        break;
                    case ScriptType.Update:
                        scripting.AddGlobalItem(new TableKeyLookupProxy(), TableKeyLookupId);
                        break;
                }

                // prepare script for compilation:
                // we add macro definitions here and switch conditional compilation on.
                // thus, using @if and @elif in scripts does only affect compilation.
                //
                string wrappedScript =
                    "\r\n " +
                    "@set @SCRIPT_TYPE_INITPROFILE = 0\r\n" +
                    " @set @SCRIPT_TYPE_INDEXING = 1\r\n" +
                    " @set @SCRIPT_TYPE_PROCESSING = 0\r\n" +
                    " @set @SCRIPT_TYPE_PREARCHIVE = 0\r\n" +
                    " @set @SCRIPT_TYPE_ADDDOCATTR = 0\r\n" +
                    " @set @SCRIPT_TYPE_SETDOCATTR = 0\r\n" +
                    " @set @SCRIPT_TYPE = 1 \r\n" +
                    "\r\n" +
                    " @cc_on \r\n";

                // initialize line position to help starter with locating invalid code in scripts:
                //
                wrappedScript += String.Format("\n@set @position(file = \"Indexing - {0} \"; line = 1)\n", GetScriptTypeString(scriptType));

                // append the field specific script:
                //
                wrappedScript += script;

                //	reset script compiler position management for the script.
                //
                wrappedScript += "\n@set @position(end)\n";

                // compile the script:
                //
                if (!scripting.Compile(wrappedScript))
                {
                    string message = String.Format("Compilation error in {0} of field {1}: {2}", GetScriptTypeString(scriptType), m_FieldProxy.Name, scripting.LastError);
                    System.Diagnostics.Trace.WriteLine(message, "2.LOGSEV");
                    m_ApplicationProxy.ScriptTrace(message);
                    // A failed compile still returns the module, with LastError set. Callers must
                    // check LastError; CompileAndRegister disposes such a module.
                    return scripting;
                }
                return scripting;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e, "2.LOGSEV");
                m_ApplicationProxy.ScriptTraceException(e);
                // Exceptions are logged and passed to the script trace. The caller gets null,
                // which CompileAndRegister treats like a failed compile.
                return null;
            }
            finally
            {
                m_FieldProxy = tempFieldProxy;
            }
        }

        /// <summary>
        /// returns a scriptable wrapper to provide access to 'document fields' from an index script within indexing.
        /// </summary>
        /// <param name="scriptType">script type performing the access</param>
        /// <param name="fieldProxy">a scriptable wrapper for the field data</param>
        private void GetFieldProxy(ScriptType scriptType, ref FieldProxy fieldProxy)
        {
            //
            // performance critical: only switch wrapper if initialization script is to be called.
            //
            if (!Indexing.AllowIndexFieldInitChoices
                && fieldProxy is FieldProxyWithChoices
                && scriptType == ScriptType.Initialization
                && fieldProxy.Field.Owner.Owner == FieldOwner.Type.Document)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Replace FieldProxyWithChoices for document field '{0}' in initialization script with FieldProxy", fieldProxy.DisplayName), "6.LOGSEV");
                // The new wrapper holds the same field but without the choices.
                fieldProxy = new FieldProxy(m_FieldProxy.Field);                
            }
        }

        #region *** properties ***

        /// <summary>
        /// gets the application proxy object.
        /// </summary>
        public ApplicationProxy ApplicationProxy
        {
            get { return m_ApplicationProxy; }
        }

        /// <summary>
        /// gets the batch proxy object.
        /// </summary>
        public StockProxy StockProxy
        {
            get { return m_StockProxy; }
        }
        /// <summary>
        /// gets the document proxy object.
        /// </summary>
        public DocumentProxy DocumentProxy
        {
            get { return m_DocumentProxy; }
        }
        /// <summary>
        /// gets the field proxy object.
        /// </summary>
        public FieldProxy FieldProxy
        {
            get { return m_FieldProxy; }
        }
        public FieldList Fields
        {
            get { return m_Fields; }
        }


        /// <summary>
        /// default access to the scripts at the given type.
        /// </summary>
        public IScripting this[ScriptType type]
        {
            get
            {
                if (m_Scripts.ContainsKey(type))
                {
                    return m_Scripts[type];
                }  
                return null;
            }
        }

        #endregion
        
        /// <summary>
        /// Returns true only if at least one non-whitespace character exists; null, empty and
        /// whitespace-only text give false.
        /// </summary>
        protected bool ContainsSript(string sourceCode)
        {
            if (sourceCode == null)
            {
                return false;
            }

            foreach (char c in sourceCode)
            {
                if(!Char.IsWhiteSpace(c))
                {
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// compiles the script and registers it for its type if compilation succeeded.
        /// </summary>
        protected void CompileAndRegister(string script, ScriptType scriptType)
        {
            IScripting scripting = this.Compile(script, scriptType);
            // Only a module with an empty LastError is stored. Otherwise the slot for the type is
            // set to null, so the indexer returns null both for types never compiled and for
            // failed ones.
            if (scripting != null && scripting.LastError.Length == 0)
            {
                m_Scripts[scriptType] = scripting;
            }
            else 
            {
                if (scripting != null)
                {
                    scripting.Dispose();
                }
                m_Scripts[scriptType] = null;
            }
        }
    }
}
