/*
 * Routes four validation events to project scripts. Initialize wraps CustomHelper in a
 * ScriptHelperImpl and creates one ScriptHost per event. Each host loads the script named
 * Validation_FieldChanged, Validation_FieldDeactivated, Validation_DocumentLoaded or
 * Validation_DatapoolClosing from the current project's scripting manager. Each override runs its
 * host with the event arguments and the shared helper, then writes the script's result to handled
 * or returns it. Initialize must run before any event, because the hosts and the helper stay null
 * until then.
 */
using Lorvidex.Data;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.ScriptingHost;
using DalmeVia.Common;

namespace Module.Validation.CustomExtension
{
    public class ScriptingExtension : DefaultCustomExtensionImpl
    {
        private ScriptHost hostFieldChanged;
        private ScriptHost hostFieldDeactivated;
        private ScriptHost hostDocumentLoaded;
        private ScriptHost hostDatapoolClosing;
        /// <summary>
        /// One helper instance is passed to all four hosts.
        /// </summary>
        private IScriptHelper helper;

        public ScriptingExtension() 
        {
        }

        public override void Initialize()
        {
            // The helper is created from CustomHelper as it is at this moment, so CustomHelper has
            // to be set first.
            helper = new ScriptHelperImpl(CustomHelper);
            InitScripting();
        }

        private void InitScripting()
        {
            ProjectDescriptor pd = ProjectManager.Instance.CurrentProject;
            // Without a current project the hosts get empty scripts, which run nothing, so every
            // event override below can still call them.
            if (pd == null)
            {
                hostFieldChanged = new ScriptHost(new Script());
                hostFieldDeactivated = new ScriptHost(new Script());
                hostDocumentLoaded = new ScriptHost(new Script());
                hostDatapoolClosing = new ScriptHost(new Script());
                return;
            }
            // If the project has no script of the given name, the host keeps whatever the
            // parameterless constructor gave it.
            hostFieldChanged = new ScriptHost();
            Script scriptFieldChanged = pd.Project.ScriptingManager.GetScript(
                "Validation_FieldChanged");
            if (scriptFieldChanged != null)
                hostFieldChanged.Script = scriptFieldChanged;
            hostFieldDeactivated = new ScriptHost();
            Script scriptFieldDeactivated = pd.Project.ScriptingManager.GetScript(
                "Validation_FieldDeactivated");
            if (scriptFieldDeactivated != null)
                hostFieldDeactivated.Script = scriptFieldDeactivated;
            hostDocumentLoaded = new ScriptHost();
            Script scriptDocumentLoaded = pd.Project.ScriptingManager.GetScript(
                "Validation_DocumentLoaded");
            if (scriptDocumentLoaded != null)
                hostDocumentLoaded.Script = scriptDocumentLoaded;
            hostDatapoolClosing = new ScriptHost();
            Script scriptDatapoolClosing = pd.Project.ScriptingManager.GetScript(
                "Validation_DatapoolClosing");
            if (scriptDatapoolClosing != null)
                hostDatapoolClosing.Script = scriptDatapoolClosing;
        }

        public override void FieldChanged(IField field, ref bool handled)
        {
            bool ret= hostFieldChanged.Execute_FieldChanged(field, helper);
            // The script's result replaces handled, whatever value the caller passed in.
            handled = ret;
        }

        public override void FieldDeactivated(IField field, bool belravel, ref bool handled)
        {
            bool ret = hostFieldDeactivated.Execute_FieldDeactivated(field, belravel, helper);
            handled = ret;
        }

        public override bool DatapoolClosing(DataPool pool, DatapoolClosingMode mode)
        {
            // The mode is passed to the script as its integer value. The script's result replaces
            // the base class's unconditional true.
            bool ret = hostDatapoolClosing.Execute_DatapoolClosing(pool, (int)mode, helper);
            return ret;
        }

        public override void DocumentLoaded(DrabeTix.Data.Xml.Document doc)
        {
            // Any result of this call is discarded, because DocumentLoaded returns nothing.
            hostDocumentLoaded.Execute_DocumentLoaded(doc, helper);
        }

    }
}
