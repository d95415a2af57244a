/*
 * Normalizes and validates document fields using an XML configuration in which each component
 * lists, per named step, a sequence of transformation and check elements. A constructor or a Load
 * method reads the configuration and applies its culture lists to a NormOps helper. The Transform
 * overloads then pick the fields configured for the step named in the argument dictionary and run
 * TransformFromConf on each. TransformFromConf looks up the step sequence in static lookup tables
 * built from the configuration and runs its elements in document order, with Or and Set acting as
 * fallback points, updating the field's value, state and annotations. The tables are static, so
 * all instances share them, and they are rebuilt whenever the hash of the configuration text
 * differs from the one seen last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CymeVio;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Xml;
using System.IO;
using System.Data;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;
using System.Data.SqlClient;
namespace InvoiceCENTER.Data
{
    public class IcFieldConfXXXTransform : IcFieldTransform
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcFieldConfXXXTransform));

        /// <summary>
        /// Maps lowercase file names to XML text. LoadXml(dictionary, path) reads the configuration
        /// from it, and dbTransform checks it before loading a translation file from disk.
        /// </summary>
        public Dictionary<string, string> ProjectFiles { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by "componentName@step" and holding the NormField element whose children form that
        /// step's sequence. Standard entries are filled first and _Cust entries then overwrite
        /// them. Being static, it is shared by all instances and replaced by PrepareSequenceTables.
        /// </summary>
        static Hashtable SequenceTab = null;
        /// <summary>
        /// Uses the same key format as SequenceTab but holds only _Conf sequences; it is consulted
        /// when the field carries a Confirmed annotation with value "true".
        /// </summary>
        static Hashtable SequenceTab_Conf = null;
        /// <summary>
        /// Maps a step name (a NormField name without _Conf or _Cust) to a Hashtable whose keys are
        /// the component names and aliases configured for it. The values are always null, so the
        /// inner table acts as a set.
        /// </summary>
        static Hashtable FieldsInConfNodesInclCustConf = null;
        /// <summary>
        /// Hash of the configuration text that the static tables were last built from.
        /// </summary>
        static int hs;

        NormOps m_Norm;
        /// <summary>
        /// The loaded configuration; its InnerXml is hashed to decide whether the static tables
        /// must be rebuilt.
        /// </summary>
        XmlDocument conft;
        /// <summary>
        /// Read only by TransformSingleFieldForStep; the other entry points take the step from the
        /// argument dictionary.
        /// </summary>
        string step;
        ListDictionary normTypes = new ListDictionary();

        /// <summary>
        /// Leaves the configuration empty; Load or LoadXml must be called before transforming,
        /// otherwise every step finds an empty configuration.
        /// </summary>
        public IcFieldConfXXXTransform()
            : base()
        {
            this.init();
        }

        /// <summary>
        /// The step given here is used only by TransformSingleFieldForStep; Transform calls take
        /// their step from fldArg.
        /// </summary>
        public IcFieldConfXXXTransform(string pTrnFilePath, string step)
            : base()
        {
            this.step = step;
            this.init();

            this.Load(pTrnFilePath);
        }

        public IcFieldConfXXXTransform(XmlDocument doc, String step)
            : base()
        {
            this.step = step;
            this.init();

            this.LoadXml(doc.InnerXml);
        }

        /// <summary>
        /// Applies the passed culture list to Date, Amount and Decimal first, then loads the XML
        /// straight into conft instead of going through LoadXml. As a result, CultureLists in the
        /// document are not applied and the passed list stays in effect.
        /// </summary>
        public IcFieldConfXXXTransform(XmlDocument doc, string step, string parseCultureList) : base()
        {
            this.step = step;
            this.init();
            this.init(parseCultureList);

            this.conft.LoadXml(doc.InnerXml);
        }

        /// <summary>
        /// Must run before any Load, since the Load methods use conft and m_Norm, and init(string)
        /// reads normTypes.
        /// </summary>
        private void init()
        {
            m_Norm = new NormOps();
            conft = new XmlDocument();

            normTypes["Date"] = m_Norm.DateType;
            normTypes["Amount"] = m_Norm.AmountType;
            normTypes["Decimal"] = m_Norm.DecimalType;
            normTypes["NonNegative"] = m_Norm.NonNegativeType;
        }

        /// <summary>
        /// Stores the path, which dbTransform later uses to derive translation file names, then
        /// loads the document and applies its CultureLists.
        /// </summary>
        public override void Load(string pTrnFilePath)
        {
            this.TrnFilePath = pTrnFilePath;

            this.conft.Load(this.TrnFilePath);
            init(this.conft);
        }

        /// <summary>
        /// Loads configuration text and applies its CultureLists; TrnFilePath keeps whatever value
        /// it had before.
        /// </summary>
        public override void LoadXml(string xml)
        {
            this.conft.LoadXml(xml);
            init(this.conft);
        }

        /// <summary>
        /// The file name is lowercased with a fixed culture so that it matches the keys of
        /// projectFiles; a missing key makes the dictionary indexer throw KeyNotFoundException.
        /// TrnFilePath is stored as well because dbTransform derives translation file names from
        /// it.
        /// </summary>
        public void LoadXml(Dictionary<string, string> projectFiles, string pTrnFilePath)
        {
            this.TrnFilePath = pTrnFilePath;
            ProjectFiles = projectFiles;

            string fileName = System.IO.Path.GetFileName(this.TrnFilePath).ToLower(CultureInfo.GetCultureInfo("en-US"));
            this.conft.LoadXml(projectFiles[fileName]);

            init(this.conft);
        }

        /// <summary>
        /// Gives Date, Amount and Decimal the same parse culture list; NonNegative keeps whatever
        /// NormOps had.
        /// </summary>
        private void init(string parseCultureList)
        {
            m_Norm.setCultureList((Int32)normTypes["Date"], parseCultureList);
            m_Norm.setCultureList((Int32)normTypes["Amount"], parseCultureList);
            m_Norm.setCultureList((Int32)normTypes["Decimal"], parseCultureList);
        }


        private void init(XmlDocument confDoc)
        {
            XmlNode cultureListSec = confDoc.SelectSingleNode("//component[@name='Application']/setting/CultureLists");

            if(cultureListSec != null)
            {
                XmlNodeList cultureListNodeLst = cultureListSec.SelectNodes("./CultureList");

                foreach(XmlNode cultureListNode in cultureListNodeLst)
                {
                    trace.WriteFine(cultureListNode.SelectSingleNode("@type").Value + ": " + cultureListNode.SelectSingleNode("text()").Value);
                    m_Norm.setCultureList((Int32)normTypes[cultureListNode.SelectSingleNode("@type").Value], cultureListNode.SelectSingleNode("text()").Value);
                }
            }
        }

        #region "Transform-Functions" 
        /// <summary>
        /// Runs with an empty table-name prefix, so configured names must match the field name
        /// alone.
        /// </summary>
        public override void Transform(Field inField, ListDictionary fldArg)
        {
            this.Transform(inField, fldArg, "");

        }

        /// <summary>
        /// Skips the configured-name filter of the three-argument Transform. Every field in the
        /// collection goes through TransformSingleField, and the sequence is chosen from the "step"
        /// entry of fldArg.
        /// </summary>
        public override void Transform(DataNodeCollection inFieldColl, ListDictionary fldArg)
        {
            foreach (Field field in inFieldColl)
            {
                TransformSingleField(field, fldArg, "");
            }
        }


        public static DataState stateDS2DM_legacy(string DSstate)
        {
            switch (Convert.ToInt32(DSstate))
            {
                case 0:
                    return DataState.UNKNOWN;
                case 1:
                    return DataState.Valid;
                case 2:
                    return DataState.None;
                case 4:
                    return DataState.DIRTY;
                case 8:
                    return DataState.ILLEGAL;
                case 16:
                    return DataState.Confirmed;
                default:
                    return DataState.UNKNOWN;
            }

        }

        /// <summary>
        /// When normDelete is "true" and the field is already ILLEGAL, the sequence runs on a clone
        /// that is reset to Valid; the original value is cleared only if the clone still ends
        /// ILLEGAL. The clone's normalized value is discarded either way, and the original keeps
        /// its ILLEGAL state. Without normDelete the sequence runs directly on the field, and an
        /// ILLEGAL field is then left alone unless its sequence starts with Or or Set.
        /// </summary>
        private void TransformSingleField(Field inField, ListDictionary fldArg, string TableName)
        {
            if (inField.State == DataState.ILLEGAL && fldArg != null && fldArg.Contains("normDelete")
                && ((string)fldArg["normDelete"]) == "true")
            { //IC-602: In case of norm3 conf, if field norm fails remove field
                Field tmpInField = (Field)inField.Clone();
                tmpInField.State = DataState.Valid;
                TransformFromConf(tmpInField, fldArg, TableName, null);
                if (tmpInField.State == DataState.ILLEGAL)
                {
                    inField.Value = "";
                }
            }
            else
            {
                TransformFromConf(inField, fldArg, TableName, null);
            }
        }

        public void TransformSingleFieldInConf(Field inField, ListDictionary fldArg, string TableName)
        {
            TransformFromConf(inField, fldArg, TableName, null);
        }

        /// <summary>
        /// Uses the step given to the constructor and no table prefix. Because fldArg holds only
        /// "step", steps that read other keys (document, format, limits, database refs) use their
        /// defaults or only trace.
        /// </summary>
        public void TransformSingleFieldForStep(Field inField) 
        {
            ListDictionary fld = new ListDictionary();
            fld["step"] = step;
            TransformFromConf(inField, fld, null, null);
        }



        /// <summary>
        /// Resolves the step from fldArg, or uses an empty step if it is absent, then dispatches. A
        /// Document runs every configured field of that step, while a plain Field runs only if its
        /// table-prefixed name is configured for the step. Runtime type names are compared exactly,
        /// so instances of other types are not transformed.
        /// </summary>
        public override void Transform(Field inField, ListDictionary fldArg, string TableName)
        {
            string step = "";

            if (fldArg != null)
            {
                if (fldArg.Contains("step"))
                {
                    step = (string)fldArg["step"];
                }
            }

            // Builds or refreshes the static tables before FieldsInConfNodesInclCustConf is read.
            // A step with no NormField entries yields null, and nothing is transformed.
            PrepareSequenceTables();

            Hashtable FieldsInConfNode = (Hashtable)FieldsInConfNodesInclCustConf[step];

            if (FieldsInConfNode != null)
            {
                if (inField.GetType().Name == "Document")
                {

                    // Configured names are the table name plus the field name for table cells (a
                    // column Amount in table InvoiceItems is listed as "InvoiceItemsAmount") and
                    // the bare name for header fields. ExcludeFields is a comma-separated list of
                    // such names; fldArg must be non-null here because Contains is called on it
                    // directly.
                    foreach (string NodeVal in FieldsInConfNode.Keys)
                    {
                        if (fldArg.Contains("ExcludeFields") && ((string)fldArg["ExcludeFields"]).Split(',').Contains(NodeVal))
                        {
                            continue;
                        }
                        // Stays true only if no non-empty table cell matched the name. In that
                        // case the name is tried as a top-level field, and finally as the document
                        // itself.
                        bool FieldProcessed = true;

                        // loop through fields
                        DataNodeCollection SelNodes = inField.SelectNodes("./*[@baseType='tableType']/*/*[@baseType='fieldType' and @state!='Empty' and concat(name(../..),name()) ='" + NodeVal + "']");

                        foreach (Field selField in SelNodes)
                        {
                            string TName = selField.ParentNode.ParentNode.Name;

                            TransformSingleField(selField, fldArg, TName);
                            FieldProcessed = false;
                        }

                        if (FieldProcessed)
                        {
                            // Only a non-empty top-level field with exactly this name is taken; it
                            // is transformed with the caller's TableName as prefix.
                            Field selField = (Field)inField.SelectSingleNode("./" + NodeVal + "[@baseType='fieldType' and @state!='Empty']");

                            if (selField == null)
                            {
                                // The document itself is transformed only if its prefixed name is
                                // configured and its state is not None.
                                if (TableName + inField.Name == NodeVal && inField.State != DataState.None)
                                { //IC-602: In case of norm3 conf, this fixes the problem of applying transformation to previous output when "dirty" norming value of original field

                                    selField = inField;
                                }
                            }
                            if (selField != null)
                            {
                                TransformSingleField(selField, fldArg, TableName);
                            }
                        }
                    }
                }
                else if ((FieldsInConfNode.ContainsKey((String)(TableName + inField.Name)) && inField.GetType().Name == "Field"
                    && inField.State != DataState.None))
                { //IC-602: In case of norm3 conf, this fixes the problem of applying transformation to previous output when "dirty" norming value of original field
                    // Reached only when the exact runtime type is Field, the table-prefixed name
                    // is configured for the step, and the state is not None.
                    TransformSingleField(inField, fldArg, TableName);
                }
            }
        }

        /// <summary>
        /// The key is table name + field name + "@" + step, for example "InvoiceItemsAmount@Check".
        /// A field annotated Confirmed="true" uses the _Conf sequence when one exists and otherwise
        /// falls back to the standard or customer sequence. Null means no sequence, and
        /// TransformFromConf then only traces.
        /// </summary>
        private XmlNode getParamSectionFromTab(Field inField, String TableName, String step)
        {
            PrepareSequenceTables();

            string key = TableName + inField.Name + "@" + step;

            Annotation anno = inField.Annotations["Confirmed"];
            if (anno != null && anno.Value == "true" && SequenceTab_Conf.ContainsKey(key))
            {
                return (XmlNode)SequenceTab_Conf[key];
            }
            if (SequenceTab.ContainsKey(key))
            {
                return (XmlNode)SequenceTab[key];
            }
            return null;
        }

        /// <summary>
        /// Hashes conft.InnerXml with string.GetHashCode and rebuilds all three static tables when
        /// none exist yet or the hash differs from the last call. Because both the tables and the
        /// hash are static, a call from an instance with different configuration text replaces the
        /// tables for every instance.
        /// </summary>
        private void PrepareSequenceTables()
        {
            int hash_code = conft.InnerXml.GetHashCode();

            if (SequenceTab == null || (hash_code!=hs))
            {
                SequenceTab = new Hashtable();
                SequenceTab_Conf = new Hashtable();

                FieldsInConfNodesInclCustConf = new Hashtable();

                // Each NormField's @name is a step; the component's @name and every alias @name
                // two levels up are the field names registered for it. The _Conf and _Cust
                // suffixes are stripped, so "Check_Cust" and "Check" both register under step
                // "Check". Empty names are skipped.
                foreach (XmlNode keyEle in conft.SelectNodes("//component/setting/NormField"))
                {
                    string norField = keyEle.SelectSingleNode("@name").Value;
                    norField = Regex.Replace(norField, "^(.*)(_Conf|_Cust)$", "$1");
                    foreach (XmlNode keyName in keyEle.SelectNodes("(../../@name)|(../../alias/@name)"))
                    {
                        if (keyName.Value != "")
                        {
                            if (FieldsInConfNodesInclCustConf[norField] == null)
                            {
                                FieldsInConfNodesInclCustConf[norField] = new Hashtable();
                            }

                            Hashtable norFields = (Hashtable)FieldsInConfNodesInclCustConf[norField];

                            norFields[keyName.Value] = null;
                            FieldsInConfNodesInclCustConf[norField] = norFields;
                        }
                    }
                }


                // Process Conf Steps
                var stepsSeq = conft.SelectNodes("//component/setting/NormField[contains(@name,'_Conf')]");

                // Order matters here. _Conf sequences go to their own table, and standard
                // sequences fill SequenceTab keeping the first one found per key. _Cust sequences
                // are added last with overwrite, so a customer sequence replaces the standard one
                // for the same field and step.
                GenerateStepSeqTable(stepsSeq, SequenceTab_Conf, false);

                // Process standard Steps
                stepsSeq = conft.SelectNodes("//component/setting/NormField[not(contains(@name,'_Conf')) and not(contains(@name,'_Cust'))]");

                GenerateStepSeqTable(stepsSeq, SequenceTab, false);

                // Process Cust Steps
                stepsSeq = conft.SelectNodes("//component/setting/NormField[contains(@name,'_Cust')]");

                GenerateStepSeqTable(stepsSeq, SequenceTab, true);
            }

            hs = hash_code;
        }

        /// <summary>
        /// Registers each NormField element under "name@step" for the component name and for each
        /// alias. Without overwrite, the first element seen for a key is kept when several
        /// NormField elements map to the same key.
        /// </summary>
        private static void GenerateStepSeqTable(XmlNodeList StepSeqs, Hashtable Table, bool overwrite)
        {
            foreach (XmlNode norFieldele in StepSeqs)
            {
                string norfield = norFieldele.SelectSingleNode("@name").Value;
                norfield = Regex.Replace(norfield, "^(.*)(_Conf|_Cust)$", "$1");
                foreach (XmlNode keyName in norFieldele.SelectNodes("(../../@name)|(../../alias/@name)"))
                {
                    if (overwrite || !Table.ContainsKey(keyName.Value + "@" + norfield))
                    {
                        Table[keyName.Value + "@" + norfield] = norFieldele;
                    }
                }
            }
        }


        private void TransformFromConf(Field inField, ListDictionary fldArg, String TableName, XmlNode normFieldType)
        {
            // Empty values skip all steps: they become ILLEGAL when the field has a NotNull
            // annotation and Valid otherwise.
            if (String.IsNullOrEmpty(inField.Value))
            {
                inField.State = (inField.Annotations["NotNull"] != null) ? DataState.ILLEGAL : DataState.Valid;
                return;
            }

            CultureInfo ci;
            string sNormedString = "";
            DataState StateDS = DataState.UNKNOWN;

            string step = "";
            // fldArg may be null at this point, but the steps that call fldArg.Contains directly
            // (CheckColumnSum, Norm, NormFormat, Function and the date limit lookups) need it
            // non-null.
            if (fldArg != null && fldArg.Contains("step"))
            {
                step = (string)fldArg["step"];
            }

            // Parameter-Sektion bestimmen
            XmlNode paramSec = getParamSectionFromTab(inField, TableName, step);

            string iF;
            // The trace preview is cut to 50 characters plus "....."; shorter values get "<" to
            // close the ">" written before them.
            if (inField.Value.Length > 50)
            {
                iF = inField.Value.Substring(0, 50) + ".....";
            }
            else
            {
                iF = inField.Value + "<";
            }

            trace.WriteFiner( ((paramSec == null) ? "- conf. " : "@ conf. ") + step + " " + inField.Name + " "
                + ((normFieldType != null) ? normFieldType.Value : "")
                + "Value >" + iF + " " + inField.State.ToString());

            if (paramSec != null)
            {
                // Zur Normalisierung ggf. transformieren
                XmlNodeList paramSubSectionList =  paramSec.SelectNodes("./*");

                /* Bei einem Fehler:
                 * Schaue bis zum ersten "Or" oder "Set" im conf. File.
                 * Falls kein "Or" und "Set" vorhanden ist, fertig.
                 * - ist ein "set" vorhanden, setze Status wie in der Anweisung vorgegeben und fahre nach dem set im Ablauf fort 
                 * - ist ein "or" vorhanden, fahre danach im Ablauf nach dem "Or" fort.*/
                bool processData = true, errorField, okField, idxorSet;
                string formatCultureName = "";
                // Set by a NormFormat step and read by later CheckColumnSum and Function steps in
                // the same run; without a preceding NormFormat it stays empty. Example of the flow
                // below: for the sequence Norm, Or, Regex, a successful Norm ends the run at Or,
                // while a failed Norm leaves the value unchanged and Regex runs on it.
                foreach (XmlNode paramSubSec  in paramSubSectionList)
                {
                    errorField = inField.State == DataState.ILLEGAL;
                    okField = inField.State == DataState.Valid;
                    idxorSet = paramSubSec.Name == "Or" || paramSubSec.Name == "Set";

                    // On the first step only, an ILLEGAL field returns at once unless that step is
                    // Or or Set.
                    if (processData && errorField && !idxorSet)
                    {
                        return;
                    }

                    // A field whose state is neither ILLEGAL nor Valid stops at the first Or or
                    // Set it reaches.
                    if (!(errorField | okField) && idxorSet)
                    {
                        return;
                    }
                    // ILLEGAL fields skip every step except Or and Set. At an Or or Set they are
                    // reset to Valid and processing resumes there, while a Valid field stops, so
                    // Or and Set mark the end of a successful alternative.
                    if (!errorField || idxorSet)
                    {
                        if (errorField && idxorSet)
                        {
                            inField.State = DataState.Valid;
                        }
                        if (okField && !idxorSet)
                        {
                            inField.State = DataState.Valid;
                        }

                        if (okField && idxorSet)
                        {
                            return;
                        }

                        trace.WriteFiner("to norm: " + inField.Value);
                        
                        int limitFlag = 0;

                        switch (paramSubSec.Name) // Transformier-Steps
                        {
                            // @delcchar is a comma-separated list of decimal character codes; for
                            // example, "32,45" removes every space and hyphen. A non-numeric entry
                            // makes int.Parse throw. This step does not change the state.
                            case "DelCChar":
                                {
                                    XmlNode deleteChars = paramSubSec.SelectSingleNode("@delcchar");

                                    if (deleteChars == null)
                                    {
                                        break;
                                    }

                                    List<char> charsToDel = new List<char>();
                                    string[] charsAL = deleteChars.Value.Split(',');

                                    for (int i = 0; i < charsAL.Length; i++)
                                    {
                                        String charStr = charsAL[i];

                                        charsToDel.Add((char)int.Parse(charStr));
                                    }

                                    String inString = inField.Value;

                                    StringBuilder strRes = new StringBuilder();
                                    for (int j = 0; j < inString.Length; j++)
                                    {
                                        if (!charsToDel.Contains(inString[j]))
                                        {
                                            strRes.Append(inString[j]);
                                        }
                                    }


                                    inField.Value = strRes.ToString();

                                    break;
                                }
                            // Only a marker; the reset and stop checks above have already acted on
                            // it.
                            case "Or":
                                {
                                    trace.WriteFiner("  Or");
                                }
                                break;
                            // Reached only by fields that were ILLEGAL, since Valid fields and
                            // fields in other states stop at Set. It assigns the coded state: "8"
                            // makes the field ILLEGAL again, so the next steps are skipped until
                            // the following Or or Set, while "1" keeps it Valid.
                            case "Set":
                                {
                                    XmlNode assString = paramSubSec.SelectSingleNode("@state");

                                    if (assString == null)
                                    {
                                        break;
                                    }

                                    inField.State = stateDS2DM_legacy(assString.Value);

                                    trace.WriteFiner("  Set state" + inField.State.ToString());
                                }
                                break;
                            // Passes a 1-based start (default 1) and a length, by default the rest
                            // of the value, to NormOps.translateSubstring along with the @from and
                            // @to strings. A five-character value with no @start gives start 1 and
                            // length 5. The step is skipped when @from or @to is missing.
                            case "TransChars":
                                {
                                    XmlNode from = paramSubSec.SelectSingleNode("@from");
                                    XmlNode to = paramSubSec.SelectSingleNode("@to");
                                    XmlNode start = paramSubSec.SelectSingleNode("@start");
                                    XmlNode length = paramSubSec.SelectSingleNode("@length");

                                    int iStart = 1;
                                    if (start != null)
                                    {
                                        iStart = Convert.ToInt32(start.Value);
                                    }

                                    int iLength = inField.Value.Length - iStart + 1;
                                    if (length != null)
                                    {
                                        iLength = length.Value.Length;
                                    }


                                    if (from == null || to == null)
                                    {
                                        break;
                                    }

                                    inField.Value = m_Norm.translateSubstring(inField.Value, from.Value, to.Value, iStart, iLength);
                                    trace.WriteFiner("  translate " + inField.Value + " " + from.Value + " " + to.Value + "   " + iStart.ToString() + " " + iLength.ToString());
                                }
                                break;
                            // Checks the field against column @column of a table through
                            // BobFieldRuleTransform.checksumcolumn; the table defaults to
                            // InvoiceItems and the tolerance to 0, also when @tol does not parse.
                            // The document comes from fldArg["document"] or the field's parent
                            // document. If neither the document nor the table is found, the result
                            // stays true and the field becomes Valid.
                            case "CheckColumnSum":
                                {
                                    string tableName = "InvoiceItems";
                                    XmlNode tableNode = paramSubSec.SelectSingleNode("@table");
                                    if (tableNode != null)
                                    {
                                        tableName = tableNode.Value;
                                    }

                                    decimal allowedTolerance = 0.0m;
                                    XmlNode toleranceNode = paramSubSec.SelectSingleNode("@tol");
                                    if (toleranceNode != null)
                                    {
                                        decimal.TryParse(toleranceNode.Value, out allowedTolerance);
                                    }

                                    XmlNode column = paramSubSec.SelectSingleNode("@column");
                                    if (column == null)
                                    {
                                        break;
                                    }

                                    bool cs = true;
                                    Document doc;
                                    if (fldArg.Contains("document"))
                                    {
                                        doc = (Document)fldArg["document"];
                                    }
                                    else
                                    {
                                        doc = inField.ParentDocument;
                                    }

                                    if (doc != null)
                                    {
                                        Table table = doc.Fields[tableName] as Table;
                                        if (table != null)
                                        {
                                            cs = BobFieldRuleTransform.checksumcolumn(inField, table, column.Value, formatCultureName, allowedTolerance);
                                        }
                                    }

                                    inField.State = cs ? DataState.Valid : DataState.ILLEGAL;
                                    trace.WriteFiner("  CheckColumnSum " + inField.State.ToString() + " " + inField.Value + " " + column.Value);
                                }
                                break;
                            // Runs one of three check-digit tests on the value; an unknown @method
                            // leaves the result false, so the field becomes ILLEGAL.
                            case "Checksum":
                                {
                                    XmlNode method = paramSubSec.SelectSingleNode("@method");

                                    if (method == null)
                                    {
                                        break;
                                    }

                                    bool cs = false;

                                    switch (method.Value)
                                    {
                                        case "modulo10_FI":
                                            cs = modulo10_FI(inField);
                                            break;
                                        case "modulo10_NO_SE":
                                            cs = modulo10_NO_SE(inField);
                                            break;
                                        case "modulo11_NO_SE":
                                            cs = modulo11_NO_SE(inField);
                                            break;
                                    }

                                    inField.State = cs ? DataState.Valid : DataState.ILLEGAL;
                                    trace.WriteFiner("  Checksum " + inField.State.ToString() + " " + inField.Value + " " + method.Value);
                                }
                                break;
                            // NormOps.normalizeReg applies @pat and @replace. On a Valid result
                            // the value is replaced and @stateMatch decides the state; otherwise
                            // the value stays and @stateNoMatch decides. Either attribute may be
                            // "noChange" to keep the current state or a numeric state code; when
                            // absent, the state returned by normalizeReg is used.
                            case "Regex":
                                {
                                    XmlNode pattern = paramSubSec.SelectSingleNode("@pat");
                                    XmlNode replace = paramSubSec.SelectSingleNode("@replace");
                                    XmlNode stateMatch = paramSubSec.SelectSingleNode("@stateMatch");
                                    XmlNode stateNoMatch = paramSubSec.SelectSingleNode("@stateNoMatch");

                                    if (pattern == null || replace == null)
                                    {
                                        break;
                                    }

                                    StateDS = m_Norm.normalizeReg(inField.Value, ref sNormedString, pattern.Value, replace.Value);

                                    if (StateDS == DataState.Valid)
                                    {
                                        inField.Value = sNormedString;

                                        if (stateMatch != null)
                                        {
                                            if (stateMatch.Value != "noChange")
                                            {
                                                inField.State = stateDS2DM_legacy(stateMatch.Value);
                                            }
                                        }
                                        else
                                        {
                                            inField.State = StateDS;
                                        }
                                    }
                                    else
                                    {
                                        if (stateNoMatch != null)
                                        {
                                            if (stateNoMatch.Value != "noChange")
                                            {
                                                inField.State = stateDS2DM_legacy(stateNoMatch.Value);
                                            }
                                        }
                                        else
                                        {
                                            inField.State = StateDS;
                                        }
                                    }

                                    trace.WriteFiner("  normalizeReg " + inField.State.ToString() + " " + inField.Value + " " + sNormedString + "   " + pattern.Value + " " + replace.Value);
                                }
                                break;
                            // The type comes from @type unless an earlier step already set
                            // normFieldType. @parseCultList takes precedence over
                            // fldArg["parseCultList"], and an empty list is passed when neither
                            // exists. A missing type skips the step.
                            case "Norm":
                                if (normFieldType == null)
                                {
                                    normFieldType = paramSubSec.SelectSingleNode("@type");
                                }

                                XmlNode ParseCultList = paramSubSec.SelectSingleNode("@parseCultList");
                                string parseCultureList = "";

                                if (ParseCultList != null)
                                {
                                    parseCultureList = ParseCultList.Value;
                                }
                                else if (fldArg.Contains("parseCultList"))
                                {
                                    parseCultureList = (string)fldArg["parseCultList"];
                                }

                                if (normFieldType == null)
                                {
                                    break;
                                }


                                // The date limits are pushed into NormOps before parsing and read
                                // again by handleDateLimits afterwards.
                                if (normFieldType.Value == "Date")
                                {
                                    m_Norm.DateUpperLimit = getLimit(fldArg, paramSubSec, "upper", inField);
                                    m_Norm.DateLowerLimit = getLimit(fldArg, paramSubSec, "lower", inField);
                                }

                                StateDS = m_Norm.normalize2((Int32)this.normTypes[normFieldType.Value], inField.Value,
                                                            ref sNormedString, parseCultureList, out ci);

                                // The normalized date arrives as hyphenated year-month-day and is
                                // rewritten as dotted day.month.year, using the same variable as
                                // both input and output.
                                if (normFieldType.Value == "Date" && sNormedString != "")
                                {
                                    //Convert to RENRELOR-date!
                                    m_Norm.normalizeReg(sNormedString, ref sNormedString, @"(\d{4})-(\d{2})-(\d{2})", "$3.$2.$1");
                                }

                                inField.State = StateDS;
                                // Only a Valid result changes the value, and a date value is
                                // replaced only when it also lies within the limits.
                                if (inField.State == DataState.Valid)
                                {
                                    if (normFieldType.Value == "Date")
                                    {
                                        limitFlag = handleDateLimits(inField, fldArg, sNormedString, paramSubSec, limitFlag);
                                    }
                                    else
                                    {
                                        inField.Value = sNormedString;
                                    }
                                }

                                trace.WriteFiner("  Norm " + inField.State.ToString() + " " + normFieldType.Value + " " + inField.Value);
                                break;

                            // Like Norm, but it normalizes into an output format. @format is
                            // overridden by fldArg["format"], whereas the output culture from
                            // fldArg["formatCult"] (a culture name or a CultureInfo) is overridden
                            // by @formatCult. The chosen culture's name is kept in
                            // formatCultureName even when a missing type then skips the step.
                            case "NormFormat":
                                if (normFieldType == null)
                                {
                                    normFieldType = paramSubSec.SelectSingleNode("@type");
                                }

                                ParseCultList = paramSubSec.SelectSingleNode("@parseCultList");
                                parseCultureList = "";

                                if (ParseCultList != null)
                                {
                                    parseCultureList = ParseCultList.Value;
                                }
                                else if (fldArg.Contains("parseCultList"))
                                {
                                    parseCultureList = (string)fldArg["parseCultList"];
                                }

                                XmlNode formatCultNode = paramSubSec.SelectSingleNode("@format");
                                string format = (formatCultNode == null) ? "" : formatCultNode.Value;
                                if (fldArg.Contains("format"))
                                {
                                    format = (string)fldArg["format"];
                                }

                                CultureInfo formatCulture = null;
                                if (fldArg.Contains("formatCult"))
                                {
                                    if (fldArg["formatCult"] is string)
                                    {
                                        formatCulture = new CultureInfo((string)fldArg["formatCult"]);
                                    }
                                    else
                                    {
                                        formatCulture = (CultureInfo)fldArg["formatCult"];
                                    }
                                }

                                XmlNode xmlnode = paramSubSec.SelectSingleNode("@formatCult");
                                if (xmlnode != null)
                                {
                                    formatCulture = new CultureInfo(xmlnode.Value);
                                }
                                if (formatCulture != null)
                                {
                                    formatCultureName = formatCulture.Name;
                                }

                                if (normFieldType == null)
                                {
                                    break;
                                }


                                if (normFieldType.Value == "Date")
                                {
                                    m_Norm.DateUpperLimit = getLimit(fldArg, paramSubSec, "upper", inField);
                                    m_Norm.DateLowerLimit = getLimit(fldArg, paramSubSec, "lower", inField);
                                }

                                StateDS = m_Norm.normalizeFormat((Int32)this.normTypes[normFieldType.Value], inField.Value, ref sNormedString,
                                               format, parseCultureList, formatCulture, out ci);


                                inField.State = StateDS;

                                if (inField.State == DataState.Valid)
                                {
                                    if (normFieldType.Value == "Date")
                                    {
                                        limitFlag = handleDateLimits(inField, fldArg, sNormedString, paramSubSec, limitFlag);
                                    }
                                    else
                                    {
                                        inField.Value = sNormedString;
                                    }
                                }
                                else //invalid
                                {
                                    // A failed normalization resets an existing limitReached
                                    // annotation to "false", so a limit result from an earlier run
                                    // does not remain.
                                    if (inField.Annotations["limitReached"] != null)
                                    {
                                        inField.Annotations["limitReached"].Value = "false";
                                    }
                                }


                                trace.WriteFiner("  NormFormat " + inField.State.ToString() + " " + normFieldType.Value + " " + inField.Value);
                                break;
                            // @ref names an fldArg entry whose runtime type selects the check. A
                            // string goes to NormOps.dbContains, a NormOps instance to its
                            // lookupDbExtract, and a SqlConnection to a query for rows whose
                            // ORDERID equals the value. The state is set only for these three
                            // types, the value is not changed, and a missing entry only traces.
                            case "dbContains":
                                {
                                    XmlNode dbref = paramSubSec.SelectSingleNode("@ref");

                                    if (dbref == null)
                                    {
                                        break;
                                    }

                                    if (fldArg != null && fldArg.Contains(dbref.Value))
                                    {
                                        if (fldArg[dbref.Value].GetType() == typeof(string))
                                        {
                                            StateDS = m_Norm.dbContains((string)fldArg[dbref.Value], inField.Value);
                                        }

                                        if (fldArg[dbref.Value].GetType() == typeof(NormOps))
                                        {
                                            StateDS = ((NormOps)fldArg[dbref.Value]).lookupDbExtract(inField.Value, out sNormedString);
                                        }

                                        if (fldArg[dbref.Value].GetType() == typeof(SqlConnection))
                                        {
                                            SqlCommandBuilder cmdBuilder = new SqlCommandBuilder();
                                            // The table name from fldArg["PositionsTable"] is
                                            // bracket-quoted by QuoteIdentifier, and the value is
                                            // passed as a parameter. The connection must already
                                            // be open, and any matching row makes the field Valid.
                                            SqlCommand command = new SqlCommand(@"SELECT * FROM " + cmdBuilder.QuoteIdentifier((string)fldArg["PositionsTable"]) + " WHERE (ORDERID = @P1 )", (SqlConnection)fldArg[dbref.Value]);
                                            command.Parameters.AddWithValue("@P1", inField.Value);
                                            SqlDataReader reader = command.ExecuteReader();
                                            if (reader.HasRows)
                                            {
                                                StateDS = DataState.Valid;
                                            }
                                            else
                                            {
                                                StateDS = DataState.ILLEGAL;
                                            }
                                            reader.Close();
                                        }

                                        if (fldArg[dbref.Value].GetType() == typeof(string) || fldArg[dbref.Value].GetType() == typeof(NormOps)
                                            || fldArg[dbref.Value].GetType() == typeof(SqlConnection))
                                        {
                                            inField.State = StateDS;
                                            trace.WriteFiner("  dbContains " + inField.State.ToString() + " " + inField.Value);
                                        }
                                    }
                                    else
                                    {
                                        trace.WriteFiner("  dbContains " + dbref.Value + " does not exist in parameter list fldArg");
                                    }

                                }
                                break;
                            // Finds a translation for the value and, unless @checkonly is "true",
                            // replaces the value on success. Sources are tried in this order: an
                            // inline Translation child; fldArg[@ref] as a string, NormOps or
                            // XmlDocument; then a file named after TrnFilePath with
                            // "configuration" replaced by @ref, taken from ProjectFiles when
                            // present. For example, "conf/configuration.xml" with ref "currencies"
                            // gives "conf/currencies.xml".
                            case "dbTransform":
                                {
                                    XmlNode dbref = paramSubSec.SelectSingleNode("@ref");

                                    XmlDocument translationDoc = null;

                                    XmlNode TranslateSec = paramSubSec.SelectSingleNode("Translation");

                                    if (TranslateSec != null)
                                    {
                                        translationDoc = new XmlDocument();
                                        XmlNode tnode = translationDoc.ImportNode(TranslateSec, true);

                                        XmlDeclaration xmldecl = translationDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                                        XmlElement root = translationDoc.DocumentElement;
                                        translationDoc.InsertBefore(xmldecl, root);

                                        translationDoc.AppendChild(tnode);

                                    }

                                    XmlNode checkonly = paramSubSec.SelectSingleNode("@checkonly");

                                    if (dbref == null && translationDoc == null)
                                    {
                                        break;
                                    }

                                    if (fldArg != null)
                                    {
                                        if (translationDoc != null)
                                        {
                                            dbTransform(inField, ref sNormedString, ref StateDS, translationDoc);
                                        }
                                        else if (fldArg.Contains(dbref.Value))
                                        {
                                            if (fldArg[dbref.Value].GetType() == typeof(string))
                                            {
                                                StateDS = m_Norm.dbContains((string)fldArg[dbref.Value], inField.Value);
                                            }

                                            if (fldArg[dbref.Value].GetType() == typeof(NormOps))
                                            {
                                                StateDS = ((NormOps)fldArg[dbref.Value]).lookupDbExtract(inField.Value, out sNormedString);
                                            }

                                            if (fldArg[dbref.Value].GetType() == typeof(XmlDocument))
                                            {
                                                translationDoc = (XmlDocument)fldArg[dbref.Value];
                                                dbTransform(inField, ref sNormedString, ref StateDS, translationDoc);
                                            }
                                        }
                                        else
                                        {
                                            string TransformFilePath = this.TrnFilePath.Replace("configuration", dbref.Value);
                                            string dicFldName = System.IO.Path.GetFileName(TransformFilePath).ToLower(CultureInfo.GetCultureInfo("en-US"));
                                            XmlDocument conft = new XmlDocument();

                                            if (ProjectFiles.ContainsKey(dicFldName))
                                            {
                                                conft.LoadXml(ProjectFiles[dicFldName]);
                                            }
                                            else
                                            {
                                                conft.Load(TransformFilePath);
                                            }
                                            dbTransform(inField, ref sNormedString, ref StateDS, conft);
                                        }


                                        // The state is applied when the translation came from the
                                        // inline section, a loaded file, or a string, NormOps or
                                        // XmlDocument entry; other fldArg types leave the field
                                        // unchanged.
                                        if (dbref == null || !fldArg.Contains(dbref.Value)
                                            || fldArg[dbref.Value].GetType() == typeof(string) || fldArg[dbref.Value].GetType() == typeof(NormOps) || fldArg[dbref.Value].GetType() == typeof(XmlDocument))
                                        {
                                            inField.State = StateDS;

                                            bool check;
                                            // With @checkonly "true", the original value is kept
                                            // and only the state is set; a missing or unparseable
                                            // attribute counts as false.
                                            if (checkonly == null || !bool.TryParse(checkonly.Value, out check) || !check)
                                            {
                                                if (inField.State == DataState.Valid)
                                                {
                                                    inField.Value = sNormedString;
                                                }
                                            }
                                            trace.WriteFiner("  dbTransform " + inField.State.ToString() + " " + inField.Value);
                                        }
                                    }
                                    else
                                    {
                                        trace.WriteFiner("  dbTransform " + dbref.Value + " does not exist in parameter list fldArg");
                                    }
                                }
                                break;
                            // @function holds an equation of two expressions over field names and
                            // numbers, which checkfunction tests within a tolerance that defaults
                            // to 0.1. A failed check stores its message in an EquationFail
                            // annotation, and a passing check removes it. Without a document, the
                            // field is made Valid without checking.
                            case "Function":
                                {
                                    XmlNode functionNode = paramSubSec.SelectSingleNode("@function");
                                    XmlNode toleranceNode = paramSubSec.SelectSingleNode("@tolerance");
                                    if (functionNode != null)
                                    {
                                        //determine the value of Tolerance
                                        decimal tolerance = 0.1m;
                                        if (toleranceNode != null)
                                        {
                                            tolerance = decimal.Parse(toleranceNode.Value);
                                        }

                                        bool cs = true;

                                        Document doc;
                                        if (fldArg.Contains("document"))
                                        {
                                            doc = (Document)fldArg["document"];
                                        }
                                        else
                                        {
                                            doc = inField.ParentDocument;
                                        }

                                        if (doc != null)
                                        {
                                            //calculate the function
                                            string errMsg = "";
                                            // The raw @tolerance text is passed on and parsed
                                            // again in checkfunction with the format culture. The
                                            // default is formatted in that same culture so it
                                            // parses back, and an empty culture name gives the
                                            // invariant culture.
                                            string toleranceText = (toleranceNode != null) ? toleranceNode.Value : tolerance.ToString(new CultureInfo(formatCultureName));
                                            cs = checkfunction(doc, functionNode.Value, toleranceText, formatCultureName, out errMsg);

                                            Annotation anno = inField.Annotations["EquationFail"];

                                            if (cs)
                                            {
                                                if (anno != null)
                                                {
                                                    inField.Annotations.Remove(anno);
                                                }
                                            }
                                            else
                                            {
                                                if (anno == null)
                                                {
                                                    inField.Annotations.Add(new Annotation(inField.OwnerDataPool, "EquationFail", errMsg));
                                                }
                                                else
                                                {
                                                    anno.Value = errMsg;
                                                }
                                            }
                                        }

                                        inField.State = cs ? DataState.Valid : DataState.ILLEGAL;
                                        trace.WriteFiner("  CheckFunction " + inField.State.ToString() + " " + inField.Value);
                                    }
                                }
                                break;
                        }
                    }

                    // From the second step on, an ILLEGAL field no longer returns at once but
                    // skips ahead to the next Or or Set.
                    processData = false;
                }

            }
        }

        /*
         * returns 0 if no limit was reached, a positive value if the upper limit
         * and a negative value if the lower limit was reached.
         */
        private int handleDateLimits(Field inField, ListDictionary fldArg, string sNormedString, XmlNode paramSubSec, int limitFlag)
        {
            // Checks NormOps.NormedDataObj, the DateTime produced by the preceding normalization,
            // against limits recomputed from fldArg and the step. Out of range makes the field
            // ILLEGAL and keeps the old value, while in range stores the normalized string. The
            // limitReached annotation then records "upper", "lower" or "false".
            DateTime upperLimit = getLimit(fldArg, paramSubSec, "upper", inField);
            DateTime lowerLimit = getLimit(fldArg, paramSubSec, "lower", inField);

            if ((limitFlag = DalmeVia.Common.BobFieldRuleTransform.CheckDateLimits((DateTime)m_Norm.NormedDataObj, lowerLimit, upperLimit)) != 0)
            {
                inField.State = DataState.ILLEGAL;
            }
            else
            {
                inField.Value = sNormedString;
            }

            //ICS-494 email recognition has some trouble if date is slightly over the limit, so let's output the exceeded limit as annotation...
            string limitDir;
            if (limitFlag > 0)
            {
                limitDir = "upper";
            }
            else if (limitFlag < 0)
            {
                limitDir = "lower";
            }
            else
            {
                limitDir = "false";
            }

            if (inField.Annotations["limitReached"] != null)
            {
                inField.Annotations["limitReached"].Value = limitDir;
            }
            else
            {
                inField.Annotations.Add(new Annotation(inField.OwnerDataPool, "limitReached", limitDir));
            }

            return limitFlag;
        }

        /// <summary>
        /// Reads "upper-limit" or "lower-limit" from fldArg (limitName "upper" reads "upper-limit")
        /// and lets BobFieldRuleTransform.ParseDateLimit turn the possibly empty text into a date.
        /// fldArg must be non-null.
        /// </summary>
        private static DateTime getLimit(ListDictionary fldArg, XmlNode paramSubSec, string limitName, Field inField)
        {
            string limitVal = "";
            if (fldArg.Contains(limitName + "-limit"))
            {
                limitVal = (string)fldArg[limitName + "-limit"];
            }
            return BobFieldRuleTransform.ParseDateLimit(fldArg, limitVal, limitName, inField);
        }

        /// <summary>
        /// Splits the function at '=' into two expressions, evaluates both, and fails when they
        /// differ by more than the tolerance. For example, "&lt;Net&gt;+&lt;Tax&gt;=&lt;Gross&gt;"
        /// with values 100, 19 and 119.05 and tolerance 0.1 passes, since the difference is 0.05.
        /// Any exception, including a missing '=' or division by zero, gives false with the message
        /// "&lt;ErrorsOnFields&gt;"; parts after a second '=' are ignored.
        /// </summary>
        private bool checkfunction(Document doc, string function, string tolerance, string formatCulture, out string errMsg)
        {
            bool ok = true;
            errMsg = "";
            try
            {
                decimal iTolerance = 0m;
                // An unparseable tolerance leaves 0, so the two sides must then agree exactly.
                decimal.TryParse(tolerance, NumberStyles.Any, new CultureInfo(formatCulture), out iTolerance);

                string[] functs = function.Split('=');

                decimal dres1 = calcfunction(doc, functs[0], formatCulture);
                decimal dres2 = calcfunction(doc, functs[1], formatCulture);

                //compare the result
                if (Math.Abs(dres1 - dres2) > iTolerance)
                {
                    errMsg = dres1.ToString() + "≠" + dres2.ToString();
                    ok = false;
                }
            }
            catch (Exception)
            {
                errMsg = "<ErrorsOnFields>";
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Evaluates an arithmetic expression of field references and numbers. Angle brackets are
        /// dropped, each parenthesized group is evaluated recursively and substituted as text in
        /// the format culture, and the terms are then combined strictly left to right without
        /// operator precedence. So "2+3*4" gives ((0+2)+3)*4 = 20, while "2+(3*4)" gives 14.
        /// </summary>
        public decimal calcfunction(Document doc, string function, string formatCulture)
        {
            //remove <>
            string strToCalc = function.Replace("<", "");
            strToCalc = strToCalc.Replace(">", "");

            //handle parenthesis
            List<string> termList = new List<string>();

            char[] ca = strToCalc.ToCharArray();

            // At each '(' the text before it is kept as a term, then the scan counts nested
            // parentheses to find the matching ')', whose enclosed text is evaluated recursively;
            // "(1+2)*3" becomes the terms "3" and "*3".
            int startIndex = 0;
            int parenthesisCount = 0;
            
            for (int i = 0; i < ca.Length; i++)
            {
                if (strToCalc[i] == '(')
                {
                    if (i > startIndex)
                    {
                        termList.Add(strToCalc.Substring(startIndex, i - startIndex));
                    }

                    parenthesisCount = 0;

                    startIndex = i + 1;
                    for (; startIndex < ca.Length; startIndex++)
                    {
                        if (ca[startIndex] == '(')
                        {
                            parenthesisCount++;
                        }
                        else if (ca[startIndex] == ')')
                        {
                            if (parenthesisCount == 0)
                            {
                                termList.Add(calcfunction(doc, strToCalc.Substring(i + 1, startIndex - i - 1), formatCulture).ToString(new CultureInfo(formatCulture)));
                                break;
                            }
                            parenthesisCount--;
                        }
                    }
                    if (parenthesisCount > 0)
                    {
                        throw new Exception("Missing closing parenthese");
                    }
                    i = startIndex = startIndex + 1;
                }
            }
            if (ca.Length > startIndex)
            {
                termList.Add(strToCalc.Substring(startIndex, ca.Length - startIndex));
            }

            strToCalc = string.Concat(termList);
            ca = strToCalc.ToCharArray();
            startIndex = 0;

            // val1 starts at 0 with '+' pending, so the first term is added to zero. Each operator
            // applies the pending operation to the term before it and becomes the next pending
            // one. An operator at the very start, or directly after another operator, throws.
            decimal val1 = 0m;
            decimal val2 = 0m;
            char operationChar = '+';
            for (int i = 0; i < ca.Length; i++)
            {
                if (strToCalc[i] == '+' || strToCalc[i] == '-' || strToCalc[i] == '*' || strToCalc[i] == '/')
                {
                    if (i == startIndex)
                    {
                        if (i == 0)
                        {
                            throw new Exception("Operator at the beginning of a term is not allowed");
                        }
                        else if (i == ca.Length - 1)
                        {
                            throw new Exception("Operator at the end of a term is not allowed");
                        }
                        else
                        {
                            throw new Exception("Two operators in series is not allowed");
                        }
                    }
                    else
                    {
                        val2 = getValue(strToCalc.Substring(startIndex, i - startIndex), doc, formatCulture);
                        val1 = calcValue(val1, val2, operationChar);
                        operationChar = ca[i];
                        startIndex = i + 1;
                    }
                }
            }
            val2 = getValue(strToCalc.Substring(startIndex), doc, formatCulture);
            val1 = calcValue(val1, val2, operationChar);
            return val1;
        }

        /// <summary>
        /// The part before '!' is looked up in doc.Fields; when no such field exists, the whole
        /// term is parsed as a number in the format culture (en-US when empty). "Name" parses a
        /// field's value, while "Table!Column" sums that column over all rows, so cells 10 and 20.5
        /// give 30.5. An unparseable value throws, as does a reference with more than one '!'.
        /// </summary>
        private decimal getValue(string val, Document doc, string formatCulture)
        {
            decimal value = 0m;

            if (formatCulture == string.Empty)
            {
                formatCulture = "en-US";
            }
            CultureInfo ci = new CultureInfo(formatCulture);
            string[] tableInfo = val.Split('!');
            IField tableValue = doc.Fields[tableInfo[0]];

            bool parsed = false;
            if (tableValue == null)
            {
                parsed = decimal.TryParse(val, NumberStyles.Any, ci, out value);
            }
            else
            {
                switch (tableInfo.Length)
                {
                    case 1:
                        parsed = decimal.TryParse(((IDataNode)tableValue).Value, NumberStyles.Any, ci, out value);
                        break;
                    case 2:
                        Table table = (Table)tableValue;
                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            IField cell = table.Rows[i].Fields[tableInfo[1]];
                            if (cell != null)
                            {
                                decimal cellValue = 0m;
                                parsed = decimal.TryParse(((IDataNode)cell).Value, NumberStyles.Any, ci, out cellValue);
                                if (parsed)
                                {
                                    value += cellValue;
                                }
                                else
                                {
                                    throw new Exception(string.Format("Table value of row {0} and column {1} is not a decimal", i, tableInfo[1]));
                                }
                            }
                        }
                        break;
                }
            }

            if (!parsed)
            {
                string message = val == string.Empty ? "empty" : val;
                throw new Exception("Function term <" + message + "> of rule is neither a number nor a field name");
            }

            return value;
        }

        /// <summary>
        /// Applies one of the four operators; decimal division by zero throws
        /// DivideByZeroException, which checkfunction catches.
        /// </summary>
        private decimal calcValue(decimal d1, decimal d2, char op)
        {
            decimal res = 0m;
            switch (op)
            {
                case '+':
                    res = d1 + d2;
                    break;
                case '-':
                    res = d1 - d2;
                    break;
                case '*':
                    res = d1 * d2;
                    break;
                case '/':
                    res = d1 / d2;
                    break;
                default:
                    throw new Exception("Rule \"Function\" has an unexpected operator:" + op);
            }
            return res;
        }

        /// <summary>
        /// Returns null instead of throwing when the XPath is invalid and logs a warning, so
        /// dbTransform moves on to its next lookup.
        /// </summary>
        private static XmlNode SecureSelectSingleNode(XmlDocument doc, string xPath)
        {
            XmlNode xn = null;

            try
            {
                xn = doc.SelectSingleNode(xPath);
            }
            catch
            {
                trace.WriteWarning("SecureSelectSingleNode catched invalid xPath statement " + xPath);
            }


            return xn;
        }

        /// <summary>
        /// Builds an XPath string literal for any value. Without apostrophes the value is
        /// single-quoted; otherwise it is double-quoted if it has no double quote, and split with
        /// concat if it has both, so It's "x" becomes concat('It',"'",'s "x"').
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static void dbTransform(Field inField, ref string sNormedString, ref DataState StateDS, XmlDocument doc)
        {
            if (inField.Value == "")
            {
                return;
            }

            XmlNode transl = SecureSelectSingleNode(doc, "/*/Translate[@From=" + XPathLiteral(inField.Value) + "]/@To");

            if (transl == null)
            {
                transl = SecureSelectSingleNode(doc, "/*/currency[text()=" + XPathLiteral(inField.Value) + "]/@iso");
            }

            if (transl == null)
            {
                transl = SecureSelectSingleNode(doc, "/*/alternative[text()=" + XPathLiteral(inField.Value) + "]/@isocode");
            }

            if (transl == null)
            {
                transl = SecureSelectSingleNode(doc, "/*/Translate[translate(@From,'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@To");
            }

            if (transl == null)
            {
                transl = SecureSelectSingleNode(doc, "/*/currency[translate(text(),'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@iso");
            }

            if (transl == null)
            {
                transl = SecureSelectSingleNode(doc, "/*/alternative[translate(text(),'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@isocode");
            }

            if (transl != null)
            {
                StateDS = DataState.Valid;
                sNormedString = transl.Value;
            }
            else
            {
                StateDS = DataState.ILLEGAL;
            }
        }

        /// <summary>
        /// Parses a limit as a date in the given culture, or in the current culture when none is
        /// named. Failing that, an integer n is taken as an offset of n days from now, and anything
        /// else gives DateTime.MinValue.
        /// </summary>
        private DateTime getDateTime(string limit, CultureInfo ci)
        {
            DateTime limitVal = new DateTime();

            if (ci == null || ci.Name == "")
            {
                // No culture given: parse with the current culture
                if (!DateTime.TryParse(limit, out limitVal))
                {
                    int added_days;
                    if (int.TryParse(limit, out added_days))
                    {
                        limitVal = DateTime.Now.AddDays(added_days);
                    }
                    else
                    {
                        limitVal = DateTime.MinValue;
                    }
                }
            }
            else
            {
                if (!DateTime.TryParse(limit, ci, DateTimeStyles.None, out limitVal))
                {
                    int added_days;
                    if (int.TryParse(limit, out added_days))
                    {
                        limitVal = DateTime.Now.AddDays(added_days);
                    }
                    else
                    {
                        limitVal = DateTime.MinValue;
                    }
                }
            }
            return limitVal;
        }

        #endregion

        #region "Checksum-Functions"
        /// <summary>
        /// Accepts 5 to 25 digits, or 5 to 24 digits followed by a hyphen, and checks that the
        /// value ends with the check digit computed from it.
        /// </summary>
        public static bool modulo10_NO_SE(Field field)
        {
            bool cf = false;

            if (!System.Text.RegularExpressions.Regex.IsMatch(field.Value, "^((\\d{5,25})|(\\d{5,24}\\-))$"))
            {
                return false;
            }

            cf = field.Value.EndsWith(modulo10_NO_SE(field.Value));

            return cf;
        }

        /// <summary>
        /// Uses the same shape check as the modulo 10 variant; here a hyphen is a valid final
        /// character, because modulo11_NO_SE returns "-" when the check value would be 10.
        /// </summary>
        public static bool modulo11_NO_SE(Field field)
        {
            bool cf = false;

            if (!System.Text.RegularExpressions.Regex.IsMatch(field.Value, "^((\\d{5,25})|(\\d{5,24}\\-))$"))
            {
                return false;
            }

            cf = field.Value.EndsWith(modulo11_NO_SE(field.Value));

            return cf;
        }

        /// <summary>
        /// Accepts 5 to 20 digits, optionally followed by a hyphen, and compares the end of the
        /// value with the computed check digit.
        /// </summary>
        public static bool modulo10_FI(Field field)
        {
            bool cf = false;

            if (!System.Text.RegularExpressions.Regex.IsMatch(field.Value, "^((\\d{5,20})|(\\d{5,20}\\-))$"))
            {
                return false;
            }

            cf = field.Value.EndsWith(modulo10_FI(field.Value));

            return cf;
        }


        /// <summary>
        /// Luhn-style: the value is left-padded to 25 characters and the first 24 are weighted
        /// alternately 1 and 2, the last character being the check digit. Weight-2 digits are
        /// replaced through israDigit by the digit sum of their double, so 7 counts as 5. The check
        /// digit raises the sum to a multiple of 10: for "12344" the digits 1, 2, 3, 4 give 1+4+3+8
        /// = 16, so 4 is expected.
        /// </summary>
        private static string modulo10_NO_SE(string num)
        {
            string numn = num.PadLeft(25, '0');
            int s10 = 0;
            int[] OddEvenF = { 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2 };
            int[] israDigit = { 0, 2, 4, 6, 8, 1, 3, 5, 7, 9 };
            for (int i = 0; i < 24; i++)
            {
                int curFact = OddEvenF[i];
                int cur_num = int.Parse(numn[i].ToString());
                if (curFact == 1)
                {
                    s10 = s10 + cur_num;
                }
                else
                {
                    int ii = israDigit[cur_num];
                    s10 = s10 + ii;
                }
            }
            return ((int)((s10 + 9) / 10) * 10 - s10).ToString();
        }

        /// <summary>
        /// Pads to 20 characters and weights the first 19 with 7, 1, 3 from the left, which puts
        /// weight 7 on the digit just before the check digit. For "12344" the sum 7+2+9+28 = 46
        /// gives check digit 4.
        /// </summary>
        private static string modulo10_FI(string num)
        {
            string numn = num.PadLeft(20, '0');
            int s10 = 0;
            int[] f = { 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1 };
            for (int i = 0; i < 19; i++)
            {
                int cur_fact = f[i];
                int cur_num = int.Parse(numn[i].ToString());
                s10 += cur_fact * cur_num;
            }
            return ((int)((s10 + 9) / 10) * 10 - s10).ToString();
        }

        /// <summary>
        /// Pads to 25 characters and weights the first 24 from 7 down to 2, so the digit before the
        /// check digit gets 2. The amount needed to reach the next multiple of 11 is the check
        /// digit, written as "-" when it is 10. For "12343", 5+8+9+8 = 30 and 33-30 = 3; a sum
        /// already divisible by 11 gives 0.
        /// </summary>
        private static string modulo11_NO_SE(string num)
        {
            string numn = num.PadLeft(25, '0');
            int s11 = 0;
            string s = "";
            int[] f = { 7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
            for (int i = 0; i < 24; i++)
            {
                int curFact = f[i];
                int cur_num = int.Parse(numn[i].ToString());
                s11 += (curFact * cur_num);
            }

            int r = ((int)((s11 + 10) / 11) * 11 - s11);
            if (r == 10)
            {
                s = "-";
            }
            else
            {
                s = (r % 10).ToString();
            }

            return (s);
        }
        #endregion
    }
}
