using Module.Validation.CustomExtension;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Localization = InvoiceCENTER.Modules.Validation.Properties.Resources;
using System.Xml;
using System.Collections.Specialized;
using System.IO;
using DalmeVia.Common;
using System.Text.RegularExpressions;
using Lorvidex.Services;
using Table = DrabeTix.Data.Xml.Table;

namespace InvoiceCENTER.Modules.Validation
{
    /// <summary>
    /// BaseIcValidation<br/>
    /// The BaseIcValidation module reads a configuration.xml (the ICC Module IcRecognition create it in this file from the SemTags) and read from this module also the NormFields.<br/>
    /// In this NormFields you can setup the Validation for each field.
    /// In addition to parameterize internal validation functions ("NormField.Action" and "NormField.Check") generic user defined validation functions  for the different steps in recognition can be inserted.<br/> 
    /// For test a Scorecard in this steps you can also use the localprogramm-fenture in the ICC-Verifier.<br/> 
    /// This BaseIcValidation is no Userexit function and cannot called from other modules.
    /// </summary>
    public partial class BaseIcValidation : DefaultCustomExtensionImplIc
    {
        /// <summary>
        /// Define the event type for the FormatField call. 
        /// </summary>
        protected enum EventType
        {
            /// <summary>
            /// The import event type is normally called 
            /// from Drabetix, when Data was loaded from (EasyImport) the repository.<br/>
            /// Here the localized data has to be formated to machine format.<br/>
            /// For non-ICC-Customer ( this case need a Userexit function for the FormatField in form of "ICC custom developer" ),
            /// this is the last step in validation!
            /// </summary>
            import,
            /// <summary>
            /// The export event type is normally called 
            /// from Drabetix, when Data should be ready for export.<br/>
            /// Here the machine formated data has to be migrate in displayformat for ICV.
            /// </summary>
            export,
            /// <summary>
            /// The validate event type is in use for the UE call in the DalmeVia framework "OnVerify" in Step3 "Verifikation/Korrektur starten".<br/>
            /// It is only used if the script is enabled there.<br/>
            /// This make no changes to the fields in the Datapool.
            /// </summary>
            validate,
            /// <summary>
            /// This is an internal Type for the FieldChanged Event handling.<br/>
            /// There is no setting possible in the NormFields for this action.
            /// </summary>
            changed
        }
        /// <summary>
        /// If the SetTransform method called for the one other field like SignFlag.
        /// </summary>
        protected enum SignFlagMode
        {
            /// <summary>
            /// When the ItemAmounts have been changed, the items were reevaluated 
            /// and set to the ItemSignFlag field.
            /// </summary>
            check,
            /// <summary>
            /// Whenever the item sign flag is set explicitly, this overwrites 
            /// the validation function within BaseIcValidation
            /// </summary>
            set,
            /// <summary>
            /// The ItemAmount sing marker is set from the imported (machine text)
            /// data.
            /// </summary>
            import,
        }

        private static ITrace trace;
        //definition of the internal tolerance parameter (default value 0.01) explain the inaccuracy for NA=TP+TT in all linked validation functions.
        private decimal tolerance = 0.1M;
         
        protected XmlDocument conf;
        protected string displayCulture = "";
        protected string formatCulture = "";
        /// <summary>
        /// savedPattern from Charkonvert<br/>
        /// The reformatting of the long date fields is need a special pattern what is not in standard formats
        /// </summary>
        private string longDatePattern;
        protected CultureInfo displayCi;
        protected CultureInfo formatCi;
        protected bool fieldChanged = false;
        protected IField fieldChangedField = null;
        //describes the state if project was saved
        private bool projectChanged = false;
        //describes the NetAmountPlus-Flag from the last check
        private bool isNetAmountPlusFlag = false;
        //describes the CreditMemo-Flag from the last check
        private bool isCreditMemoFlag = false;
        protected string lowerLimit, upperLimit;
        private bool ListFieldListeLoaded = false;
        protected bool isFieldActivated = false;
        protected Lorvidex.Data.BusinessField xFld;
        protected DalmeVia.Common.ProjectDescriptor descr;
        protected bool legacy = false;
        protected Dictionary<string, Lorvidex.Data.CheckResult> CheckResult;
        protected Lorvidex.Data.BusinessDocument document;
        //override this to true in the derived classes
        // if an import of the configuration.xml should be done when a new 
        // DocumentType is loaded.
        private bool newLoadOfConfiguration = false;
        protected Dictionary<string, XmlDocument> dbTransformTables = new Dictionary<string, XmlDocument>();
        protected Dictionary<string, string> ListFieldListe = new Dictionary<string, string>();
        protected Dictionary<string, string> ListFieldListeR = new Dictionary<string, string>();
        protected Dictionary<string, List<string>> RefreshOtherField = new Dictionary<string, List<string>>();
        protected string[] FieldGroups = new string[] { "InvoiceAmountBlock", "InvoicePartners" };
        protected Dictionary<string, DataSourceField> IcDataSourceField = new Dictionary<string, DataSourceField>();

       /// <summary>
       /// Validate OCR/ICR- recognized values from Norm-Configuration.xml.
       /// </summary>
       /// <remarks>This class is the framework class for all projects using the ICC.<br/>
        /// It loads the configuration.xml (the ICC Module IcRecognition create it in this file from the SemTags) and read from this module also the NormFields.<br/>
        /// In this NormFields you can setup the Validation for each field.
        /// In addition to parameterize internal validation functions ("NormField.Action" and "NormField.Check")
        /// generic user defined validation functions for the different steps in recognition can be inserted.<br/> 
        /// For test a Scorecard in this steps you can also use the localprogramm-fenture in the ICC-Verifier.<br/> 
        /// This BaseIcValidation is no Userexit function and cannot called (as inheritial) from other modules.
        /// </remarks>
        /// <see cref="NormActionPoint"/>
        public BaseIcValidation()
        {
            conf = null;

            trace = TraceManager.GetTracer(this.GetType());
            trace.WriteInfo("Module 'InvoiceCENTER.Modules.Validation.BaseIcValidation' loading");

            ProjectManager prm = ProjectManager.Instance;

            trace.WriteFinest("Connect to ProjectActivated event");
            prm.ProjectActivated += new ProjectManager.ProjectHandler(prm_ProjectActivated);

            trace.WriteFinest("Connect to ProjectClosed event");
            prm.ProjectClosed += new ProjectManager.ProjectHandler(prm_ProjectClosed);

            trace.WriteFinest("Connect to ProjectsSaved event");
            prm.ProjectsSaved += new ProjectManager.ProjectsSavedHandler(prm_ProjectsSaved);

            trace.WriteInfo("Module 'InvoiceCENTER.Modules.Validation.BaseIcValidation' loaded");
        }

        #region ProjectManager handlers

        /// <summary>
        /// Connect to ProjectsSaved event. Listen on special save configuration file operations <br/>
        /// Re/load if the project was changed and stay activated.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ProjectEventArgs</param>
        private void prm_ProjectsSaved(object sender, ProjectsEventArgs e)
        {
            projectChanged = true;

            if (ProjectManager.Instance.CurrentProject != null)
            {
                loadConfiguration();
            }
        }
        /// <summary>
        /// Connect to ProjectClosed event<br/>
        /// The loaded configuration is released.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ProjectEventArgs</param>
        private void prm_ProjectClosed(object sender, ProjectEventArgs e)
        {
            trace.WriteInfo("Got a ProjectClosed event");
            conf = null;

            trace.WriteInfo("Finished ProjectClosed event");
        }
        /// <summary>
        /// Connect to ProjectActivated event<br/>
        /// The configuration of the activated project is loaded.
        /// </summary>
        /// <param name="sender">object from DrabeTix.Verification</param>
        /// <param name="e">ProjectEventArgs</param>
        private void prm_ProjectActivated(object sender, ProjectEventArgs e)
        {
            trace.WriteInfo("Got a ProjectActivated event");
            loadConfiguration();
            trace.WriteInfo("Finished ProjectActivated event");
        }
        /// <summary>
        /// Informs FormsBuilder-Framework that there is a Ruby script or a dll.<br/>
        /// Classes derived from ValidationCustomScripting DLL overwright this method with return true!
        /// </summary>
        /// <returns>return is false = no DLL Scripting</returns>
        public override bool DllScripting()
        {
            return false;
        }

        #endregion
        /// <summary>
        /// (re)reads the configuration settings of the IC-Configurator
        /// </summary>
        private void loadConfiguration()
        {
            descr = ProjectManager.Instance.CurrentProject;
            if (descr != null)
            {
                newLoadOfConfiguration = true;
                String confFile = Path.Combine(descr.HomeDirectory, "Recognition\\Invoice\\extraction\\configuration.xml");
                String currencyFile = Path.Combine(descr.HomeDirectory, "Recognition\\Invoice\\extraction\\currencies.xml");
                String itemFile = Path.Combine(descr.HomeDirectory, "Recognition\\Invoice\\extraction\\itemunits.xml");

                CheckForRepositoryMigration(descr);

                InvoiceDocumentTypeStrategy idts = descr.Project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;
                // Only "legacy" projects convert values on import and on close; other projects
                // only show errors for Bad fields.
                legacy = (idts != null && idts.MigrationHints == "legacy");

                // Transform tables are cleared before each load so tables of a closed project do
                // not remain.
                dbTransformTables.Clear();

                try
                {
                    if (descr.Project.ApplicationStrategy.ICCApplication)
                    {
                        trace.WriteFinest("Try to load configuration file: " + confFile);
                        conf = new XmlDocument();
                        if (descr != null && descr.ProjectFiles.ContainsKey("configuration.xml"))
                        {
                            conf.LoadXml((string)descr.ProjectFiles["configuration.xml"]);
                        }
                        else
                        {
                            conf.Load(confFile);
                        }
                    }
                    else
                    {
                        // Note that cloud is always ICC application or not instantiated,
                        // right here it has just been instantiated
                        conf = ProjectManager.Instance.NormFieldManager.CreateConfigurationXml();
                    }

                    XmlNode toleranceNode = conf.SelectSingleNode("//setting[@name='ToleranceAmounts']");
                    // A missing or unparsable ToleranceAmounts setting gives 0.01, so the 0.1
                    // field default only holds until the first load.
                    if (toleranceNode == null || !decimal.TryParse(toleranceNode.InnerText, out tolerance))
                        tolerance = 0.01M;

                    ListFieldListe = ListFieldType();
                    ListFieldListeR = ListFieldTypeH();
                    RefreshOtherField = RefreshOtherFieldList();

                    if (descr.Project.ApplicationStrategy.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.Core)
                    {
                        // This is the cloud. The localized resources (not localized within IC operations) 
                        // need the display culture in the resource language; 
                        // it does not hurt to pacify IC this way 
                        // as it will use the account culture as user culture:
                        displayCi = descr.Project.CloudProfiledata.DisplayCulture;
                        formatCi = displayCi;
                        Localization.Culture = displayCi;
                        longDatePattern = displayCi.DateTimeFormat.ShortDatePattern;

                        // This is the display culture used in getStatusText()
                        // for backward compatibility.
                        displayCulture = "login-SAP";
                    }
                    else
                    {
                        formatCulture = descr.Project.OutputChannels[0].Strategy.DisplayCulture;

                        // IsIccUser is only testet for conformance to the origin code,
                        // it does not make any differences in DalmeVia Capture Center,
                        // because login is never used
                        if (IsIccUser == 1)
                        {
                            displayCulture = Application.CurrentCulture.TextInfo.CultureName;
                        }
                        else
                        {
                            displayCulture = formatCulture;
                        }
                        displayCi = new CultureInfo(displayCulture);
                        formatCi = new CultureInfo(formatCulture);
                        Localization.Culture = displayCi;
                        String longDatePatternWithDayOfMonth = formatCi.DateTimeFormat.LongDatePattern;

                        //Original Java code has to be done also in ruby
                        //Changing "EEEE, dd. MMMM yyyy" to "EEEE, MM. yyyy"
                        Regex rx = new Regex
                             (
                             @"^([^d]*)(dddd?[.,]? ?)(.*)$"
                             );
                        // Removes the day part from the long date pattern. Example: "dddd, d. MMMM
                        // yyyy" has no "d" before "dddd", so "dddd, " is removed, giving "d. MMMM
                        // yyyy".
                        longDatePattern = rx.Replace(longDatePatternWithDayOfMonth, @"$1$3");

                        //Quick fix to avoid String quotation
                        if (!longDatePattern.Contains("'"))
                        {
                            //Example of Czech Republic localization settings
                            //LongFormat: d. MMMM yyyy
                            //ShortFormat: dd.MM.yyyy
                            longDatePattern = longDatePattern.Replace("MMMM", "MMM");
                        }
                    }

                    var _cls = descr.Project.OutputChannels[0].Strategy.Cultures;

                    setdbTables();

                    trace.WriteFinest("Initialize FieldConfTransform");

                    if (descr.Project.ApplicationStrategy.ICCApplication)
                    {
                        // ICC applications build the normalizer from the loaded configuration;
                        // otherwise the manager's rules are used when they define any field, and
                        // an existing normalizer is kept when they define none.
                        NormFieldManager nfm = new NormFieldManager();
                        nfm.Init(conf);
                        ProjectManager.Instance.BobValidationNormalizer = new BobFieldRuleTransform(nfm, descr.Project.OutputChannels[0].Strategy.Cultures, null);
                    }
                    else if (ProjectManager.Instance.NormFieldManager.NormFieldList.Sum(x => x.FieldCount) > 0)
                    {
                        ProjectManager.Instance.BobValidationNormalizer = new BobFieldRuleTransform(ProjectManager.Instance.NormFieldManager, descr.Project.OutputChannels[0].Strategy.Cultures, descr.Project.CloudProfiledata?.DisplayCulture);
                    }
                    else if (ProjectManager.Instance.BobValidationNormalizer == null)
                    {
                        ProjectManager.Instance.BobValidationNormalizer = new BobFieldRuleTransform(ProjectManager.Instance.NormFieldManager, descr.Project.OutputChannels[0].Strategy.Cultures, descr.Project.CloudProfiledata?.DisplayCulture);
                    }
                }
                catch (Exception ex)
                {
                    trace.WriteError("Error on loading configuration file: " + confFile);
                    trace.WriteError(ex);
                }
            }
        }

        private static void CheckForRepositoryMigration(ProjectDescriptor currentProject)
        {
            // Repositories below version 1 are migrated in place, by export and reimport, before
            // the configuration is read.
            if (currentProject.Project.RepositoryVersion < 1)
            {
                // in-place migration of project here:
                string additionalExceptionHint = string.Empty;
                var progress = new DalmeVia.Common.ProgressDialog("Migrating Repository of Application " + currentProject.Name);
                var progressDelegate = progress.ProgressDialogPercentageDelegate;
                progress.Action = () => MigrateRepository(progressDelegate, currentProject, out additionalExceptionHint);
                try
                {
                    progress.ShowDialog();
                }
                catch (Exception ex)
                {
                    trace.WriteError(ex.Message, ex);
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; 
                    System.Windows.Forms.MessageBox.Show("Repository migration failed: " + ex.Message + additionalExceptionHint, 
                        "Invoice Capture Center", 
                        System.Windows.Forms.MessageBoxButtons.OK, 
                        System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        private static void MigrateRepository
            (DalmeVia.Common.SetProgressDialogPercentage progressDelegate, 
             ProjectDescriptor currentProject,
             out string additionalExceptionHint)
        {
            additionalExceptionHint = string.Empty;
            // The export zip is written to the "ICC_Export" folder in the temp path and kept there
            // as a backup.
            string tempDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ICC_Export");
            string exportFile = System.IO.Path.Combine(tempDirectory, currentProject.Name + ".zip");
            DalmeVia.Common.ProjectImportExportComponents comps = new DalmeVia.Common.ProjectImportExportComponents
            {
                Application = true,
                DownloadedDBs = true,
                RecipientDB = true,
                TrainingData = true,
            };
            trace.WriteInfo("Repository migration of " + currentProject.Name + ": Exporting");
            if (progressDelegate != null)
            {
                progressDelegate(10);
            }

            ProjectManager.Instance.Export(currentProject, exportFile, comps);

            try
            {
                trace.WriteInfo("Repository migration of " + currentProject.Name + ": Importing");
                if (progressDelegate != null)
                {
                    progressDelegate(50);
                }

                ProjectManager.Instance.Import(exportFile, currentProject.Name, comps, null, true);

                if (progressDelegate != null)
                {
                    progressDelegate(100);
                }
            }
            catch (Exception)
            {
                // If the import fails the backup folder is added to the message shown, and the
                // exception is thrown on.
                additionalExceptionHint = " Application was backuped at " + tempDirectory + ".";
                throw;
            }
            trace.WriteInfo("Repository migration of " + currentProject.Name + ": Finished");
        }

        /// <summary>
        /// This method get the DataSourceField from the DataSourceGroup or from a fieldname
        /// </summary>
        /// <param name="name">Fieldname of the DataSourceGroup Fieldname fieldname of the DataSourceField</param>
        /// <returns>It can be three types DataSourceField, DataSourceGroup, null</returns>
        public DataSourceField GetDataSourceField(string name)
        {
            // The field lookup is rebuilt once after each configuration load, at the first
            // request.
            if (newLoadOfConfiguration)
            {
                newLoadOfConfiguration = false;
                OutputChannel myOC = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
                List<DataSourceField> dsfs = myOC.DataSource.GetFields();
                IcDataSourceField.Clear();
                for (int i = 0; i < dsfs.Count; i++)
                {
                    DataSourceField dsf = dsfs[i];
                    PresentationProperties pp = myOC.GetPresentationProperties(dsf);
                    if (pp.ControlType == ControlType.Table
                             || pp.ControlType == ControlType.InvoiceItemTable
                             || pp.ControlType == ControlType.AmountTable
                            )
                    {
                        DataSourceGroup dsg = (DataSourceGroup)dsf;
                        for (int j = 0; j < dsg.Fields.Count; j++)
                        {
                            DataSourceField dsf1 = dsg.Fields[j];
                            // Table columns are keyed as table name plus column name, the same
                            // form GetTableName produces; the first field with a given key wins.
                            string sn = dsf.Name + dsf1.Name;
                            if (!IcDataSourceField.ContainsKey(sn))
                                IcDataSourceField.Add(sn, dsf1);
                        }
                    }
                    else
                    {
                        if (!IcDataSourceField.ContainsKey(dsf.Name))
                            IcDataSourceField.Add(dsf.Name, dsf);
                    }
                }
            }
            DataSourceField _dsf = null;
            if (IcDataSourceField.ContainsKey(name))
            {
                _dsf = IcDataSourceField[name];
            }
            return _dsf;
        }
        /// <summary>
        /// This method get the PresentationProperties from the DataSourceGroup or from a fieldname
        /// </summary>
        /// <param name="name">Fieldname of the DataSourceGroup Fieldname fieldname of the DataSourceField</param>
        /// <returns>Return PresentationProperties</returns>
        public PresentationProperties GetPresentationProperties(string name)
        {
            DataSourceField _dsf = GetDataSourceField(name);
            PresentationProperties pp = null;
            if (_dsf != null) pp = GetPresentationProperties(_dsf);
            return pp;
        }
        /// <summary>
        /// This method get the PresentationProperties from the DataSourceField
        /// </summary>
        /// <param name="dsf">Datasourcefield</param>
        /// <returns>Return PresentationProperties</returns>
        public PresentationProperties GetPresentationProperties(DataSourceField dsf)
        {
            OutputChannel myOC = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
            PresentationProperties pp = myOC.GetPresentationProperties(dsf);
            return (pp);
        }
        /// <summary>
        /// This method get the CommonProperties from the DataSourceGroup or from a fieldname
        /// </summary>
        /// <param name="name">Fieldname of the DataSourceGroup Fieldname fieldname of the DataSourceField</param>
        /// <returns>Return CommonProperties</returns>
        public CommonProperties GetCommonProperties(string name)
        {
            DataSourceField _dsf = GetDataSourceField(name);
            CommonProperties cp = null;
            if (_dsf != null) cp = GetCommonProperties(_dsf);
            return cp;
        }
        /// <summary>
        /// This method get the CommonProperties from the DataSourceField
        /// </summary>
        /// <param name="dsf">Datasourcefield</param>
        /// <returns>Return CommonProperties</returns>
        public CommonProperties GetCommonProperties(DataSourceField dsf)
        {
            OutputChannel myOC = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
            CommonProperties cp = myOC.GetCommonProperties(dsf);
            return (cp);
        }
        /// <summary>
        /// This method get the AutomationProperties from the DataSourceGroup or from a fieldname
        /// </summary>
        /// <param name="name">Fieldname of the DataSourceGroup Fieldname fieldname of the DataSourceField</param>
        /// <returns>Return AutomationProperties</returns>
        public AutomationProperties GetAutomationProperties(string name)
        {
            DataSourceField _dsf = GetDataSourceField(name);
            AutomationProperties ap = null;
            if (_dsf != null) ap = GetAutomationProperties(_dsf);
            return ap;
        }
        /// <summary>
        /// This method get the AutomationProperties from the DataSourceField
        /// </summary>
        /// <param name="dsf">Datasourcefield</param>
        /// <returns>Return AutomationProperties</returns>
        public AutomationProperties GetAutomationProperties(DataSourceField dsf)
        {
            OutputChannel myOC = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
            AutomationProperties ap = myOC.GetAutomationProperties(dsf);
            return (ap);
        }

        /// <summary>
        /// Document Loading<br/>
        /// This implementation of the "DocumentLoaded" load the Document and read the fields and his state (EventType.import).<br/>
        /// The machinenformat (like US-/UK-format) is migrated into default-format (like German) for used Culture (this may differ from displayformat!).
        /// </summary>
        /// <param name="doc">The Document that contain the fields.</param>
        public override void DocumentLoaded(Document doc)
        {
            document = ((Lorvidex.Data.CustomHelper)CustomHelper).CurrentDocument;
            // After a project save the list fields and configuration are reloaded at the next
            // document load.
            if (projectChanged)
            {
                projectChanged = false;
                ListFieldListeLoaded = false;
                ListFieldListe.Clear();
                ListFieldListeR.Clear();
                loadConfiguration();
            }
            CheckResult = document.Root.CheckResult;
            if (conf != null)
            {
                trace.WriteFinest("Validation: load document");
                if (!ListFieldListeLoaded)
                {
                    loadListFields(doc);
                }
                foreach (Field fld in doc.Fields)
                {
                    if (fld.GetType().Name == "Table")
                    {
                        foreach (TableRow row in ((Table)fld).Rows)
                        {
                            foreach (Field colFld in row.Fields)
                            {
                                trace.WriteFinest(String.Format("Field {0}; Value={1}; State {2}", fld.Name + colFld.Name, colFld.Value, colFld.State));
                                getOrInitConfirmedValue(colFld);
                                if (legacy)
                                {
                                    formatField(colFld, "Validation", getParseCultList(fld.Name + colFld.Name), EventType.import);
                                }
                                else
                                {
                                    if (colFld.State == DataState.Erroneous)
                                    {
                                        string statusText = getStatusText(fld.Name + colFld.Name, DataState.Erroneous, colFld);
                                        CustomHelper.SetError(colFld, statusText);
                                    }
                                }
                                // The sign annotation of each item amount is set from its row on
                                // load, in legacy and other projects alike.
                                if (colFld.Name == "ItemAmount")
                                {
                                    ItemAmountflag(colFld, "", SignFlagMode.import);
                                }

                            }
                        }
                    }
                    else
                    {
                        trace.WriteFinest(String.Format("Field {0}; Value={1}; State {2}", fld.Name, fld.Value, fld.State));
                        getOrInitConfirmedValue(fld);
                        // List fields are not formatted or marked on load.
                        if (!ListFieldListe.ContainsKey(fld.Name))
                        {
                            if (legacy)
                            {
                                formatField(fld, "Validation", getParseCultList(fld.Name), EventType.import);
                            }
                            else
                            {
                                if (fld.State == DataState.Erroneous)
                                {
                                    string statusText = getStatusText(fld.Name, DataState.Erroneous, fld);
                                    CustomHelper.SetError(fld, statusText);
                                }
                            }
                        }
                    }

                }

                // The credit memo and net amount flags are kept so a later change to either can be
                // detected.
                if (isCreditMemo(doc.Fields["InvoiceCreditMemo"]))
                {
                    isCreditMemoFlag = true;
                }
                else
                {
                    isCreditMemoFlag = false;
                }
                if (isAmountPlus(doc.Fields["InvoiceNetAmount"]))
                {
                    isNetAmountPlusFlag = true;
                }
                else
                {
                    isNetAmountPlusFlag = false;
                }
                trace.WriteFinest("Validation: document loaded");
            }
        }
        /// <summary>
        /// Document Closing<br/>
        /// This implementation of the "DocumentClosed" clean up the products of the "DocumentLoaded".<br/>
        /// Additional normalization is executed.<br/>
        /// The default-format (like German) for used culture (this may differ from displayformat!) is now migrated into machine-format (like US-/UK-format).
        /// </summary>
        /// <param name="pool">The DataPool that contain the document.</param>
        /// <remarks>This work only from Capture-Center</remarks>
        public override void DatapoolClosed(DataPool pool)
        {
            if (conf != null && legacy)
            {
                trace.WriteFinest("Validation: close document");
                foreach (Field fld in pool.RootNode.Documents[0].Fields)
                {
                    bool confirmed;
                    if (fld.GetType().Name == "Table")
                    {
                        foreach (TableRow row in ((Table)fld).Rows)
                        {
                            foreach (Field colFld in row.Fields)
                            {
                                xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(colFld);
                                if (xFld == null)
                                {
                                    confirmed = false;
                                }
                                else
                                {
                                    confirmed = xFld.IsConfirmed;
                                }
                                if (confirmed)
                                {
                                    setConfirmedValue(colFld, "true");
                                }
                                else
                                {
                                    getOrInitConfirmedValue(colFld);
                                }
                                formatField(colFld, "Validation", null, EventType.export);
                                trace.WriteFinest(String.Format("Field {0}; Value={1}; State {2}", fld.Name + colFld.Name, colFld.Value, colFld.State));
                            }
                        }
                    }
                    else
                    {
                        xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(fld);
                        if (xFld == null)
                        {
                            confirmed = false;
                        }
                        else
                        {
                            confirmed = xFld.IsConfirmed;
                        }
                        // On close, unconfirmed non-list fields are converted to machine format;
                        // confirmed and list fields only get their "Confirmed" annotation updated.
                        if (!ListFieldListe.ContainsKey(fld.Name) && !confirmed)
                        {
                            formatField(fld, "Validation", null, EventType.export);
                        }
                        else
                        {
                            if (confirmed)
                            {
                                setConfirmedValue(fld, "true");
                            }
                            else
                            {
                                getOrInitConfirmedValue(fld);
                            }
                        }
                        trace.WriteFinest(String.Format("Field {0}; Value={1}; State {2}", fld.Name, fld.Value, fld.State));
                    }
                }
            }

            // List box fields and the cleanup below run on every close, legacy or not.
            handleListBoxFields(pool);
            HandleRoleUnattended(pool);
            
            fieldChangedField = null;
            isFieldActivated = false;
            xFld = null;

            trace.WriteFinest("Validation: document closed");
            base.DatapoolClosed(pool);
            // The document is released only after the base class has handled the close.
            document = null;
        }

        /// <summary>
        /// When the datapoolchanged event is raised by a list box Object
        /// the event method is called with two Parameter
        /// 
        /// The DataPool which identifies the ListBox that caused the change.
        /// The second is a boolian if changes to topic names only or other 
        /// list values has been made
        /// True = Topics has been changed
        /// False = no Structure has been changed but Entries added or deleted
        /// </summary>
        /// <param name="pool">DataPool</param>
        /// <param name="ChangeOrRevert">Boolean</param>
        public override void ChangeDatapoolList(DataPool pool, bool ChangeOrRevert)
        {
            trace.WriteFinest("Validation: Change ListBox Structure");
            ChangehandleListBoxFields(pool, ChangeOrRevert);
            trace.WriteFinest("Validation: Change ListBox Structure completed");
        }

        protected virtual void HandleRoleUnattended(DataPool pool)
        {
            // NOOP for the time being. To be overwritten in
            // case of such a module.
        }

        /// <summary>
        /// Checks whether the document won't be closed until last field has been exited.
        /// When the field is active don't close the document.
        /// 
        /// This implementation of the "DatapoolClosing" forced to exit the current field.<br/>
        /// The DatapoolClosed called inside the FormsBuilder (we don't know why!) and not from the framework.<br/>
        /// This happens whenever the form is closed.
        /// </summary>
        /// <param name="pool">The DataPool that contain the document.</param>
        /// <param name="mode">DatapoolClosingMode why the annotation for the last field was done</param>
        /// <returns>A bool value which indicates whether the verification work may be closed.<br/>
        /// Always return true in this scripting!</returns>
        public override bool DatapoolClosing(DataPool pool, DatapoolClosingMode mode)
        {
            // A field still being edited is deactivated here so its pending change is formatted
            // before the pool closes.
            if (fieldChanged && fieldChangedField != null)
            {
                FieldDeactivated(fieldChangedField, false, ref fieldChanged);
            }
            return true;
        }
        /// <summary>
        /// If a field is activated, the correct value should presented. This is necessary for "pretty-formatted-Fields"
        /// </summary>
        /// <param name="field">The active Field as property!</param>
        public override void FieldActivated(IField field)
        {
            trace.WriteFinest(String.Format("IN: FieldActivated. Name:{0} Value:{1}", field.Name, field.Value));
            isFieldActivated = true;

            // The selected business field is preferred; the lookup by field is only a fallback.
            xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetSelectedBusinessField();
            if (xFld == null)
            {
                xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(field);
            }
            if (xFld != null)
            {
                setConfirmedValue(field, xFld.IsConfirmed.ToString());
            }
            else
            {
                setConfirmedValue(field, "false");
            }
            string tableName = GetTableName(field);
            // The error shown on entering a field is rebuilt from its current state, so a stale
            // message does not survive a correction made elsewhere.
            if (field.State == DataState.Ok)
            {
                CustomHelper.ClearError(field);
            }
            else
            {
                CustomHelper.SetError(field, getStatusText(tableName + field.Name, field.State, field));
            }

            trace.WriteFinest(String.Format("OUT: FieldActivated. Name:{0} Value:{1} Handled-Flag:{2}", field.Name, field.Value, field.State == DataState.Erroneous ? true : false));
        }
        /// <summary>
        /// Default handler - can be modified but only from derived classes
        /// </summary>
        public void BaseFieldChanged(IField field, ref bool handled)
        {
            base.FieldChanged(field, ref handled);
        }

        public override void FieldChanged(IField field, ref bool handled)
        {
            // Changes made before a field was activated, for example while a document loads, are
            // not treated as user edits; CheckResult is not set up yet at that stage.
            if (isFieldActivated) //Lorvidex.Data.CheckResult not initialized in no EasyLarn DP
            {
                fieldChangedField = field;
                fieldChanged = true;
                string tableName = GetTableName(field);
                PresentationProperties pp = GetPresentationProperties(tableName + field.Name);
                // A check box has no leave step to hang on, so its sign logic runs right away and
                // the pending change is cleared.
                if (pp != null && pp.ControlType == ControlType.CheckBox)
                {
                    SignFlagMimik(field, tableName);
                    fieldChanged = false;
                }
                if (field.Name == "ItemSignFlag")
                {
                    TableRow row = (TableRow)field.ParentNode;
                    // A changed sign flag rereads the sign of the amount in the same row.
                    ItemAmountflag(row.Fields["ItemAmount"], "", SignFlagMode.import);
                    fieldChanged = false;
                }
                if (xFld != null)
                {
                    xFld.IsConfirmed = false;
                }
                // Any edit withdraws the confirmation, both on the business field and in the
                // "Confirmed" annotation.
                setConfirmedValue(field, "false");
            }
            base.FieldChanged(field, ref handled);
        }

        /// <summary>
        /// This implementation of the "FieldDeactivated" start the normalization, when user has changed a field.<br/>
        /// The norm-format values and the internal structure of the documentobject are updated.<br/>
        /// <remarks>Do not rename or change the number of the variables!<br/>
        /// these changes are only done in inherit classes if the class was synchronize with a new Java-Class</remarks>
        /// </summary>
        /// <param name="field">The last Field as property</param>
        /// <param name="belravel">Annotation is set by the "ListBoxModuleImpl" when the user selects an entry of a recognition result list.</param>
        /// <param name="handled">This Parameter is mandatory and should be handeled as nondocumentated Call-by-Value parameter the new languag!</param>
        /// <seealso cref="EventType"/>
        /// <see cref="EventType"/>
        /// <see cref="NormFieldManager"/>
        public override void FieldDeactivated(IField field, bool belravel, ref bool handled)
        {
            if (conf != null)
            {

                try
                {
                    trace.WriteFinest(String.Format("IN: onFieldDeactivated. Name:{0} Value:{1} BELRAVEL-Flag:{2}", field.Name, field.Value, belravel));

                    String countryLegal = null;
                    Annotation countryAnnotation = field.ParentDocument.Annotations["CountryLegal"];
                    if (countryAnnotation != null)
                    {
                        countryLegal = countryAnnotation.Value;
                    }
                    string tableName = GetTableName(field);
                    // A field the user edited is checked as "changed", which makes formatField
                    // take its value as Ok before normalizing; a field only visited is checked as
                    // "validate".
                    EventType et = fieldChanged ? EventType.changed : EventType.validate;
                    // Recognition result list fields are not formatted themselves; their
                    // alternatives are formatted through the header field they belong to, and the
                    // header is filled only when every alternative passed.
                    if (ListFieldListe.ContainsKey(field.Name))
                    {
                        if (formatListfield(field, countryLegal))
                        {
                            setHeaderWithListfield(field);
                        }
                    }
                    else
                    {
                        formatField(field, "Validation", countryLegal, et);
                        SignFlagMimik(field, tableName);
                        // A header field that belongs to a list field is copied into the list only
                        // once its own value is Ok.
                        if (field.State == DataState.Ok)
                        {
                            if (ListFieldListeR.ContainsKey(field.Name))
                            {
                                setFirstItemOfListfield(field);
                            }
                        }
                    }
                    trace.WriteFinest(String.Format("OUT: onFieldDeactivated. Name:{0} Value:{1} Handled-Flag:{2}", field.Name, field.Value, field.State == DataState.Erroneous ? true : false));
                }
                catch (Exception e)
                {
                    trace.WriteError(String.Format("ERROR: onFieldDeactivated. Name:{0} Value:{1} Handled-Flag:{2}\n{3}", field.Name, field.Value, field.State == DataState.Erroneous ? true : false, e.ToString()));
                }
            }
            // Both flags are reset even when conf is null or formatting threw, so the next field
            // starts clean.
            fieldChanged = false;
            isFieldActivated = false;
        }

        //The alternatives to be used must be set after normalizing the values.
        protected bool formatListfield(IField fld, String pcl)
        {
            bool Ok = true;
            IField otherFld;
            // A list field with no header name, or whose header field is not in the document,
            // reports false, so the header is never filled from it.
            if (ListFieldListe[fld.Name] == "" || fld.ParentDocument.Fields[ListFieldListe[fld.Name]] == null)
            {
                otherFld = null;
                Ok = false;
            }
            else
            {
                otherFld = fld.ParentDocument.Fields[ListFieldListe[fld.Name]];
            }
            if (otherFld != null)
            {
                // The header field serves as scratch space: each alternative is written into it
                // and formatted with the header's rules, then the header's own value and state are
                // put back.
                string value = otherFld.Value;
                DataState ds = otherFld.State;
                foreach (Field alt in fld.Alternatives)
                {
                    // Empty alternatives are skipped and keep their value and state.
                    if (alt.Value.Length > 0)
                    {
                        otherFld.Value = alt.Value;
                        otherFld.State = DataState.Ok;
                        formatField(otherFld, "Validation", pcl, fieldChanged ? EventType.changed : EventType.validate);
                        if (otherFld.State != DataState.Ok)
                        {
                            string statusText = getStatusText(otherFld.Name, otherFld.State, otherFld);
                            // The error text comes from the header field's rules but is shown on
                            // the list field.
                            CustomHelper.SetError(fld, statusText);
                            Ok = false;
                        }
                        alt.Value = otherFld.Value;
                        alt.State = otherFld.State;
                    }
                }
                otherFld.Value = value;
                otherFld.State = ds;
                if (Ok)
                {
                    fld.State = DataState.Ok;
                }
            }
            return Ok;
        }
        //Setting the first alternative values in the header field.
        protected void setHeaderWithListfield(IField fld)
        {
            IField otherFld = fld.ParentDocument.Fields[ListFieldListe[fld.Name]];
            if (otherFld != null)
            {
                if (fld.Alternatives.Count > 0)
                {
                    // Only the first alternative is copied into the header; an empty list clears
                    // the header's value but keeps its sources and zone.
                    IField alt = (IField)fld.Alternatives[0];
                    otherFld.Value = alt.Value;
                    if (alt.Sources.Count > 0)
                    {
                        if (otherFld.Sources.Count > 0)
                        {
                            // The source is cloned so the header does not share its source object
                            // with the alternative.
                            otherFld.Sources[0] = (Source)alt.Sources[0].Clone();
                        }
                        else
                        {
                            otherFld.Sources.Add((Source)alt.Sources[0].Clone());
                        }
                        otherFld.Zone = alt.Zone;
                        otherFld.State = alt.State;
                    }
                    else
                    {
                        otherFld.Sources.Clear();
                        otherFld.Zone = System.Drawing.Rectangle.Empty;
                    }
                }
                else
                {
                    otherFld.Value = "";
                }
            }
        }
        protected void SignFlagMimik(IField fld, string tableName)
        {
            // All sign handling works only for ICC applications; other applications leave the
            // values untouched.
            if (descr.Project.ApplicationStrategy.ICCApplication)
            {
                IField confFld = fld;
                //Number fields of the Header
                if (getNormFormatType(tableName + confFld.Name) == "Amount")
                {
                    //Check if used
                    if (fieldChanged)
                    {
                        HeaderAmountFlag(confFld);
                    }
                }

                //Tricky workarround because of changed CreditMemoField
                if ((confFld.Name == "InvoiceCreditMemo" && isCreditMemo(confFld) != isCreditMemoFlag)
                    || (confFld.Name == "InvoiceNetAmount" && isAmountPlus(confFld) != isNetAmountPlusFlag))
                {
                    // Both flags are refreshed together so that the next comparison starts from
                    // the current state of both header fields.
                    isCreditMemoFlag = isCreditMemo(confFld.ParentDocument.Fields["InvoiceCreditMemo"]);
                    isNetAmountPlusFlag = isAmountPlus(confFld.ParentDocument.Fields["InvoiceNetAmount"]);
                    //Handling changes of the CreditMemo flag
                    if (xFld != null && xFld.Document.RefreshInvoiceItemsSignFlag() == false)
                    {
                        Table tb = (Table)confFld.ParentDocument.Fields["InvoiceItems"];
                        foreach (TableRow row in tb.Rows)
                        {
                            //Stop the triggerchain
                            bool u_update = ScriptingUpdate;
                            ScriptingUpdate = true;
                            ItemSignFlag(row.Fields["ItemAmount"], SignFlagMode.check);
                            ScriptingUpdate = u_update;
                        }
                    }
                }

                //Some Changes in the Invoice-Items
                if (fieldChanged && tableName.Length > 0)
                {
                    if (confFld.Name == "ItemAmount" || confFld.Name == "ItemSignFlag")
                    {
                        if (confFld.State == DataState.Ok)
                        {
                            ItemSignFlag(confFld, SignFlagMode.set);

                        }
                    }
                }
            }
        }
        /// <summary>
        /// When an ItemAmount has been changed it 's used to calculate the corresponding ItemSignFlag.
        /// </summary>
        /// <param name="colField">the ItemAmount field</param>
        private void ItemSignFlag(IField colField, SignFlagMode mode)
        {
            if (descr.Project.ApplicationStrategy.ICCApplication)
            {
                // The flag is always worked out from the row's ItemAmount, even when the field
                // passed in is the ItemSignFlag of the same row.
                IField confFld = ((TableRow)colField.ParentNode).Fields["ItemAmount"];
                if (isAmountPlus(confFld))
                {
                    ItemAmountflag(confFld, "+", mode);
                }
                else
                {
                    ItemAmountflag(confFld, "-", mode);
                }
                Document doc = confFld.ParentDocument;
                string trueS = "S";
                string trueH = "H";
                // When the document is a credit memo and the net amount is not negative, the
                // meaning of "S" and "H" is swapped for every item row.
                if (isCreditMemo(doc.Fields["InvoiceCreditMemo"]) && isAmountPlus(doc.Fields["InvoiceNetAmount"]))
                {
                    trueS = "H";
                    trueH = "S";
                }

                IField signFld = ((TableRow)confFld.ParentNode).Fields["ItemSignFlag"];
                // This relies on the ItemAmountflag call above having created the "Sign"
                // annotation, so it is never null here.
                if (confFld.Annotations["Sign"].Value == "+")
                {
                    signFld.Value = trueS;
                }
                else
                { //Minus: Amount has a - infront!
                    signFld.Value = trueH;
                    // A minus amount keeps its sign only in the "Sign" annotation, so a leading
                    // "-" or "+" is dropped from the shown value. Example: "-12,50" becomes
                    // "12,50" with sign "-".
                    if (confFld.Value.StartsWith("-") || confFld.Value.StartsWith("+"))
                    {
                        confFld.Value = confFld.Value.Remove(0, 1);
                    }
                }
            }
        }
        private void HeaderAmountFlag(IField fld)
        {
            try
            {
                //Get or build an Annotation "Sign", because Amount could be with a + or - in the Header.
                Annotation annotation = fld.Annotations["Sign"];
                if (annotation == null)
                {
                    annotation = new Annotation(fld.OwnerDataPool, "Sign", "+");
                    fld.Annotations.Add(annotation);
                }
                // The value is parsed in the format culture; an unparsable value throws and the
                // whole step is skipped by the empty catch, leaving the annotation at its old or
                // default "+" value and the field text unchanged.
                decimal d = decimal.Parse(fld.Value, formatCi);
                if (annotation != null)
                {
                    if (d < 0)
                    {
                        annotation.Value = "-";
                    }
                    else
                    {
                        annotation.Value = "+";
                    }
                }
                // The sign is stripped only after parsing, because once the "-" is gone the parsed
                // value would never be negative.
                if (fld.Value.StartsWith("-") || fld.Value.StartsWith("+"))
                {
                    fld.Value = fld.Value.Remove(0, 1);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Set or read the ItemAmount Annotation and Value for +/- sign.
        /// </summary>
        /// <param name="ItemAmount">The field, the flag should relate to - not the number which is being flagged!</param>
        /// <param name="flag"></param>
        /// <param name="mode">The "flag" string (e.g. "+","-") is set, if mode=set, otherwise read. </param>
        protected void ItemAmountflag(IField ItemAmount, string flag, SignFlagMode mode)
        {
            if (descr.Project.ApplicationStrategy.ICCApplication)
            {
                Annotation annotation = ItemAmount.Annotations["Sign"];
                if (annotation == null)
                {
                    annotation = new Annotation(ItemAmount.OwnerDataPool, "Sign");
                    ItemAmount.Annotations.Add(annotation);
                }
                switch (mode)
                {
                    case SignFlagMode.set:
                        annotation.Value = flag;
                        break;
                    case SignFlagMode.import:
                        {
                            if (isRowPlus((TableRow)ItemAmount.ParentNode))
                            {
                                annotation.Value = "+";
                            }
                            else
                            {
                                annotation.Value = "-";
                            }
                        }
                        break;
                }
            }
        }
        private bool isRowPlus(TableRow row)
        {
            bool back = true;
            IField fld = row.Fields["ItemSignFlag"];
            /*
             *I.true. A.true. NA+  = true                  S
             *i.true. A.true. NA-  = true | CM+            S | H
             *i.true. A.true. CM+  = true | NA-            S | H
             *i.true. A.true. SF+  = true                  S 
             *
             *i.false. A.false. NA- = false                H
             *i.false. A.false. NA+ = false | CM+           H | S
             *i.false. A.false. CM+ = true | NA+            S | H
             *i.false. A.false. SF+ = false                H
             */
            if (fld != null)
            {
                // A row whose own amount is negative is never plus, whatever the flag and header
                // say; only a non-negative amount goes through the flag table.
                if (isAmountPlus(row.Fields["ItemAmount"]) == true)
                {
                    int dfa = 0;
                    dfa += (isCreditMemo(row.ParentDocument.Fields["InvoiceCreditMemo"])) ? 4 : 0;
                    dfa += (isAmountPlus(row.ParentDocument.Fields["InvoiceNetAmount"])) ? 0 : 2;
                    // Bits of the switch key: 4 when the document is a credit memo, 2 when the net
                    // amount is negative, 1 when the row flag is "H". Example: credit memo, net
                    // negative, flag "H" gives 4+2+1 = 7, which counts the row as plus.
                    switch (dfa + ((fld.Value == "H") ? 1 : 0))
                    {
                        case 0:
                            {
                                back = true;
                            }
                            break;
                        case 1:
                            {
                                back = false;
                            }
                            break;
                        case 2:
                            {
                                back = false;
                            }
                            break;
                        case 3:
                            {
                                back = true;
                            }
                            break;
                        case 4:
                            {
                                back = false;
                            }
                            break;
                        case 5:
                            {
                                back = true;
                            }
                            break;
                        case 6:
                            {
                                back = false;
                            }
                            break;
                        case 7:
                            {
                                back = true;
                            }
                            break;
                    }
                }
                else
                {
                    back = false;
                }
            }
            else
            {
                // Without an ItemSignFlag column every row counts as plus.
                back = true;
            }
            return back;
        }

        private bool isAmountPlus(IField fld)
        {
            bool back = true;
            // An empty, missing or not-Ok field counts as plus, and so does any value that fails
            // to parse.
            if (fld != null && fld.State == DataState.Ok && fld.Value != string.Empty)
            {
                try
                {
                    // An existing "Sign" annotation wins over the text, because the text may have
                    // had its sign stripped already.
                    Annotation annotation = fld.Annotations["Sign"];
                    if (annotation != null)
                    {
                        if (annotation.Value == "-")
                        {
                            back = false;
                        }
                    }
                    else
                    {
                        if (decimal.Parse(fld.Value, formatCi) < 0)
                        {
                            back = false;
                        }
                    }
                }
                catch
                {
                    return true;
                }
            }
            return back;
        }

        private bool isCreditMemo(IField fld)
        {
            bool back = false;
            if (fld != null && fld.State == DataState.Ok)
            {
                try
                {
                    // Accepts "true"/"false" in any case; any other value throws and is then taken
                    // as a credit memo only when it is exactly "X", the export form of a checked
                    // box.
                    if (Boolean.Parse(fld.Value) == true) { back = true; }
                }
                catch (Exception)
                {
                    if (String.Compare(fld.Value, "X") == 0)
                    {
                        back = true;
                    }
                }
            }
            return (back);
        }

        /// <summary>
        /// Names of enclosing fields are joined from outside in, skipping rows. Example: ItemAmount
        /// in a row of InvoiceItems gives "InvoiceItems", and callers append the field name to get
        /// "InvoiceItemsItemAmount".
        /// </summary>
        protected string GetTableName(IField fld)
        {
            string fn = "";
            IDataNode parentNode = fld.ParentNode;
            while (parentNode != null && !(parentNode is Document) && !(parentNode is RootNode))
            {
                if (parentNode is Field && !(parentNode is TableRow))
                {
                    fn = ((Field)parentNode).Name + fn;
                }
                parentNode = parentNode.ParentNode;
            }
            return fn;
        }

        protected virtual void formatField(IField field, string step, string parseCultList, EventType type)
        {
            string tableName = GetTableName(field);
            AutomationProperties ap = GetAutomationProperties(tableName + field.Name);
            CommonProperties cp = GetCommonProperties(tableName + field.Name);
            PresentationProperties pp = GetPresentationProperties(tableName + field.Name);
            ProjectManager prm = ProjectManager.Instance;
            System.Collections.Specialized.ListDictionary tmp = new System.Collections.Specialized.ListDictionary();
            tmp.Add("step", step);

            foreach (KeyValuePair<string, XmlDocument> pair in dbTransformTables)
            {
                tmp.Add(pair.Key.ToLower(), pair.Value);
            }

            tmp.Add("formatCult", getNormFormatCulture(tableName + field.Name, formatCi));
            tmp.Add("document", field.ParentDocument);
            String format = "";
            switch (getNormFormatType(tableName + field.Name))
            {
                case "Decimal":
                case "Amount":
                    if (type == EventType.export)
                    {
                        format = "#########0.00##";
                        tmp["formatCult"] = "en-US";
                    }
                    break;
                case "Date":
                    {
                        // Date limits are added only when the field has an invoice date practice;
                        // MasterInvoice limits from the configuration replace the practice limits
                        // when present.
                        InvoiceDatePractice pr = ap.Practice as InvoiceDatePractice;
                        if (pr != null)
                        {
                            //Check if Practice supports ExtCust from MasterInvoice (FieldsWithCustLimitation)
                            if (IsFieldExtCustMI(tableName + field.Name))
                            {
                                lowerLimit = DateFieldLimitsMI(tableName + field.Name, "lower-limit");
                                upperLimit = DateFieldLimitsMI(tableName + field.Name, "upper-limit");
                            }
                            else
                            {
                                if (pr.LowerRelative == true)
                                { lowerLimit = pr.DaysLowerLimit.ToString(); }
                                else { lowerLimit = pr.DateLowerLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE")); }

                                if (pr.UpperRelative == true)
                                { upperLimit = pr.DaysUpperLimit.ToString(); }
                                else { upperLimit = pr.DateUpperLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE")); }
                            }
                            tmp.Add("upper-limit", upperLimit);
                            tmp.Add("lower-limit", lowerLimit);
                        }

                        if (type == EventType.export)
                        {
                            // On export dates are written as "dd.MM.yyyy" in de-DE; in every other
                            // step the shortened long date pattern of the format culture is used.
                            tmp["formatCult"] = "de-DE";
                            format = "dd.MM.yyyy";
                        }
                        else
                        {
                            format = longDatePattern;
                        }
                    }
                    break;
                case "String":
                    format = "";
                    break;
            }
            if (format.Length > 0)
            {
                tmp.Add("format", format);
            }
            if (parseCultList != null) tmp.Add("parseCultList", parseCultList);
            // "groupError" is created as "false" so that the status text lookup below can always
            // parse it.
            if (field.Annotations["groupError"] == null)
            {
                field.Annotations.Add(new Annotation(field.OwnerDataPool, "groupError", "false"));
            }
            if (pp != null && pp.ControlType == ControlType.CheckBox)
            {
                if (type == EventType.import)
                {
                    // On import any non-empty check box value becomes "true"; on export "true" or
                    // "X" becomes "X" and anything else becomes empty.
                    if (field.Value.Length > 0)
                    { field.Value = "true"; }
                    else { field.Value = "false"; }
                }
                else
                {
                    if (type == EventType.export)
                    {
                        if (field.Value == "true" || field.Value == "X")
                        {
                            field.Value = "X";
                        }
                        else { field.Value = ""; }
                    }
                }
            }
            else
            {
                // An empty value is Bad only when the field is set as mandatory; it is never sent
                // to the normalizer.
                if (field.Value.Length == 0)
                {
                    if (cp != null && cp.NotNull == true)
                    { field.State = DataState.Erroneous; }
                    else { field.State = DataState.Ok; }
                }
                else
                {
                    if (xFld != null)
                    {
                        setConfirmedValue(field, xFld.IsConfirmed.ToString().ToLower());
                    }
                    // A changed or already confirmed value starts as Ok before the normalizer
                    // runs, and the normalizer may still set another state.
                    if (type == EventType.changed || getOrInitConfirmedValue(field) == "true")
                    {
                        field.State = DataState.Ok;
                    }
                    if (ProjectManager.Instance.BobValidationNormalizer != null)
                    {
                        ProjectManager.Instance.BobValidationNormalizer.Transform(
                            field, tableName, 
                            NormActionPoint.Validation, tmp);
                    }
                }
            }
            // Only visible fields get an error message and lose their confirmation.
            if (field.State != DataState.Ok && pp != null && pp.Visible == true)
            {
                if (xFld != null)
                {
                    xFld.IsConfirmed = false;
                }
                setConfirmedValue(field, "false");
                // A group error is shown as a warning text, every other failure as an error text.
                String statusText = getStatusText(tableName + field.Name, bool.Parse(field.Annotations["groupError"].Value) ? DataState.Warning : DataState.Erroneous, field);
                CustomHelper.SetError(field, statusText);
            }
        }

        /// <summary>
        /// Reading the statustext in the norm file configuration.xml from the "NormField.State"
        /// </summary>
        /// <param name="fldname">The Annotation describe the value for "fldname"</param>
        /// <param name="dst">The Annotation describe the value for "dst"</param>
        /// <returns>Text with the corresponding </returns>
        protected string getStatusText(string fldname, DataState dst, IField fld)
        {
            string stmp = "";
            bool limitReached = (fld.Annotations["limitReached"] != null && fld.Annotations["limitReached"].Value != "false");
            bool hasColumnSum = (fld.Annotations["columnSum"] != null);
            bool hasColumnDiff = (fld.Annotations["columnDiff"] != null);
            bool equationFail = (fld.Annotations["EquationFail"] != null);
            string consString

                = (dst == DataState.Erroneous)//Fehlerfall
                    ? ((fld.Value.Length == 0) ? "StateEmptyText" :
                            ((equationFail ? "StateErrorText" :
                                (hasColumnSum ? "StateColumnSumText" :
                                    (limitReached ? "StateErrorLimitText" : "StateErrorText")))))
                : (dst == DataState.Warning)//Annmerkung
                    ? "StateGroupErrorText" : "StateOkText";

            // The text is looked up first by component name and then by alias, because a changed
            // field may only be found under its alias.
            XmlNode xfn = conf.SelectSingleNode("//component[@name='" + fldname + "']/setting/NormField/" + consString);
            //If starting, fieldname is not recognized if field changed, added Alias-Condition...
            if (xfn == null)
            {
                xfn = conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField/" + consString);
            }
            if (xfn == null)
            {
                // Without a configured text the localized resources are used, first with the
                // field-specific key such as "Field_FehlerMsg" and then with the general key
                // "_FehlerMsg".
                consString = (dst == DataState.Erroneous)
                    ? ((fld.Value.Length == 0) ? "PflichtfeldMsg" :
                            (equationFail ? "EquationFail" :
                                (hasColumnSum ? "ColumnSum" :
                                    (limitReached ? "LimitText" : "FehlerMsg"))))
                : (dst == DataState.Warning)
                    ? "FehlerMsgDef" : "OkMsg";
                stmp = Localization.ResourceManager.GetString(fldname + "_" + consString, displayCi);
                if (stmp == null || stmp.Length == 0)
                {
                    stmp = Localization.ResourceManager.GetString("_" + consString, displayCi);
                }
            }
            else
            {
                stmp = xfn.InnerText;
            }
            // A missing resource gives an empty text rather than null.
            if (stmp == null) stmp = "";
            // The placeholders "{result}" and "{fieldlist}" are filled only for warnings; the
            // angle-bracket placeholders are filled whenever their annotation is present.
            if (dst == DataState.Warning)
            {
                if (fld.Annotations["OkValue"] != null)
                {
                    stmp = stmp.Replace("{result}", fld.Annotations["OkValue"].Value);
                }
                if (fld.Annotations["PresentationLabelList"] != null)
                {
                    stmp = stmp.Replace("{fieldlist}", fld.Annotations["PresentationLabelList"].Value);
                }
            }
            if (equationFail)
            {
                stmp = stmp.Replace("<Unequation>", fld.Annotations["EquationFail"].Value);
                stmp = stmp.Replace("<ErrorsOnFields>", Localization.ResourceManager.GetString("ErrorsOnFields", displayCi));
            }
            if (hasColumnSum)
            {
                stmp = stmp.Replace("<ColumnSum>", fld.Annotations["columnSum"].Value);
            }
            if (hasColumnDiff)
            {
                stmp = stmp.Replace("<ColumnDiff>", fld.Annotations["columnDiff"].Value);
            }
            return stmp;
        }
        /// <summary>
        /// This gives the culture the stored machine values are read in for the legacy import:
        /// en-US for numbers, de-DE for dates, null for other types.
        /// </summary>
        private string getParseCultList(string fldname)
        {
            string cultList = null;
            XmlNode xnf = conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField/NormFormat[@type]");
            if (xnf != null)
            {
                switch (xnf.Attributes["type"].Value)
                {
                    case "Amount":
                    case "Decimal":
                        cultList = "en-US";
                        break;
                    case "Date":
                        cultList = "de-DE";
                        break;
                }
            }
            return cultList;
        }
        /// <summary>
        /// An empty string means the field has no Validation format in the configuration.
        /// </summary>
        protected string getNormFormatType(string fldname)
        {
            string type = "";
            XmlNode xnf = conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation']/NormFormat");
            if (xnf != null)
            {
                type = xnf.Attributes["type"].Value;
            }
            return type;
        }
        /// <summary>
        /// Returns either the culture name from the configuration as a string or the CultureInfo
        /// given, so callers must accept both types.
        /// </summary>
        private object getNormFormatCulture(string fldname, CultureInfo Default)
        {
            Object oncult = "";
            XmlNode xnf = conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation']/NormFormat");
            if (xnf != null && xnf.Attributes["formatCult"] != null)
            {
                oncult = xnf.Attributes["formatCult"].Value;
            }
            else
            {
                oncult = Default;
            }
            return oncult;
        }

        /// <summary>
        /// Two decimal places apply when the configuration sets none.
        /// </summary>
        private int getAmountDecPlaces(string fldname)
        {
            int nk = 2;
            XmlNode xnf = conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation']/NormFormat");
            if (xnf != null && xnf.Attributes["decPlaces"] != null)
            {
                nk = int.Parse(xnf.Attributes["decPlaces"].Value);
            }
            return nk;
        }

        private void loadListFields(Document doc)
        {
            foreach (OutputField outputFieldSource in ProjectManager.Instance.CurrentProject.Project.GetOutputFields(doc.Name))
            {
                // Order number lists are linked to InvoiceOrderNumber and delivery note lists to
                // InvoiceDeliveryNote; entries already read from the configuration are kept.
                ListPOPractice poPr = outputFieldSource.AutomationProperties.Practice as ListPOPractice;
                ListDNPractice dnPr = outputFieldSource.AutomationProperties.Practice as ListDNPractice;
                if (poPr != null || dnPr != null)
                {
                    string headerField = poPr != null ? "InvoiceOrderNumber" : "InvoiceDeliveryNote";
                    trace.WriteFinest("Add Field " + outputFieldSource.Name + " to Listfield activation");
                    if (!ListFieldListe.ContainsKey(outputFieldSource.Name))
                    {
                        ListFieldListe.Add(outputFieldSource.Name, headerField);
                    }
                    if (!ListFieldListeR.ContainsKey(headerField))
                    {
                        ListFieldListeR.Add(headerField, outputFieldSource.Name);
                    }
                }
            }
            ListFieldListeLoaded = true;
        }
        private Dictionary<string, List<string>> RefreshOtherFieldList()
        {
            XmlNodeList xnl = conf.SelectNodes("//component[setting/NormField/CheckColumnSum]");
            Dictionary<string, List<string>> TmpRefreshOtherField = new Dictionary<string, List<string>>();
            if (xnl != null)
            {
                foreach (XmlNode xn in xnl)
                {
                    string _field = xn.Attributes["name"].Value;
                    // The path is relative, so it finds the CheckColumnSum of this component.
                    XmlNode megaSum = xn.SelectSingleNode("setting/NormField/CheckColumnSum");
                    XmlAttribute tableAttr = megaSum.Attributes["table"];
                    string tablename = "";
                    if (tableAttr != null) tablename = tableAttr.Value + "!";
                    // The key is the column name, prefixed with "table!" when a table is given.
                    // Example: table "InvoiceItems", column "ItemAmount" gives
                    // "InvoiceItems!ItemAmount".
                    string columnname = tablename + megaSum.Attributes["column"].Value;
                    if (!TmpRefreshOtherField.ContainsKey(columnname))
                    {
                        List<string> fields = new List<string>();
                        fields.Add(_field);
                        TmpRefreshOtherField.Add(columnname, fields);
                    }
                    else
                    {
                        if (!TmpRefreshOtherField[columnname].Contains(_field))
                        {
                            TmpRefreshOtherField[columnname].Add(_field);
                        }
                    }
                }
            }
            //New: Function-Field References
            xnl = conf.SelectNodes("//component[setting/NormField/Function]");
            if (xnl != null)
            {
                foreach (XmlNode xn in xnl)
                {
                    String parentField = xn.Attributes["name"].Value;
                    if (!String.IsNullOrEmpty(parentField))
                    {
                        // The path is relative, so the Function of this component is read.
                        String formula = xn.SelectSingleNode("setting/NormField/Function").Attributes["function"].Value;
                        formula = formula.Replace("<", "");
                        formula = formula.Replace(">", "");
                        // The formula is split on brackets, "=" and arithmetic signs after "<" and
                        // ">" are dropped, so each remaining part names a field. Example:
                        // "<A>=<B>+<C>" gives A, B and C.
                        foreach (String referencedField in formula.Split(new Char[] { '(', ')', '=', '*', '+', '-', '/' }))
                        {
                            if (referencedField.Length > 0)
                            {
                                // Links are kept both ways: the function field lists its
                                // referenced fields, and each referenced field lists the function
                                // field.
                                if (!TmpRefreshOtherField.ContainsKey(parentField))
                                {
                                    List<string> fields = new List<string>();
                                    fields.Add(parentField);
                                    TmpRefreshOtherField.Add(parentField, fields);
                                }
                                else
                                {
                                    if (!TmpRefreshOtherField[parentField].Contains(referencedField))
                                    {
                                        TmpRefreshOtherField[parentField].Add(referencedField);
                                    }
                                }
                                if (!TmpRefreshOtherField.ContainsKey(referencedField))
                                {
                                    TmpRefreshOtherField.Add(referencedField, new List<string>() { parentField });
                                }
                                else
                                {
                                    if (!TmpRefreshOtherField[referencedField].Contains(parentField))
                                    {
                                        TmpRefreshOtherField[referencedField].Add(parentField);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return TmpRefreshOtherField;
        }
        private Dictionary<string, string> ListFieldType()
        {
            XmlNodeList xn = conf.SelectNodes("//component/setting[@name='ListField']");
            Dictionary<string, string> TheListFieldListe = new Dictionary<string, string>();
            foreach (XmlNode cur in xn)
            {
                XmlAttribute listfield = cur.Attributes["listname"];
                XmlAttribute fieldh = cur.Attributes["header"];
                if (listfield != null)
                {
                    if (fieldh != null)
                    {
                        // Dictionary.Add throws on a duplicate list name, which makes the whole
                        // configuration load fail into its catch.
                        TheListFieldListe.Add(listfield.Value, fieldh.Value);
                    }
                    else
                    {
                        TheListFieldListe.Add(listfield.Value, "");
                    }
                }
            }
            return TheListFieldListe;
        }
        private Dictionary<string, string> ListFieldTypeH()
        {
            XmlNodeList xn = conf.SelectNodes("//component/setting[@name='ListField']");
            Dictionary<string, string> TheListFieldListeR = new Dictionary<string, string>();
            foreach (XmlNode cur in xn)
            {
                XmlAttribute listfield = cur.Attributes["listname"];
                XmlAttribute fieldh = cur.Attributes["header"];
                if (fieldh != null)
                {
                    if (listfield != null)
                    {
                        // Dictionary.Add throws on a duplicate header name here as well.
                        TheListFieldListeR.Add(fieldh.Value, listfield.Value);
                    }
                    else
                    {
                        TheListFieldListeR.Add(fieldh.Value, "");
                    }
                }
            }
            return TheListFieldListeR;
        }

        /// <summary>
        /// A field without a "Confirmed" annotation gets one with "false", so the result is never
        /// null.
        /// </summary>
        protected string getOrInitConfirmedValue(IField fld)
        {
            Annotation conf = fld.Annotations["Confirmed"];
            if (conf == null)
            {
                conf = new Annotation(fld.OwnerDataPool, "Confirmed");
                conf.Value = "false";
                fld.Annotations.Add(conf);
            }
            return conf.Value;
        }
        protected void setConfirmedValue(IField fld, string confVal)
        {
            Annotation conf = fld.Annotations["Confirmed"];
            if (conf == null)
            {
                conf = new Annotation(fld.OwnerDataPool, "Confirmed");
                fld.Annotations.Add(conf);
            }
            conf.Value = confVal;
        }

        /// <summary>
        /// A clone of the field becomes an alternative unless one with the same zone and first
        /// source already exists; fields without sources are never added.
        /// </summary>
        private void addFieldToAlternative(IField field)
        {
            if (field.Sources.Count > 0)
            {
                bool exists = false;
                foreach (Field f in field.Alternatives)
                {
                    if (field.Zone.X == f.Zone.X &&
                        field.Zone.Y == f.Zone.Y &&
                        field.Zone.Width == f.Zone.Width &&
                        field.Zone.Height == f.Zone.Height &&
                        field.Sources[0].Guid == f.Sources[0].Guid)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    IField tmp = (IField)field.Clone();
                    // The clone's own alternatives are cleared so alternatives are not nested.
                    tmp.Alternatives.Clear();
                    field.Alternatives.Add(tmp);
                }
            }
        }
        private void setdbTables()
        {
            // Each referenced transform table is read from the project files first and else from
            // the extraction folder; if neither exists an empty document is stored under that
            // name.
            foreach (var refFile in conf.SelectNodes("//dbTransform/@ref"))
            {
                string fn = ((XmlNode)refFile).Value.ToLower();

                String transformFile = Path.Combine(ProjectManager.Instance.CurrentProject.HomeDirectory, "Recognition\\Invoice\\extraction\\" + fn + ".xml");
                XmlDocument dbt = new XmlDocument();
                if (descr != null && descr.ProjectFiles.ContainsKey(fn + ".xml"))
                {
                    dbt.LoadXml((string)descr.ProjectFiles[fn + ".xml"]);
                }
                else if (System.IO.File.Exists(transformFile))
                {
                    dbt.Load(transformFile);
                }
                // The first transform table with a given name is kept.
                if (!dbTransformTables.ContainsKey(fn))
                {
                    dbTransformTables.Add(fn, dbt);
                }
            }
        }

        private void handleListBoxFields(DataPool pool)
        {
            Lorvidex.Data.BusinessDocument d = null;
            // The business document is found through the first field of the first document that
            // has a business field.
            foreach (Field fld in pool.RootNode.Documents[0].Fields)
            {
                xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(fld);
                if (xFld != null)
                {
                    d = xFld.Parent as Lorvidex.Data.BusinessDocument;
                    if (d != null)
                    {
                        // EXIT !!
                        break;
                    }
                }
            }
            if (d != null)
            {
                foreach (Lorvidex.Data.BusinessField f in d.Fields)
                {
                    Lorvidex.Data.ListBoxBusinessField listBoxField = f as Lorvidex.Data.ListBoxBusinessField;
                    if (listBoxField != null)
                    {
                        listBoxField.OnDocumentClosed();
                    }
                }
            }
        }

        private void ChangehandleListBoxFields(DataPool pool, bool ChangeOrRevert)
        {
            Lorvidex.Data.BusinessDocument d = null;
            foreach (Field fld in pool.RootNode.Documents[0].Fields)
            {
                xFld = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(fld);
                if (xFld != null)
                {
                    d = xFld.Parent as Lorvidex.Data.BusinessDocument;
                    if (d != null)
                    {
                        // EXIT !!
                        break;
                    }
                }
            }
            if (d != null)
            {
                foreach (Lorvidex.Data.BusinessField f in d.Fields)
                {
                    Lorvidex.Data.ListBoxBusinessField listBoxField = f as Lorvidex.Data.ListBoxBusinessField;
                    if (listBoxField != null)
                    {
                        listBoxField.ChangeListBoxStructure(ChangeOrRevert);
                    }
                }
            }
        }


        //Check if MasterInvoice is activated
        protected bool IsFieldExtCustMI(string fldname)
        {
            // A field uses MasterInvoice rules when a Validation_Cust rule exists, or
            // Validation_Conf once the field is confirmed; without a current business field it
            // never does.
            bool back = false;
            if (xFld != null)
            {
                string conf = "Cust";
                if (xFld.IsConfirmed)
                {
                    conf = "Conf";
                }
                XmlNode xnf = null;
                xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation_" + conf + "']/NormFormat");
                if (xnf == null)
                {
                    xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation_" + conf + "']/Norm");
                }
                if (xnf != null)
                {
                    back = true;
                }
            }
            return back;
        }

        //Check if MasterInvoice is activated
        protected bool IsFieldExtCustDI(string fldname)
        {
            bool back = false;
            if (xFld != null)
            {
                string conf = "Cust";
                if (xFld.IsConfirmed)
                {
                    conf = "Conf";
                }
                XmlNode xnf = null;
                xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Display_" + conf + "']/NormFormat");
                if (xnf == null)
                {
                    xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Display_" + conf + "']/Norm");
                }
                if (xnf != null)
                {
                    back = true;
                }
            }
            return back;
        }

        /// <summary>
        /// Returns the named limit attribute of the MasterInvoice rule, or an empty string when
        /// there is no rule or no such attribute.
        /// </summary>
        protected string DateFieldLimitsMI(string fldname, string type)
        {
            string back = "";
            if (xFld != null)
            {
                string conf = "Cust";
                if (xFld.IsConfirmed)
                {
                    conf = "Conf";
                }
                XmlNode xnf = null;
                xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation_" + conf + "']/NormFormat");
                if (xnf == null)
                {
                    xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Validation_" + conf + "']/Norm");
                }

                if (xnf != null && xnf.Attributes[type] != null)
                {
                    back = xnf.Attributes[type].Value;
                }
            }
            return back;
        }
        /// <summary>
        /// Same as DateFieldLimitsMI, but for the Display_Cust or Display_Conf rules.
        /// </summary>
        protected string DateFieldLimitsDI(string fldname, string type)
        {
            string back = "";
            if (xFld != null)
            {
                string conf = "Cust";
                if (xFld.IsConfirmed)
                {
                    conf = "Conf";
                }
                XmlNode xnf = null;
                xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Display_" + conf + "']/NormFormat");
                if (xnf == null)
                {
                    xnf = this.conf.SelectSingleNode("//component[alias[@name='" + fldname + "']]/setting/NormField[@name='Display_" + conf + "']/Norm");
                }

                if (xnf != null && xnf.Attributes[type] != null)
                {
                    back = xnf.Attributes[type].Value;
                }
            }
            return back;
        }

        /// <summary>
        /// Gives -1 for a field that is not in a table row.
        /// </summary>
        protected int GetRowIndex(IField field)
        {
            int index = -1;
            if (field.ParentNode != null)
            {
                if (field.ParentNode.ParentNode != null)
                {
                    if (field.ParentNode.ParentNode is Table)
                    {
                        Table table = (Table)field.ParentNode.ParentNode;
                        TableRow row = (TableRow)field.ParentNode;
                        index = table.Rows.IndexOf(row);
                    }
                }
            }
            return index;
        }

    }
}
