/*
 * Keeps the normalization rules (NormField objects) of one configuration, split into visible rules
 * and hidden rules whose action point is in IvList, plus named translation tables and list field
 * settings. The constructor's product value sets the header display names and the read-only and
 * hidden action points, and products 1 to 3 also load a shared template. Init then reads rules,
 * tables and header components from an XmlDocument, passing each rule through AddNormField and
 * add, which keep the action point, editable and description lists in step. AppendResult writes
 * everything back as XML for saveConfigurationXml and CreateConfigurationXml. Import and export
 * move rules through file dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class NormFieldManager
    {
        /// <summary>
        /// File the configuration was loaded from, taken from the document's BaseURI in Init;
        /// saveConfigurationXml writes only while it is not null.
        /// </summary>
        private string configPath;
        /// <summary>
        /// Product mode from the constructor. Product 0 gets five header names and any other value
        /// three; products 1 to 3 also load the template, and product 2 makes Init skip NormField
        /// nodes.
        /// </summary>
        private int product;
        
        /// <summary>
        /// Static, so shared by all instances: the template path and document last loaded by
        /// Init(string), which lets a repeat load of the same path reuse the parsed document.
        /// </summary>
        private static string lastInitFile;
        private static XmlDocument lastInitXml;
        /// <summary>
        /// Set only by the project-file constructor, from the first Cultures node under the output
        /// channel strategy.
        /// </summary>
        public string Cultures { get; private set; }

        /// <summary>
        /// Uses product 0, which loads no template.
        /// </summary>
        public NormFieldManager() : this(0) { }

        /// <summary>
        /// The display-name tables work in both directions. HeadernameTranslation maps an action
        /// point to a header and headernamesinv maps it back, so both must get matching pairs for
        /// TranslateHeader and ReTranslateHeader to round-trip.
        /// </summary>
        public NormFieldManager(int product)
        {
            this.product = product;
            #region Define Display Names for Steps

            if (product != 0)
            {
                HeadernameTranslation.Add("ExpSAP", "Export");
                HeadernameTranslation.Add("Validation", "Normalize");
                HeadernameTranslation.Add("Display", "Display");
                headernamesinv.Add("Export", "ExpSAP");
                headernamesinv.Add("Normalize", "Validation");
                headernamesinv.Add("Display", "Display");
            }
            else
            {
                HeadernameTranslation.Add("ExpSAP", "Export SAP");
                HeadernameTranslation.Add("ExpVal", "Export Validation");
                HeadernameTranslation.Add("Validation", "Manual Input");
                HeadernameTranslation.Add("Display", "Display");
                HeadernameTranslation.Add("PreInvoiceNorm", "Extraction");
                headernamesinv.Add("Export SAP", "ExpSAP");
                headernamesinv.Add("Export Validation", "ExpVal");
                headernamesinv.Add("Manual Input", "Validation");
                headernamesinv.Add("Display", "Display");
                headernamesinv.Add("Extraction", "PreInvoiceNorm");
            }
            #endregion

            #region Define Readonly-Steps
            // Steps listed here get Ronly set in add; steps in IvList bypass the visible list and
            // go to InvisibleNormFieldList instead.
            string[] readonlyAps = new string[] { "PreInvoiceNorm", "PreVote", "IcVerification", "ExpVal", "ExpSAP", "Validation", "Display" };
            RoList.AddRange(readonlyAps);
            
            string[] hideAps = new string[] { "PreVote", "IcVerification" };
            IvList.AddRange(hideAps);
            #endregion
            

            // Predefined action points in display order; add appends any other step name it meets
            // after these. PreInvoiceNorm_Cust is also marked editable before any rule is added.
            ActionPoints.Add("PreInvoiceNorm_Cust");
            ActionPoints.Add("ExpSAP");
            ActionPoints.Add("ExpSAP_Cust");
            ActionPoints.Add("ExpSAP_Conf");
            ActionPoints.Add("ExpVal");
            ActionPoints.Add("ExpVal_Cust");
            ActionPoints.Add("Validation_Cust");
            ActionPoints.Add("Validation_Conf");
            ActionPoints.Add("Validation");
            ActionPoints.Add("Display_Cust");
            ActionPoints.Add("Display_Conf");
            ActionPoints.Add("Display");
            RwList.Add("PreInvoiceNorm_Cust");

            // Products 1 to 3 start from the template file next to the executing assembly; a
            // missing file throws from XmlDocument.Load. The template's path is not kept as
            // configPath here, so a save does not write the project's rules over the shared
            // template.
            if (product == 1 || product == 2 || product == 3) // Bob
            {
                string bootstrapOptions = Path.Combine(
                                                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                                "pluginsBob", "BobTemplates", "configurationBobTemplate.xml");
                Init(bootstrapOptions);                
                configPath = null;
            }
        }

        /// <summary>
        /// Does not chain to the product constructor, so the header tables and the read-only,
        /// hidden and action point lists start empty. Every step loaded is therefore treated as
        /// editable and visible. The float argument is not read.
        /// </summary>
        public NormFieldManager(string templateFile, float dummy)
        {
            Init(templateFile);
        }

        /// <summary>
        /// icc selects product 0, otherwise product 3, which loads the template before the
        /// project's components are added on top. The project file must hold a Cultures node at the
        /// given path; without one, reading InnerText throws.
        /// </summary>
        public NormFieldManager(string rpjFile, bool icc = false)
            : this(icc ? 0 : 3)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(rpjFile);

            XmlNode cultureNode = doc.SelectSingleNode("/ProjectData/OutputChannels/OutputChannel/Strategy/Cultures");
            this.Cultures = cultureNode.InnerText;

            // Collects the components elements of every output channel in the project, not only
            // the first.
            var normFieldComponentsNodes = doc.SelectNodes("//OutputChannel/NormFieldComponents/components");

            var sourceXmlDoc = new XmlDocument();
            var sourceRootNode = sourceXmlDoc.AppendChild(sourceXmlDoc.CreateElement("root"));
            // The components nodes of every output channel are gathered under one root. Init
            // selects with //, so the extra nesting does not hide them. This document has no
            // BaseURI, so configPath stays null and saveConfigurationXml writes nothing.
            foreach (XmlNode normFieldComponentsNode in normFieldComponentsNodes)
            {
                sourceRootNode.AppendChild(sourceXmlDoc.ImportNode(normFieldComponentsNode, true));
            }
            Init(sourceXmlDoc);
        }


        /// <summary>
        /// Uses the same product choice as the project-file constructor, but the rules come
        /// straight from the given document. If that document was loaded from a file, its BaseURI
        /// becomes configPath.
        /// </summary>
        public NormFieldManager(XmlDocument normComponents, bool icc = false)
            : this(icc ? 0 : 3)
        {
            Init(normComponents);
        }
        /// <summary>
        /// Disposes every rule in both lists and empties all lists and dictionaries. The product
        /// mode stays, so Init can fill the manager again, but the header tables and the read-only
        /// and hidden lists are gone.
        /// </summary>
        public void Dispose()
        {
            if (NormFieldList != null)
            {
                foreach (NormField norm in NormFieldList)
                {
                    norm.Dispose();
                }
                NormFieldList.Clear();
            }
            if (InvisibleNormFieldList != null)
            {
                foreach (NormField norm in InvisibleNormFieldList)
                {
                    norm.Dispose();
                }
                InvisibleNormFieldList.Clear();
            }
            this.ActionPoints.Clear();
            this.RoList.Clear();
            this.RwList.Clear();
            this.IvList.Clear();
            this.DsList.Clear();
            this.HeadernameTranslation.Clear();
            this.headernamesinv.Clear();
            this.ListFieldList.Clear();
            this.TranslationTables.Clear();
            ConfigHeader = null;
            configPath = null;
        }

        /// <summary>
        /// The normalization Actionpoints as listed within Pulser
        /// </summary>
        public List<string> ActionPoints { get; } = new List<string>();

        /// <summary>
        /// Contains all norm fields
        /// </summary>
        public List<NormField> NormFieldList { get; } = new List<NormField>();

        /// <summary>
        /// List of InvisibleNormFields (like rules for an icc)
        /// </summary>
        public List<NormField> InvisibleNormFieldList { get; } = new List<NormField>();

        /// <summary>
        /// Dictionary with translations of the action points to Header names for normalization result table / XPST and the display names for the UI
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> HeadernameTranslation { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Dictionary with translations of the actions Description names for the normalization result table / XPST and the display names for the UI
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> headernamesinv = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Actionpoints, which should be readonly
        /// </summary>
        public List<string> RoList { get; } = new List<string>();

        /// <summary>
        /// Actionpoints, which are hidden on the UI, but which exist in the pulser file
        /// </summary>
        public List<string> IvList { get; } = new List<string>();

        /// <summary>
        /// Actionpoints, which are editable
        /// </summary>
        public List<string> RwList { get; } = new List<string>();

        /// <summary>
        /// Descriptions of all added NormFields
        /// </summary>
        public List<string> DsList { get; } = new List<string>();
        #region --------------- TranslationTables ---------------

        /// <summary>
        /// Keyed by table name. Init lowercases names and keeps the first table seen per name,
        /// while CreateNewTranlationTable and RenameTranslationTable use the name exactly as given.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, XmlDocument> TranslationTables { get; private set; } = new System.Collections.Generic.Dictionary<string, XmlDocument>();


        #endregion



        /// <summary>
        /// Maps a list field's listname attribute to its header attribute; each Init replaces it
        /// rather than merging into it.
        /// </summary>
        public Dictionary<string, string> ListFieldList { get; private set; } = new System.Collections.Generic.Dictionary<string, string>();



        /// <summary>
        /// Initialisiert ein AddListMember->NORM-ManagerObjekt. Kann eine Konfigurationsdatei implizit initialisieren
        /// </summary>
        /// <param name="templateFile">Initialisiert die Steps aus einer Konfigurationsdatei</param>
        private void Init(string templateFile)
        {
            // Reparses only when the path differs from the last one; an identical path reuses the
            // cached document object instead of reading the file again.
            if (templateFile != lastInitFile)
            {
                lastInitXml = new XmlDocument();
                lastInitXml.Load(templateFile);
            }

            // Init(XmlDocument) clears both static cache fields, so the document reference is held
            // here and the cache is restored after the call.
            XmlDocument xdoc = lastInitXml;

            Init(lastInitXml);
            lastInitFile = templateFile;
            lastInitXml = xdoc;
        }


        /// <summary>
        /// Each call adds to what is already loaded. Rules are merged through AddNormField and
        /// tables keep their first version, but ConfigHeader and ListFieldList are replaced.
        /// configPath changes only when the document has a BaseURI. A null config is treated as an
        /// empty components element.
        /// </summary>
        public void Init(XmlDocument config)
        {
            lastInitFile = null;
            lastInitXml = null;
            if (config == null)
            {
                config = new XmlDocument();
                config.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><components></components>");
            }

            XmlNodeList nds;

            // BaseURI is set when the document was loaded from a file or URI. Documents built in
            // memory or with LoadXml leave it empty, and configPath then keeps its previous value.
            if (!string.IsNullOrEmpty(config.BaseURI))
            {
                Uri uri = new System.Uri(config.BaseURI);
                configPath = uri.LocalPath;
            }
            // These header components are not rules; they are kept only so saveConfigurationXml
            // can copy them into the file it writes.
            this.ConfigHeader = config.SelectNodes("//component[@name='Application' or @name='CheckExport' or @name='FormatExport']");

            nds = config.SelectNodes("//components/tables/Translation");
            if (nds != null && nds.Count > 0)
            {
                for (int i = 0; i < nds.Count; i++)
                {
                    XmlNode nd = nds[i];
                    // Every Translation element must carry a name attribute. Its lowercased form
                    // is the key, which is why NormStep.SetTranslationTable falls back to a
                    // lowercase lookup. Each table is copied into its own document.
                    string key = nd.Attributes["name"].Value.ToLower();
                    if (!TranslationTables.ContainsKey(key))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(nd.OuterXml);
                        TranslationTables.Add(key, doc);
                    }
                }
            }

            // Product 2 loads tables and header components but no rules.
            if (this.product != 2)
            {
                var xmlNodeList = config.SelectNodes("//NormField");
                foreach (XmlNode nd in xmlNodeList)
                {
                    // AddNormField merges into an existing equal rule instead of adding a second
                    // one. Loading the template and then a project holding the same rule therefore
                    // leaves one rule, with the candidate's field names added to it.
                    NormField nf = new NormField(nd);

                    AddNormField(nf);

                }
            }
            #region --------------- ActionPoint-Namen ---------------            
            
            ListFieldList = ListFieldType(config);
            #endregion
        }

        /// <summary>
        /// Reads each direct component child as a rule and adds it through add, not AddNormField. A
        /// rule equal to an existing one is therefore added a second time, with the next index.
        /// </summary>
        public void AddRange(XmlNode xmlComponents)
        {
            if (xmlComponents != null)
            {
                foreach (XmlNode xmlNormField in xmlComponents.SelectNodes("component"))
                {
                    this.add(new NormField(xmlNormField));
                }
            }
        }


        /// <summary>
        /// Fügt eine NormField hinzu
        /// </summary>
        /// <param name="ndField"></param>
        public void add(XmlNode ndField)
        {
            NormField nnf = new NormField(ndField);
            this.add(nnf);
        }

        /// <summary>
        /// Fügt eine NormField hinzu
        /// </summary>
        /// <param name="nnf"></param>
        public void add(NormField nnf)
        {

            // Hidden steps go to InvisibleNormFieldList with no index, no owner and no entry in
            // the action point, read-only or description lists.
            if (this.IvList.Contains(nnf.StepName))
            {
                this.InvisibleNormFieldList.Add(nnf);
                return;
            }

            if (!this.ActionPoints.Contains(nnf.StepName))
            {
                this.ActionPoints.Add(nnf.StepName);
            }

            // The index is one more than the highest index among visible rules of the same step,
            // so indices start at 0 and are assigned per step. With Validation rules at 0 and 1,
            // the next one gets 2.
            int maxind = -1;
            // Read-only steps mark the rule read-only. Any other step becomes editable, so a step
            // name not seen before ends up in RwList.
            if (this.RoList.Contains(nnf.StepName))
            {
                nnf.Ronly = true;
            }
            else if (!this.RwList.Contains(nnf.StepName))
            {
                this.RwList.Add(nnf.StepName);
            }
            foreach (NormField pnf in this.NormFieldList)
            {
                if (pnf.StepName == nnf.StepName)
                {
                    if (pnf.Index > maxind)
                    {
                        maxind = pnf.Index;
                    }
                }
            }
            nnf.Index = maxind + 1;
            this.NormFieldList.Add(nnf);
            // Sets the rule's back reference to this manager; a rule added to a second manager
            // then points to that one.
            nnf.normFields = this;
            // DsList keeps each description once, in order of first appearance.
            if (!this.DsList.Contains(nnf.Description))
            {
                this.DsList.Add(nnf.Description);
            }
        }

        /// <summary>
        /// Anzahl der "NormFields" / "Prüfungen"
        /// </summary>
        public int Count
        {
            // Counts visible rules only; hidden ones in InvisibleNormFieldList are not included.
            get
            {
                return this.NormFieldList.Count;
            }
        }

        #region ---------------- Translationen für Action-Name zu displayNames und Headernamen --------------------
        /// <summary>
        /// Returns the Header-Name from ACtionpoint-Name
        /// </summary>
        /// <param name="actionpointName"></param>
        /// <returns></returns>
        public string TranslateHeader(string actionpointName)
        {

            // Tries the exact name, then the name without _Conf, then without _Cust, and appends
            // the removed suffix to the translated header. With product 0, ExpSAP_Cust becomes
            // Export SAP_Cust; a name matching nothing is returned unchanged.
            if (this.HeadernameTranslation.ContainsKey(actionpointName)) return this.HeadernameTranslation[actionpointName];
            else
            {
                string name = actionpointName.Replace("_Conf", "");
                if (this.HeadernameTranslation.ContainsKey(name)) return this.HeadernameTranslation[name] + "_Conf";
                else
                {
                    name = actionpointName.Replace("_Cust", "");
                    if (this.HeadernameTranslation.ContainsKey(name)) return this.HeadernameTranslation[name] + "_Cust";
                    else return actionpointName;
                }
            }
        }
        /// <summary>
        /// Returns the Actionpoint-Name from Header-Name
        /// </summary>
        /// <param name="headerName"></param>
        /// <returns></returns>
        public string ReTranslateHeader(string headerName)
        {
            // Inverse of TranslateHeader, using the same suffix order. Export SAP_Cust fails both
            // the exact and the _Conf lookups; then Export SAP is found and ExpSAP_Cust is
            // returned.
            string name = headerName.Replace("_Conf", "");
            if (this.headernamesinv.ContainsKey(headerName)) return this.headernamesinv[headerName];
            else
            {
                if (this.headernamesinv.ContainsKey(name)) return this.headernamesinv[name] + "_Conf";
                else
                {
                    name = headerName.Replace("_Cust", "");
                    if (this.headernamesinv.ContainsKey(name)) return this.headernamesinv[name] + "_Cust";
                    else return headerName;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a list of all NormFields that use this fieldname
        /// </summary>
        /// <param name="fName">Fieldname to return NormFields for</param>
        /// <returns>List of all NormFields that use this fieldname</returns>
        public List<NormField> GetStepListByFieldname(string fName)
        {
            // Searches visible rules only, in list order.
            List<NormField> ret = new List<NormField>();
            foreach (var norm in this.NormFieldList)
            {
                if (norm.Contains(fName))
                {
                    ret.Add(norm);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns all NormFields for a specific Actionpoint/StepXml-Node
        /// </summary>
        /// <param name="aName">StepXml-Name</param>
        /// <returns>List of all NormFields for the given Actionpoint/StepXml-Node</returns>
        public List<NormField> GetStepListByActionpoint(string aName) 
        {
            // Returns at most one rule per description; any later visible rule with the same step
            // and description is left out.
            List<NormField> ret = new List<NormField>();
            List<string> aretDs = new List<string>();
            
            foreach (var norm in this.NormFieldList)
            {
                if (norm.StepName == aName && !aretDs.Contains(norm.Description))
                {
                    aretDs.Add(norm.Description);
                    ret.Add(norm);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns all NormFields for a specific Sequence/StepXml-Node
        /// </summary>
        /// <param name="aName">StepXml-Name</param>
        /// <returns>List of all NormFields for the given Sequence</returns>
        public System.Collections.Generic.Dictionary<NormField, System.Collections.Generic.List<int>> GetStepListBySequenceName(string aName)
        {
            // Maps each rule, visible or hidden, that has at least one step of that sequence to
            // the positions of those steps in its NormSteps. A rule whose steps 0 and 2 are
            // dbTransform gets the list [0, 2].
            System.Collections.Generic.Dictionary<NormField, System.Collections.Generic.List<int>> ret = new System.Collections.Generic.Dictionary<NormField, System.Collections.Generic.List<int>>();
            foreach (NormField norm in this.NormFieldList)
            {
                bool newFlag = true;
                foreach (NormStep normstep in norm.NormSteps)
                {
                    if (normstep.Sequence == aName)                    
                    {
                        if (newFlag)
                        {
                            // NormStep does not override Equals, so IndexOf compares by reference
                            // and yields the position of this step object.
                            ret.Add(norm, new System.Collections.Generic.List<int>() { norm.NormSteps.IndexOf(normstep) });
                            newFlag = false;
                        }
                        else
                        {
                            ret[norm].Add(norm.NormSteps.IndexOf(normstep));
                        }                        
                    }
                }
            }
            // Hidden rules are included, so GetRuleListByTranslationTable and
            // RenameTranslationTable also reach table references inside them.
            foreach (NormField norm in this.InvisibleNormFieldList)
            {
                bool newFlag = true;
                foreach (NormStep normstep in norm.NormSteps)
                {
                    if (normstep.Sequence == aName)
                    {
                        if (newFlag)
                        {
                            ret.Add(norm, new System.Collections.Generic.List<int>() { norm.NormSteps.IndexOf(normstep) });
                            newFlag = false;
                        }
                        else
                        {
                            ret[norm].Add(norm.NormSteps.IndexOf(normstep));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Gibt ein NormField zurück oder null
        /// </summary>
        public NormField GetNormFieldByStepName(string stepname, string descr)
        {
            // Visible rules are searched first, then hidden ones; the first rule matching both
            // step name and description wins.
            NormField retnf = null;
            foreach (NormField nnf in this.NormFieldList)
            {
                if (nnf.StepName == stepname && nnf.Description == descr)
                {
                    retnf = nnf;
                    break;
                }
            }
            if (retnf == null)
            {
                foreach (NormField nnf in this.InvisibleNormFieldList)
                {
                    if (nnf.StepName == stepname && nnf.Description == descr)
                    {
                        retnf = nnf;
                        break;
                    }
                }
            }
            return retnf;
        }

        /// <summary>
        /// Adds a NormField to NormFieldList, if no NormField with same Stepname and Description already exists, else fieldNames are added to the existing
        /// </summary>
        /// <param name="candidate"></param>
        /// <returns>true if no matching NormField exists</returns>
        public bool AddNormField(NormField candidate)
        {
            // Only the visible list is compared, using NormField.Equals. On the first equal rule,
            // the candidate's field names are added to it, and the result is true if any Add call
            // returned true. The candidate itself is then dropped. With no equal rule, the
            // candidate goes through add and true is returned.
            bool res = false;
            foreach (NormField nf in NormFieldList)
            {
                if (nf.Equals(candidate))
                {
                    foreach (string fieldName in candidate.FieldNames)
                    {
                        res |= nf.Add(fieldName);
                    }
                    return res;
                }
            }
            this.add(candidate);
            return true;
        }


        /// <summary>
        /// Gibt ein NormField zurück oder null
        /// </summary>
        public NormField GetNormFieldByDescription(string descr)
        {
            // Searches visible rules only and returns the first with exactly that description, or
            // null.
            NormField retnf = null;
            foreach (NormField nnf in this.NormFieldList)
            {
                if (nnf.Description == descr)
                {
                    retnf = nnf;
                    break;
                }
            }
            return retnf;
        }
        /// <summary>
        /// Gibt ein NormField zurück oder null
        /// </summary>
        public NormField GetNormFieldByStepName(string stepname,int index)
        {
            // add numbers rules per step, so step name plus index normally picks out one visible
            // rule.
            NormField retnf = null;
            foreach (NormField nnf in this.NormFieldList)
            {
                if (nnf.StepName == stepname && nnf.Index == index)
                {
                    retnf = nnf;
                    break;
                }
            }
            return retnf;
        }
        /// <summary>
        /// Returns a NormField for given Fieldname(header) and Actionpoint
        /// </summary>
        /// <param name="fieldname">Fieldname (equals Header in resulting Normalisation XPST like EF, or Beowolf like 02.TMPL1#Invoicenumber)</param>
        /// <param name="actionpoint">Actionpoint to search for. This Actionpoint usually results in a Header in the resulting TID Table (like NH_CPK010dN)</param>
        /// <returns></returns>
        public NormField GetNormField(string fieldname, string actionpoint)
        {
            // Returns the first visible rule of that action point that contains the field name, or
            // null; SwitchAmountToChecksumRule calls it repeatedly until none is left.
            foreach (NormField nnf in this.NormFieldList)
            {
                if (nnf.StepName == actionpoint)
                {
                    if (nnf.Contains(fieldname))
                    {
                        return nnf;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Gibt alle Prüfregelnamen zurück, die die gegebene Tabelle benutzen
        /// </summary>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public string[] GetRuleListByTranslationTable(string tablename)
        {
            // Each dbTransform step must have a ref parameter, or the ParameterList indexer
            // throws. The match is case-sensitive, and a rule's description is added once per
            // matching step, so it can appear more than once.
            List<string> retList = new List<string>();

            foreach (var norm in GetStepListBySequenceName("dbTransform"))
            {
                foreach (int stepIndex in norm.Value)
                {
                    if (norm.Key.NormSteps[stepIndex].ParameterList["ref"] == tablename)
                    {
                        retList.Add(norm.Key.Description);
                    }
                }
            }            
            return retList.ToArray();
        }

        /// <summary>
        /// Gibt eine Prüfregel zurück
        /// </summary>
        public NormField this[int i]
        {
            // Indexes the visible list; an index out of range throws ArgumentOutOfRangeException.
            get
            {
                return NormFieldList[i];
            }
        }

        /// <summary>
        /// Appends hidden rules first, then visible ones, then a tables element holding every
        /// translation table. All nodes are created in rootnode's owner document, and visible rules
        /// whose ResultNode is null are left out.
        /// </summary>
        public void AppendResult(XmlNode rootnode)
        {
            foreach (NormField nf in InvisibleNormFieldList)
            {
                rootnode.AppendChild(nf.ResultNode(rootnode.OwnerDocument));
            }
            foreach (NormField nf in NormFieldList)
            {
                XmlNode nd = nf.ResultNode(rootnode.OwnerDocument);
                if (nd != null) rootnode.AppendChild(nd);
            }
            // The tables element is looked up relative to rootnode; when it is absent, a new
            // tables child is appended after the rules.
            XmlNode tablenode = rootnode.SelectSingleNode("components/tables");
            if (tablenode == null)
            {
                tablenode = rootnode.AppendChild(rootnode.OwnerDocument.CreateElement("tables"));
            }
            foreach (XmlDocument xmldoc in this.TranslationTables.Values)
            {
                // Only tables whose root is Translation, alternatives or currencies are written; a
                // document with any other root is skipped.
                XmlNode virtnode = xmldoc.SelectSingleNode("/Translation");
                if (virtnode == null)
                {
                    virtnode = xmldoc.SelectSingleNode("/alternatives");
                    if (virtnode == null)
                    {
                        virtnode = xmldoc.SelectSingleNode("/currencies");
                    }
                }
                if (virtnode != null)
                {
                    XmlNode cachenode = rootnode.OwnerDocument.ImportNode(virtnode, true);
                    tablenode.AppendChild(cachenode);
                }
            }
        }

        /// <summary>
        /// Creates a new translation table
        /// </summary>
        /// <returns></returns>
        public string CreateNewTranlationTable()
        {
            // Tries NewTable1, NewTable2 and so on, rescanning all keys after each increase until
            // the name is free. With NewTable1 and NewTable2 present, it returns NewTable3.
            int i = 1;
            string maintabel = "NewTable";
            string tn = maintabel + i.ToString();
            bool valflag = false;
            while (!valflag)
            {
                valflag = true;
                foreach (string key in this.TranslationTables.Keys)
                {
                    if (key == tn)
                    {
                        valflag = false;
                        i++;
                        tn = maintabel + i.ToString();
                        break;
                    }
                }
            }
            XmlDocument xDoc = new XmlDocument();
            // The new table starts empty and holds its name in the root's name attribute, which
            // RenameTranslationTable later updates.
            xDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><Translation name=\"" + tn + "\"></Translation>");
            TranslationTables.Add(tn, xDoc);
            return tn;
        }

        #region Configurationfile

        /// <summary>
        /// Nodes of the Application, CheckExport and FormatExport components from the last Init;
        /// null before Init runs and after Dispose.
        /// </summary>
        private XmlNodeList ConfigHeader
        {
            get;
            set;
        }


        /// <summary>
        /// save the current configuration in xml-file
        /// </summary>
        /// <param name="parseCultureList">The culture list to store in the application settings</param>
        public void saveConfigurationXml(string parseCultureList)
        {
            // Without a configPath, nothing is written and no error is raised.
            if (configPath != null)
            {
                XmlDocument xdoc = new XmlDocument();
                XmlNodeList nl = this.ConfigHeader;
                xdoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><components></components>");
                XmlNode root = xdoc.SelectSingleNode("/components");
                if (nl != null)
                {
                    foreach (XmlNode nd in nl)
                    {
                        // Header components are copied in first, so they come before the rules and
                        // tables that AppendResult adds.
                        XmlNode n = xdoc.ImportNode(nd.Clone(), true);
                        root.AppendChild(n);
                    }
                }

                #region set culturelist

                // A null list leaves any culture setting in the copied header unchanged. When no
                // ParseCultureList element exists, one is created under a new setting element of
                // the Application component. That component must then exist, or AppendChild is
                // called on null and throws.
                if (parseCultureList != null)
                {
                    XmlNode node = xdoc.SelectSingleNode("//component[@name='Application']/setting/ParseCultureList");
                    if (node == null)
                    {
                        node = xdoc.SelectSingleNode("//component[@name='Application']");
                        XmlElement setting = xdoc.CreateElement("setting");
                        XmlElement cl = xdoc.CreateElement("ParseCultureList");
                        cl.InnerText = parseCultureList;
                        setting.AppendChild(cl);
                        node.AppendChild(setting);
                    }
                    else
                    {
                        node.InnerText = parseCultureList;
                    }
                }

                #endregion

                AppendResult(root);

                // FileMode.Create replaces any existing file entirely with the rebuilt document.
                using (FileStream sw = new FileStream(configPath, FileMode.Create))
                {
                    XmlWriterSettings wsets = new XmlWriterSettings();
                    wsets.Indent = true;
                    XmlWriter writer = XmlWriter.Create(sw, wsets);
                    xdoc.WriteTo(writer);
                    writer.Flush();
                }
            }
        }
        /// <summary>
        /// create new configuration
        /// </summary>
        /// <returns></returns>
        public XmlDocument CreateConfigurationXml()
        {
            // Builds the same components document as saveConfigurationXml, but without header
            // components or a culture list, and without touching any file.
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><components></components>");
            XmlNode root = xdoc.SelectSingleNode("/components");

            AppendResult(root);

            return xdoc;
        }


        #endregion


        /// <summary>
        /// Does nothing unless oldname is an exact key. newname must not already be a key, because
        /// Dictionary.Add throws, and the table's root must be a Translation element. Afterwards
        /// every dbTransform step, visible or hidden, whose ref equals oldname is pointed at
        /// newname and has its Parameter string rebuilt.
        /// </summary>
        public void RenameTranslationTable(string oldname, string newname)
        {
            if (this.TranslationTables.ContainsKey(oldname))
            {
                //change translationtable-name
                XmlDocument xD = this.TranslationTables[oldname];
                xD.SelectSingleNode("/Translation").Attributes["name"].Value = newname;
                this.TranslationTables.Add(newname, xD);
                this.TranslationTables.Remove(oldname);
                
                //change normstep-reference
                foreach (var norm in GetStepListBySequenceName("dbTransform"))
                {
                    foreach (int stepIndex in norm.Value)
                    {
                        NormStep thisnormstep = norm.Key.NormSteps[stepIndex];
                        if (thisnormstep.ParameterList["ref"] == oldname)
                        {
                            thisnormstep.ParameterList["ref"] = newname;
                            thisnormstep.RefreshParameterByParamerList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the selected Normfields as xml-file
        /// </summary>
        public bool ExportNormfields(List<NormField> normfields)
        {
            // An empty selection only shows a warning and returns false; a cancelled dialog also
            // returns false.
            if (normfields.Count == 0)
            {
                MessageBox.Show("Please select at least one rule", "Export Rules", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            SaveFileDialog fDia = new SaveFileDialog
            {
                InitialDirectory = Properties.Settings.Default.OpenFilePath,
                Filter = Properties.Settings.Default.OpenFileFilter,
                FilterIndex = Properties.Settings.Default.OpenFileFilterIndex
            };

            if (fDia.ShowDialog() == DialogResult.OK)
            {
                // The selected rules go into a fresh product 0 manager whose configPath is the
                // chosen file, so the written file holds just those rules, with no header
                // components or translation tables. add also sets each rule's back reference to
                // this temporary manager.
                NormFieldManager nm = new NormFieldManager();
                foreach (NormField nf in normfields)
                {
                    nm.add(nf);
                }
                nm.configPath = fDia.FileName;                
                nm.saveConfigurationXml(null);
                                
                // The filter index and folder are remembered only after a successful save.
                Properties.Settings.Default.OpenFileFilterIndex = fDia.FilterIndex;
                Properties.Settings.Default.OpenFilePath = Path.GetDirectoryName(fDia.FileName);
                Properties.Settings.Default.Save();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Import xml file with normalisation rules
        /// </summary>
        public void ImportNormfields()
        {
            OpenFileDialog fDia = new OpenFileDialog();
            fDia.Multiselect = true;
            fDia.InitialDirectory = Properties.Settings.Default.OpenFilePath;
            fDia.Filter = Properties.Settings.Default.OpenFileFilter;         
            fDia.FilterIndex = Properties.Settings.Default.OpenFileFilterIndex;
            fDia.CheckFileExists = true;
            
            // Files are read into a separate product 0 manager, so rules that are equal across the
            // chosen files are merged there before any reach this manager.
            NormFieldManager nm = new NormFieldManager(0);

            if (fDia.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in fDia.FileNames)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileName);
                    nm.Init(doc);
                }
                foreach (NormField nf in nm.NormFieldList)
                {
                    // Imported rules arrive here without field names, so those have to be assigned
                    // again.
                    nf.ClearFieldNames();
                    // Finds a free description by trying Name, Name(1), Name(2) and so on against
                    // this manager's visible rules. If Name and Name(1) exist, the loop ends with
                    // i at 3 and the rule is renamed Name(2); if Name is free, i stays 1 and the
                    // name is kept.
                    int i = 1;
                    NormField nfm = GetNormFieldByDescription(nf.Description);
                    while (nfm != null)
                    {
                        nfm = GetNormFieldByDescription(nf.Description + string.Format("({0})", i));
                        i++;
                    }
                    // A step name without an underscore gets _Cust, so Validation becomes
                    // Validation_Cust, which is not in RoList and is editable again.
                    if (!nf.StepName.Contains('_'))
                    {
                        nf.StepName += "_Cust";
                        nf.Ronly = false;
                    }
                    if (i > 1)
                    {
                        nf.Description += string.Format("({0})", i-1);
                    }
                    // Goes through add, not AddNormField, so the rule is appended without any
                    // merge.
                    this.add(nf);
                }
            }
        }

        #region --------------- ListFieldTypes --------------

        private Dictionary<string, string> ListFieldType(XmlDocument conf)
        {
            // Only setting elements named ListField directly under a component count. Entries
            // lacking listname or header are skipped, and a repeated listname makes Dictionary.Add
            // throw.
            XmlNodeList settingnodes = conf.SelectNodes("//component/setting[@name='ListField']");
            Dictionary<string, string> retList = new Dictionary<string, string>();
            foreach (XmlNode xn in settingnodes)
            {
                XmlAttribute listname = xn.Attributes["listname"];
                XmlAttribute header = xn.Attributes["header"];
                if (listname != null && header != null)
                {
                    retList.Add(listname.Value, header.Value);
                }
            }
            return retList;
        }
        #endregion

        #region --------------- MI-Fields --------------
        /// <summary>
        /// Removes header from every visible Validation rule, repeating the lookup until no rule
        /// contains it. It then adds header to the rule described MI_Amount_CheckColumn, which must
        /// exist among the visible rules, or Add is called on null.
        /// </summary>
        public void SwitchAmountToChecksumRule(string header, string tablecolumn)
        {
            NormField nf = null;
            do
            {
                nf = GetNormField(header, NormActionPoint.Validation.ToString());
                if (nf != null)
                {
                    nf.Remove(header);
                }
            }
            while (nf != null);

            nf = GetNormFieldByDescription("MI_Amount_CheckColumn");
            nf.Add(header);
        }

        #endregion


        /// <summary>
        /// Only visible rules are searched, so hidden rules keep the field name.
        /// </summary>
        public void RemoveFieldnameFromNormFields(string fieldName)
        {
            foreach (var normField in GetStepListByFieldname(fieldName))
            {
                normField.Remove(fieldName);
            }
        }
    }
}
