/*
 * Hosts the SnapMatch settings editor. Configure prepares the settings object and hands it to the
 * embedded parameter editor, together with a runtime adapter over the designer's current sitemap
 * project. Save later returns that same Parameters instance from the editor.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using System.IO;
using DrabeTix.SnapMatch.Design;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch.Design
{
    public partial class Editor : UserControl, IComponentDesigner
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Editor));

        public Editor()
        {
            InitializeComponent();
        }

        public void Configure(object settings, SettingsContext context)
        {
            var param = (Parameters)settings;
            // Data binding keeps the check box and RunAsAnyCPU in step, so Save needs no copying.
            checkBoxRunAsAnyCPU.DataBindings.Add(new System.Windows.Forms.Binding("Checked", settings, "RunAsAnyCPU"));
            var settingsComponent = context.RelatedDescriptor;
            // Initialize runs first with the component's name and sitemap base path, so the engine
            // below is created from prepared parameters.
            param.Initialize(settingsComponent.Name, settingsComponent.Sitemap.BasePath);
            var engineObject = (DrabeTix.SnapMatch.Engine.Engine) null;
            // An IOException falls back to default replace strings. A SnapMatchException is only
            // traced, which leaves the core parameters as they were.
            try
            {
                engineObject = DrabeTix.SnapMatch.Engine.Engine.CreateEngine(param);
                engineObject.GetImportDataInterface().LoadCoreParametersFromCache();
            }
            catch (IOException) { param.CoreParameters.ReplaceStrings.SetDefault(); }
            catch (SnapMatchException e) { trace.WriteError("Cannot load coreParameter from Index File. Please import again the data for SnapMatch", e); }
            this.parameterEdit1.Parameters = param;
            VisualDesignerPlugin plugin = (VisualDesignerPlugin)Platform.Instance.GetPlugin(
                "DrabeTix.Runtime.Design.VisualDesignerPlugin");

            RuntimeAdapter runtime = new RuntimeAdapter(plugin.CurrentSitemapProject);
            this.parameterEdit1.Runtime = runtime;
        }

        #region IComponentDesigner Members

        public object Save()
        {
            return parameterEdit1.Parameters;
        }

        /// <summary>
        /// This is an explicit interface member, so the call resolves to the control's WinForms
        /// Validate and not back to this method.
        /// </summary>
        bool IComponentDesigner.Validate()
        {
            return this.Validate();
        }

        #endregion
    }
}
