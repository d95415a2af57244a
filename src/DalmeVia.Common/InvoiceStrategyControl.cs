/*
 * User control for choosing a country from a sorted drop-down list and for setting a
 * supervised-learning flag through a separate dialog. Assigning Country rebuilds the list and then
 * selects the matching entry. The selection handler writes the chosen entry's country back to the
 * field.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DalmeVia.Common;

namespace DalmeVia.Common
{
    public class InvoiceStrategyControl : UserControl
    {
        private Country country;
        private AdvancedStrategySettingsDialog advancedDialog;
        private IContainer components;
        private ComboBox cmbCountries;
        private Label lblCountry;
        private Button btnOpenAdvancedSettings;

        /// <summary>
        /// The list is rebuilt before matching, so the search runs over fresh proxies. Entries
        /// match on equal Windows values. Setting SelectedItem raises the selection handler, which
        /// replaces the field with that entry's country object. A null country, or a null Windows
        /// value, leaves nothing selected.
        /// </summary>
        public Country Country { get { return country; } set { country = value; RefreshUi(); foreach (CountryProxy item in cmbCountries.Items) if (country != null && country.Windows != null && item.Country.Windows == country.Windows) cmbCountries.SelectedItem = item; } }
        public bool SupervisedLearning { get; set; } = true;

        public InvoiceStrategyControl()
        {
            InitializeComponent();
        }

        private void RefreshUi()
        {
            cmbCountries.Items.Clear();
            foreach (var country in Country.CountryList)
                cmbCountries.Items.Add(new CountryProxy(country));
        }

        private void cmbCountries_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With no selection, the current country is kept rather than cleared.
            if (cmbCountries.SelectedItem == null)
                return;
            country = ((CountryProxy)cmbCountries.SelectedItem).Country;
        }

        private void btnOpenAdvancedSettings_Click(object sender, System.EventArgs e)
        {
            // The dialog is created on the first click and reused after that.
            if (advancedDialog == null)
            {
                advancedDialog = new AdvancedStrategySettingsDialog();
            }
            advancedDialog.SupervisedLearning = SupervisedLearning;
            advancedDialog.ShowDialog();
            // The flag is read back whatever ShowDialog returns.
            SupervisedLearning = advancedDialog.SupervisedLearning;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(InvoiceStrategyControl));
            cmbCountries = new ComboBox();
            lblCountry = new Label();
            btnOpenAdvancedSettings = new Button();
            SuspendLayout();

            cmbCountries.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCountries.FormattingEnabled = true;
            resources.ApplyResources(cmbCountries, "cmbCountries");
            cmbCountries.Name = "cmbCountries";
            cmbCountries.Sorted = true;
            cmbCountries.SelectedIndexChanged += cmbCountries_SelectedIndexChanged;

            resources.ApplyResources(lblCountry, "lblCountry");
            lblCountry.Name = "lblCountry";

            resources.ApplyResources(btnOpenAdvancedSettings, "btnOpenAdvancedSettings");
            btnOpenAdvancedSettings.Name = "btnOpenAdvancedSettings";
            btnOpenAdvancedSettings.UseVisualStyleBackColor = true;
            btnOpenAdvancedSettings.Click += btnOpenAdvancedSettings_Click;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnOpenAdvancedSettings);
            Controls.Add(lblCountry);
            Controls.Add(cmbCountries);
            Name = "InvoiceStrategyControl";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
