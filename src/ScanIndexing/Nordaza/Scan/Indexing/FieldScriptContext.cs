using System;
using System.Collections;
using System.Diagnostics;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.Indexing.FieldTypes;

namespace Nordaza.Scan.Indexing
{
    /// <summary>
    /// An implementation of <see cref="ScriptContext"/> that
    /// maps a <see cref="Field"/> to a <see cref="FieldProxy"/>. 
    /// </summary>
    internal class FieldScriptContext : ScriptContext
    {
        private Field m_Field;

        /// <summary>
        /// Initializes a new <c>FieldScriptContext</c> object.
        /// </summary>
        /// <param name="commons">A <c>ScriptContext</c> object with the common proxies.</param>
        /// <param name="field">A <c>Field</c> object.</param>
        public FieldScriptContext(ScriptContext commons, Field field) : base(commons)
        {
            this.m_Field = field;

            // The field must already be registered in the common field list under its name; the
            // cast yields null otherwise, and Execute would then fail on SetCurrent.
            this.m_FieldProxy = m_Fields[field.Name] as FieldProxy;

            // Each script kind is compiled only when present, so a field without a given script
            // has no entry and Execute returns false for it.
            if (ContainsSript(field.InitializationScript))
            {
                this.CompileAndRegister(field.InitializationScript, ScriptType.Initialization);
            }

            if (ContainsSript(field.InitScript))
            {
                this.CompileAndRegister(field.InitScript, ScriptType.Initialize);
            }

            if (ContainsSript(field.ValidationScript))
            {
                this.CompileAndRegister(field.ValidationScript, ScriptType.Validation);
            }

            if (ContainsSript(field.UpdateScript))
            {
                this.CompileAndRegister(field.UpdateScript, ScriptType.Update);
            }
        }

        /// <summary>
        /// constructor for field select dialog
        /// </summary>
        /// <param name="field"></param>
        /// <param name="references"></param>
        public FieldScriptContext(Field field, ArrayList references) : base (new FieldList(), references)
        {
            this.m_Field = field;
            
            // When the global choices setting is on, every field gets a choices-capable proxy;
            // otherwise only list-typed fields do.
            if (Indexing.AllowIndexFieldInitChoices)
            {
                m_FieldProxy = new FieldProxyWithChoices(field);
            }
            else if (m_Field.FieldType is FieldTypeList)
            {
                m_FieldProxy = new FieldProxyWithChoices(field);
            }
            else
            {
                m_FieldProxy = new FieldProxy(field);
            }
        }

        /// <summary>
        /// Executes a script of the given script type and performs any necessary
        /// initializations.
        /// </summary>
        /// <param name="scriptType">The script type.</param>
        /// <param name="editor">An editor control.</param>
        /// <returns><c>True</c> if the script was compiled and executed, <c>False</c> otherwise.</returns>
        public bool Execute(ScriptType scriptType, Editor editor)
        {
            // The application proxy records which script and field are running before the script
            // starts, so the script and trace output can read them.
            m_ApplicationProxy.CurrentScriptType = scriptType;
            m_ApplicationProxy.CurrentFieldName = m_Field.Name;
            this.m_FieldProxy.SetCurrent(editor.Index);
            IScripting script = this[scriptType];
            if (script == null)
            {
                if ((m_ApplicationProxy.ScriptLogLevel & 4) != 0)
                    m_ApplicationProxy.DoScriptTrace(m_FieldProxy, m_Fields);

                return false;
            }

            // A script that is already running is not entered again, which stops a script that
            // triggers its own type from recursing.
            if (script.IsExecuting)
            {
                return false;
            }

            if (m_ApplicationProxy.ScriptLogLevel != 0)
                m_ApplicationProxy.DoScriptTrace(m_FieldProxy, m_Fields);

            try
            {
                script.Execute();
                return true;
            }catch(Exception ex)
            {
                // The exception is logged and traced, then rethrown, so the caller still sees the
                // failure.
                Trace.WriteLine(ex, "2.LOGSEV");
                m_ApplicationProxy.ScriptTraceException(ex);
                throw;
            }
        }
    }
}
