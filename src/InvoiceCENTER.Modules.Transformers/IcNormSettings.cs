using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Runtime;

namespace InvoiceCENTER.Modules.Transformers
{
    /// <summary>
    /// The settings of an IcNorm module in the sitemap: the norming steps it runs, in order.
    /// </summary>
    public class IcNormSettings
    {
        public List<IcNormSetting> Norming_Steps { get; set; } = new List<IcNormSetting>();
    }

    /// <summary>
    /// One norming step: the action point (e.g. PreVote), the nodes it norms and the file with the
    /// norming rules (configuration.xml, an XSLT or a schema); an empty file means the project's
    /// configuration.xml.
    /// </summary>
    public class IcNormSetting
    {
        public string Step { get; set; } = "";
        public string Selection { get; set; } = "";
        public string File { get; set; } = "";
    }

    /// <summary>
    /// The designer of IcNorm's settings: the norming steps as a table of step, selection and file.
    /// </summary>
    public class IcNormParam : UserControl, IComponentDesigner
    {
        private IcNormSettings settings;
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill };

        public IcNormParam()
        {
            Controls.Add(grid);
        }

        public void Configure(object settings, SettingsContext context)
        {
            this.settings = (IcNormSettings)settings;
            grid.DataSource = new BindingSource { DataSource = this.settings.Norming_Steps };
        }

        bool IComponentDesigner.Validate()
        {
            return Validate();
        }

        public object Save()
        {
            return settings;
        }
    }
}
