using System;
using System.Collections;
using System.Collections.Generic;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Specialized;
using System.Xml.Xsl;
using System.Data.SqlClient;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using System.IO;
using DalmeVia.Common;
using ProjectBaseBCC;

namespace InvoiceCENTER.Modules.Transformers
{
    /// <summary>
    /// Functionality of IcNorm module:
    ///     Several finalizing functions will be checked step by step (e.g. a formatting string will be transposed into a Boolean type value).
    ///     These steps are controlled by the DM, thus none of changes will be checked within the module in a hard-coded way.
    ///     In the RE pipeline model an IcNorm module will be used 5 times:
    ///         third in sequence defining the data (step=VoteData)
    ///         fourth in sequence defining the controlling data (step=VoteControl)
    ///         sixth in sequence defining the unassigned risk vector (step=VoteControlEntry),
    ///         eighth in sequence defining the pre-vote (step=PreVote)
    ///         fourteenth in sequence defining the export type (step=ExportType)
    /// </summary>

    [ComponentDescription("IcNorm", "Transformer", "Norm, check status, format field subtree.", "Lorvidex Document Technologies")]
    [ComponentSettings(typeof(IcNormSettings))]
    [ComponentDesigner(typeof(IcNormParam))]
    public class IcNorm : BaseTransformer, IConfigurable2<IcNormSettings>, IDisposable
    {
        public IcNorm()
        {
        }

        public IcNorm(Dictionary<string, string> ProjectFiles)
        {
            projectFiles = ProjectFiles;
        }

        #region fields
        private string SitemapPath;
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcNorm));
        private bool isInit = false;
        private string VendorsTable, RecipientsTable, PositionsTable;
        private SqlConnection DBconnection;
        private bool WorkWithoutDB = false;
        private InvoiceDocumentTypeStrategy invoiceParameter;
        private NormFieldManager nfm;
        private BobFieldRuleTransform IcNormTransformer;
        private string configuration;
        private IcNormSettings settings;
        private Project RDA_project;

        private Dictionary<string, string> projectFiles = new Dictionary<string, string>();

        #endregion

        /// Interface functions
        #region Configurable

        public void Configure(IcNormSettings settings)
        {
            this.settings = settings;
        }

        #endregion Configurable

        private void lazyInit(XmlDocument data)
        {
            DataPool pool = new DataPool(data);
            // The pool is built before the init guard, so it is created on every call even when
            // initialization is already done.
            if (isInit)
            {
                return;
            }

            string ProjectFolder = Path.GetDirectoryName(((IDescriptor)Descriptor).Sitemap.BasePath);
            string ProjectFullName = Path.GetFileName(ProjectFolder);
            // Drops the last six characters of the project folder name, so the folder name is
            // expected to end in a six-character suffix; a name shorter than six characters makes
            // Substring throw.
            string ProjectName = ProjectFullName.Substring(0, ProjectFullName.Length - 6);
            RDA_project = new Project(new ProjectDescriptor(ProjectName, ProjectFolder));

            // Only the first output channel is read, and its strategy must be an
            // InvoiceDocumentTypeStrategy or the cast throws; the culture list for the norming
            // object below comes from the same channel.
            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;
            string NameConfigration = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(RDA_project.Descriptor.RecognitionSitemapFileName), "Invoice"), "extraction"), "configuration.xml");
            XmlDocument NamConfigDocument = new XmlDocument();
            NamConfigDocument.Load(NameConfigration);

            //CREATION OF A NORMING RULES FILE
            nfm = new NormFieldManager(NamConfigDocument, true);
            nfm.ActionPoints.Add(NormActionPoint.TransformOutput.ToString()); //ExportType 

            // non standard ActionPoints:
            nfm.ActionPoints.Add(NormActionPoint.VoteData.ToString()); //VoteData 
            nfm.ActionPoints.Add(NormActionPoint.PreVote.ToString()); //PreVote 

            //CREATION OF A NORMING OBJECT
            IcNormTransformer = new BobFieldRuleTransform(nfm, RDA_project.OutputChannels[0].Strategy.Cultures, null);

            //Database connection for PO_MATCHING check
            VendorsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetVendorsTableName(RDA_project.Descriptor);
            RecipientsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetRecipientsTableName(RDA_project.Descriptor);
            PositionsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetPositionsTableName(RDA_project.Descriptor);
            // An empty server name switches the module to work without a database; order-number
            // checks then get the positions table but no connection.
            if (ProjectManager.Instance.DatabaseConnectionNoCheck.Server != string.Empty)
                DBconnection = ProjectManager.Instance.DatabaseConnection.SqlConnection;
            else
                WorkWithoutDB = true;

            // initialize inbuilt default settings
            configuration = Path.Combine(processor.Sitemap.BasePath, "Invoice\\extraction\\configuration.xml");

            // Path.Combine never returns an empty string here, so the first branch only traces
            // when the combined path is null or empty.
            if (string.IsNullOrEmpty(configuration))
                trace.WriteFine("No context info for configuration.xml");
            else
                trace.WriteFine("Path configuration.xml: " + configuration);

            // Set only after every step above succeeds, so an exception during setup leaves the
            // flag false and the whole setup runs again on the next document.
            isInit = true;
        }

        /// <summary>
        /// Errors and warnings are traced the same way; neither stops the pipeline.
        /// </summary>
        private static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            string msg = "Schema validation problem line " + e.Exception.LineNumber.ToString()
                + " pos " + e.Exception.LinePosition.ToString()
                + ": " + e.Exception.Message;

            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    trace.WriteFine(msg);
                    break;
                case XmlSeverityType.Warning:
                    trace.WriteFine(msg);
                    break;
                default:
                    break;
            }
        }

        //### Transformer: operation ###

        /// <summary> Norming function
        /// </summary>
        /// <returns> XML document created from the client architecture
        /// </returns>   	   
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            trace.WriteFine("@mes@ in IcNorm");
            lazyInit(data);

            ISitemap sm = this.processor.Sitemap;
            SitemapPath = sm.BasePath;
            XmlDocument transformedData = data;

            foreach (IcNormSetting elem in settings.Norming_Steps)
            {
                string ParamStep = elem.Step;
                string ParamSelection = elem.Selection;
                string ParamFile = elem.File;
                // An empty file entry in a step falls back to the configuration.xml path built
                // during initialization.
                if (ParamFile == "") ParamFile = configuration;
                // The document is passed by reference because an XSLT step returns a new document;
                // the next step must work on that result, so steps run strictly in configured
                // order.
                normingStep(ref transformedData, ParamStep, ParamSelection, ref ParamFile, invoiceParameter.CheckOrderNumberAgainstDownload, ((CacheBase)processor.Cache).CacheDirectory, Name);
            }
            trace.WriteFine("@mes@ out IcNorm");
            return transformedData;
        }

        /// <summary> Norming step management function
        /// </summary>
        /// <param name="transformedData">the norming step is executed on this structure</param>
        /// <param name="step">a norming step from the DM sequencing file (e.g. PreVote)</param>
        /// <param name="selection">defines the node to norm (e.g. .//FIELD[data/normstatus/invalid])</param>
        /// <param name="file">norming constraints in configuration.xml or a XSLT</param>
        /// <param name="DBcheckOrder">enable PO_MATCHING checks</param>	   
        public void normingStep(ref XmlDocument transformedData, string step, string selection, ref string file, bool DBcheckOrder, string poolFilePath, string ModulName)
        {
            normingStep(ref transformedData, step, selection, ref file, DBcheckOrder);
            // The intermediate dump is written only with finer tracing enabled and a rooted cache
            // directory; file names are built from the module name and the step file name, so
            // repeated steps with the same file overwrite each other's dump.
            if (!string.IsNullOrEmpty(poolFilePath) && Path.IsPathRooted(poolFilePath) && trace.IsFinerEnabled)
            {
                string fn = Path.Combine(poolFilePath, "__" + ModulName + "_" + Path.GetFileNameWithoutExtension(file) + "_.xml");
                transformedData.Save(fn);
            }
        }

        public void normingStep(ref XmlDocument transformedData, string step, string selection, ref string file, bool DBcheckOrder, string poolFilePath)
        {
            normingStep(ref transformedData, step, selection, ref file, DBcheckOrder);
            if (!string.IsNullOrEmpty(poolFilePath) && Path.IsPathRooted(poolFilePath) && trace.IsFinerEnabled)
            {
                string fn = Path.Combine(poolFilePath, "__normingStep_" + Path.GetFileNameWithoutExtension(file) + "_.xml");
                transformedData.Save(fn);
            }
        }

        public void normingStep(ref XmlDocument transformedData, string step, string selection, ref string file, bool DBcheckOrder)
        {
            trace.WriteFine("stepXX " + step + ", selection " + selection + ", file " + file);

            // decide which file type we will normalize with
            if (Regex.IsMatch(file, @"\.xsl$"))
            {
                transformedData = normingStepXSL(transformedData, step, selection, file);
            }
            else if (Regex.IsMatch(file, @"\.xsd$"))
            {
                // remainder of first schema validation attempt
                XmlSchemaSet schemas = new XmlSchemaSet();
                // Relative schema paths are resolved against the sitemap base path captured in
                // transform.
                if (!Path.IsPathRooted(file))
                    file = Path.Combine(SitemapPath, file);
                schemas.Add(null, file);
                transformedData.Schemas.Add(schemas);
                ValidationEventHandler eventHandler = new ValidationEventHandler(IcNorm.ValidationEventHandler);
                // Validation problems are only traced by the handler, so an invalid document is
                // passed on unchanged and processing continues.
                transformedData.Validate(eventHandler);
            }
            else
            {
                normingStepXML(transformedData, step, selection, file, DBcheckOrder);
            }
        }

        /// <summary> a XSLT based normalizer
        /// </summary>
        /// <param name="data">XmlDocument to be normed</param>
        /// <param name="step">a norming step from the DM sequencing file (e.g. PreVote)</param>
        /// <param name="NodesToNorm">not used</param>
        /// <param name="xslFilePath">XSLT file path</param>
        /// <returns> XmlDocument normed</returns>
        public XmlDocument normingStepXSL(XmlDocument data, string step, string NodesToNorm, string xslFilePath)
        {
            XmlElement root = data.DocumentElement;

            XslCompiledTransform transformer = new XslCompiledTransform();

            if (!Path.IsPathRooted(xslFilePath))
                xslFilePath = Path.Combine(SitemapPath, xslFilePath);

            XmlUrlResolver resolver = new XmlUrlResolver();
            resolver.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // Enables the document() function but disables embedded script in the stylesheet.
            XsltSettings settings = new XsltSettings(true, false);
            string fileName = Path.GetFileName(xslFilePath).ToLower();
            // A stylesheet supplied in the constructor's project file map, keyed by lower-case
            // file name, takes precedence over the file on disk.
            if (projectFiles.ContainsKey(fileName))
            {
                XmlReader reader = XmlReader.Create(new StringReader(projectFiles[fileName]));
                transformer.Load(reader, settings, resolver);
            }
            else
                transformer.Load(xslFilePath, settings, resolver);

            XsltArgumentList arguments = new XsltArgumentList();
            // The stylesheet receives the current step name as the ActionPoint parameter, so one
            // stylesheet can serve several steps.
            arguments.AddParam("ActionPoint", "", step);

            XmlDocument NormedXmlDocument = new XmlDocument();

            using (XmlWriter writer = NormedXmlDocument.CreateNavigator().AppendChild())
            {
                // Only the document element is transformed, and the output goes into a fresh
                // document, so the input document is left untouched.
                transformer.Transform(new XmlNodeReader(root), arguments, writer);                
            }
            return NormedXmlDocument;
        }

        /// <summary> a XML based normalizer
        /// </summary>
        /// <param name="data">XmlDocument to be normed</param>
        /// <param name="step">a norming step from the DM sequencing file (e.g. PreVote)</param>
        /// <param name="NodesToNorm">defines XmlDocument node to be normed</param>
        /// <param name="configuration">norming constraints</param>
        /// <param name="DBcheckOrder">enable PO_MATCHING checks</param>
        public void normingStepXML(XmlDocument data, string step, string NodesToNorm, string configuration, bool DBcheckOrder)
        {
            //platzieren fuer Schleifen - Beschleunigung
            RootNode rootNode = new DataPool(data).RootNode;
            ListDictionary extraInfo = new ListDictionary();

            //in der Norm fields die Normierungsregeln in einem nfm Objekt zusammenfassen
            if (IcNormTransformer == null)
            {
                XmlDocument configurationDocument = new XmlDocument();
                string fileName = Path.GetFileName(configuration).ToLower();
                if (projectFiles != null && projectFiles.ContainsKey(fileName))
                    configurationDocument.LoadXml(projectFiles[fileName]);
                else
                    configurationDocument.Load(configuration);
                XmlNode parseCultureList = configurationDocument.SelectSingleNode("components/component/setting/ParseCultureList");

                //CREATION OF A NORMING RULES FILE
                nfm = new NormFieldManager(configurationDocument, true);
                nfm.ActionPoints.Add(NormActionPoint.TransformOutput.ToString()); //ExportType 

                // non standard ActionPoints:
                nfm.ActionPoints.Add(NormActionPoint.VoteData.ToString()); //VoteData 
                nfm.ActionPoints.Add(NormActionPoint.PreVote.ToString()); //PreVote 

                //CREATION OF A NORMING OBJECT
                IcNormTransformer = new BobFieldRuleTransform(nfm, parseCultureList.InnerText, /*defaultCultureInfo*/ null);
            }

            //transfer of extraInfo information
            NormActionPoint analyzeStep = (NormActionPoint)Enum.Parse(typeof(NormActionPoint), step);

            // selection of the nodes to normalize
            DataNodeCollection nodes = rootNode.SelectNodes(NodesToNorm) as DataNodeCollection;
            extraInfo["step"] = step;

            // pass in extraInfo[fieldName] = Hashtable with InvoiceDate Practice
            if (RDA_project != null) // avoid objection during module test
                foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
                {
                    InvoiceDatePractice idp = of.AutomationProperties.Practice as InvoiceDatePractice;
                    if (idp != null)
                    {
                        Hashtable datePractice = new Hashtable();
                        datePractice["Name"] = ((Practice)idp).Name;
                        datePractice["UpperRelative"] = idp.UpperRelative;
                        datePractice["LowerRelative"] = idp.LowerRelative;
                        datePractice["DateUpperLimit"] = idp.DateUpperLimit;
                        datePractice["DaysUpperLimit"] = idp.DaysUpperLimit;
                        datePractice["DateLowerLimit"] = idp.DateLowerLimit;
                        datePractice["DaysLowerLimit"] = idp.DaysLowerLimit;
                        // Date limits are keyed by output field name, next to the fixed keys such
                        // as "step", so a field named like one of those keys would overwrite it.
                        extraInfo[of.Name] = datePractice;
                    }
                }

            if (DBcheckOrder)
            {
                // The connection is only added when a database is configured; the positions table
                // name is passed either way.
                if (!WorkWithoutDB)
                    extraInfo["InvoiceOrderNumberDB"] = DBconnection;
                extraInfo["PositionsTable"] = PositionsTable;
            }
            //norm the nodes
            foreach (DataNode n in nodes)
            {
                // At PreVote, InvoiceDate is excluded for every node not produced by "DrabeTix
                // ART"; the key is reset for each node so the exclusion never carries over to the
                // next node.
                if ((string)extraInfo["step"] == "PreVote" && n.GetAttribute("producer") != "DrabeTix ART")
                {
                    extraInfo["ExcludeFields"] = "InvoiceDate";
                }
                else
                {
                    extraInfo["ExcludeFields"] = "";
                }

                trace.WriteFine("IcNorm " + n.Name + " selection " + extraInfo["step"]);
                // Each selected node must be a Document, or the cast throws.
                IcNormTransformer.Transform((Document)n, analyzeStep, extraInfo, true);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Only drops references; the database connection is not closed here.
        /// </summary>
        public void Dispose()
        {
            SitemapPath = null;
            VendorsTable = null;
            RecipientsTable = null;
            PositionsTable = null;
            DBconnection = null;
            invoiceParameter = null;
            configuration = null;
            settings = null;
        }

        #endregion IDisposable Members


    }
}
