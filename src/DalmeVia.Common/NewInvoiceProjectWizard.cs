// NewInvoiceProjectWizard stands in no folder; written from its caller, the validation client's
// project manager model (013): shown modally, it leaves the created profile in Project, or null
// when the user cancels.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    /// <summary>
    /// Creates a new invoice profile: the user picks the country's application strategy
    /// (StrategyManager.ApplicationTypeStrategies; the Bob applications only when allowed) and names
    /// the profile, which the project manager then creates.
    /// </summary>
    public class NewInvoiceProjectWizard : Form
    {
        private readonly ListBox lbStrategies = new ListBox();
        private readonly TextBox tbName = new TextBox();
        private readonly Button btnCreate = new Button();
        private readonly Button btnCancel = new Button();

        public NewInvoiceProjectWizard(bool allowBobInvoice)
        {
            Text = "New application";
            Font = SystemFonts.IconTitleFont;
            ClientSize = new Size(360, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;

            lbStrategies.SetBounds(12, 12, 336, 220);
            lbStrategies.DisplayMember = "Name";
            foreach (BaseApplicationStrategy strategy in StrategyManager.ApplicationTypeStrategies)
            {
                if (allowBobInvoice || !(strategy is BobApplicationBase))
                {
                    lbStrategies.Items.Add(strategy);
                }
            }
            lbStrategies.SelectedIndexChanged += delegate { UpdateButtons(); };

            tbName.SetBounds(12, 244, 336, 23);
            tbName.TextChanged += delegate { UpdateButtons(); };

            btnCreate.Text = "Create";
            btnCreate.SetBounds(192, 282, 75, 26);
            btnCreate.Click += delegate { Create(); };
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(273, 282, 75, 26);

            Controls.AddRange(new Control[] { lbStrategies, tbName, btnCreate, btnCancel });
            AcceptButton = btnCreate;
            CancelButton = btnCancel;
            UpdateButtons();
        }

        /// <summary>The created profile; null until Create succeeds.</summary>
        public ProjectDescriptor Project { get; private set; }

        public BaseApplicationStrategy SelectedStrategy
        {
            get { return lbStrategies.SelectedItem as BaseApplicationStrategy; }
            set { lbStrategies.SelectedItem = value; }
        }

        public string ProjectName
        {
            get { return tbName.Text; }
            set { tbName.Text = value; }
        }

        private void UpdateButtons()
        {
            btnCreate.Enabled = SelectedStrategy != null && tbName.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Creates the profile of the selected strategy under the name; an error is shown and the
        /// wizard stays open.
        /// </summary>
        public void Create()
        {
            if (!btnCreate.Enabled)
            {
                return;
            }
            try
            {
                Project = ProjectManager.Instance.CreateProject(SelectedStrategy, tbName.Text.Trim());
            }
            catch (Exception ex)
            {
                Helper.ShowError(ex);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
