/*
 * Lets the link admin edit an SAP link configuration by translating between SAPLinkConfiguration
 * and the SAPLoginConfiguration shown by the embedded SAPLoginControl. Each read of Configuration
 * builds a fresh SAPLinkConfiguration from the login control and fills missing RFC parameters from
 * the shared SAPLink30 configuration. Setting Configuration replaces the login control's
 * configuration. Changes in the login control are re-raised as this control's ConfigurationChanged
 * event.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Runtime.Link.Connectors.SAP.Properties;


namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// A GUI for presenting and letting the user configure all custom settings
    /// involved in a SAP Link. Uses the SAPLoginControl user control.
    /// </summary>
    public partial class SAPLinkConfigurationControl 
        : UserControl, ICustomLinkConfigurationProvider
    {
        #region Constructors & Destructors


        public SAPLinkConfigurationControl()
        {
            this.InitializeComponent();
            // The control starts with an empty login configuration, which the second constructor
            // replaces.
            SAPLoginConfiguration config = new SAPLoginConfiguration();

            // Advanced als Standard im LinkAdmin eingeschaltet
            this.sapLoginControl1.AdvancedEnabled = true;

            this.sapLoginControl1.Configuration = config;
            this.sapLoginControl1.Cursor = Cursors.Default;
            this.sapLoginControl1.ConfigurationChanged +=
                    new EventHandler(this.sapLoginControl_ConfigurationChanged);
        }

        public SAPLinkConfigurationControl(SAPLinkConfiguration config)
            : this()
        {
            this.Configuration = config;
            // The Configuration setter takes ticket settings from the shared SAPLink30
            // configuration rather than from the object passed in, so they are overwritten here
            // with the values from config.
            this.sapLoginControl1.Configuration.TicketHandling = config.TicketHandling;
            this.sapLoginControl1.Configuration.TicketIssuerUrl = config.TicketIssuerUrl;
        }

        ~SAPLinkConfigurationControl()
        {
            this.sapLoginControl1.ConfigurationChanged -=
                    new EventHandler(this.sapLoginControl_ConfigurationChanged);
        }

        #endregion Constructors & Destructors

        #region Properties

        public SAPLinkConfiguration Configuration {
            get {
                SAPLoginConfiguration lc = this.sapLoginControl1.Configuration;

                // Each read returns a new object, so changing it does not change the form.
                SAPLinkConfiguration slc = new SAPLinkConfiguration();
                slc.LoginSource = lc.LoginSource;
                slc.SystemName = lc.SystemName;
                // If the login control's key is empty, a new GUID is generated the first time
                // slc.DestinationKey is read.
                slc.DestinationKey = lc.destinationKey;
                // Ticket values come from the shared configuration, and assigning them to slc
                // writes the same values back to it.
                slc.TicketHandling = SAPLink30.Instance.SapConfig.TicketHandling;
                slc.TicketIssuerUrl = SAPLink30.Instance.SapConfig.SSO2TicketUrl;

                // destinationKey wird von der Konfigurationsseite z.B. nicht gesetzt
                if (lc.config == null) {
                    lc.config = SAPLink30.Instance.SapConfig.GetParameters(slc.DestinationKey);
                }
                // As a second fallback, parameters are registered for the key from the system name
                // alone and then read again.
                if (lc.config == null) {
                    // Die Conln zum initialen "SystemPing" kann z.B. noch nicht erstellt sein,
                    // hier nochmals nachkonfigurieren.
                    SAPLink30.Instance.SapConfig.SetParameters(slc.DestinationKey, slc.SystemName);
                    lc.config = SAPLink30.Instance.SapConfig.GetParameters(slc.DestinationKey);

                }

                // Setting ConnectionStringEnc encrypts the password of the formatted parameters
                // before storing them.
                slc.ConnectionStringEnc = SAPLogonINI.convertConfigParams(lc.config);
                return slc;
            }
            set {
                SAPLoginConfiguration lc = new SAPLoginConfiguration();
                // A null value leaves the login control with a default SAPLoginConfiguration.
                if (value != null) {
                    lc.LoginSource = value.LoginSource;
                    lc.SystemName = value.SystemName;
                    lc.TicketHandling = SAPLink30.Instance.SapConfig.TicketHandling;
                    lc.TicketIssuerUrl = SAPLink30.Instance.SapConfig.SSO2TicketUrl;
                    // Merges the system name and the decrypted connection string into RFC
                    // parameters. A null system name becomes an empty string.
                    lc.config = SAPLogonINI.Instance.mergeConfig(value.SystemName == null ? "" : value.SystemName, value.ConnectionStringEnc);
                }
                this.sapLoginControl1.Configuration = lc;
            }
        }

        /// <summary>
        /// Pass it on - the AdvancedDialog is contained in the SAPLoginControl
        /// </summary>
        public bool AdvancedEnabled
        {
            get {
                return this.sapLoginControl1.AdvancedEnabled;
            }
            set {
                this.sapLoginControl1.AdvancedEnabled = value;
            }
        }

        #endregion Properties

        #region Event Handlers


        public event EventHandler ConfigurationChanged;

        private void OnConfigurationChanged(EventArgs e)
        {
            if (this.ConfigurationChanged != null)
            {
                this.ConfigurationChanged(this, e);
            }
        }

        #endregion Event Handlers

        #region Methods

        public Type GetLinkConfigurationType()
        {
            return typeof(SAPLinkConfiguration);
        }


        public ICustomLinkConfiguration GetLinkConfiguration()
        {
            return this.Configuration;
        }

        public void SetLinkConfiguration(ICustomLinkConfiguration configuration)
        {
            // Null is accepted and resets the form to defaults through the setter. Any other type
            // throws with the provided and the expected type names.
            if (configuration != null && !(configuration is SAPLinkConfiguration))
            {
                throw new Exception(Resources.BadConfigurationType +" "+ Resources.TypeProvided + " = " + configuration.GetType().FullName + ". " + Resources.TypeWanted+" = " + typeof (SAPLinkConfiguration).FullName + ".");
            }
            this.Configuration = (SAPLinkConfiguration)configuration;
        }

        public void CheckConfiguration()
        {
            // Check runs on a configuration freshly built from the form, so the getter's fallbacks
            // and shared-state writes happen first.
            this.Configuration.Check();
        }

        private void sapLoginControl_ConfigurationChanged(object sender, System.EventArgs e)
        {
            // Re-raises the login control's change with the same EventArgs.
            this.OnConfigurationChanged(e);
        }


        #endregion Methods

        private void sapLoginControl1_Load(object sender, EventArgs e)
        {

        }
    }
}
