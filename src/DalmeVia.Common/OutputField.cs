/*
 * Wraps a DataSourceField as an output field that carries automation, presentation and common
 * properties; OutputGroup holds child fields. Name passes straight through to the wrapped field.
 * The static helpers read norm fields and translation tables from configurationBobTemplate.xml in
 * pluginsBob/BobTemplates, next to the executing assembly.
 */
using IXRARIX.Base;
using ProjectBaseIEE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace DalmeVia.Common
{
    public class OutputField
    {
        protected DataSourceField dataSourceField;

        public OutputGroup Parent { get; set; }
        /// <summary>
        /// Leaves dataSourceField null, so Name throws until a derived type sets it; OutputGroup()
        /// reaches this constructor.
        /// </summary>
        internal OutputField()
        {

        }
        public OutputField(DataSourceField dataSourceField, string tablename)
        {
            if (dataSourceField == null)
            {
                throw new ArgumentNullException(nameof(dataSourceField));
            }
            this.dataSourceField = dataSourceField;
        }

        public OutputField(DataSourceField dataSourceField)
        {
            if (dataSourceField == null)
            {
                throw new ArgumentNullException(nameof(dataSourceField));
            }
            this.dataSourceField = dataSourceField;
        }

        /// <summary>
        /// Setting Name renames the wrapped DataSourceField, which raises its PropertyChanged when
        /// the value differs.
        /// </summary>
        public string Name
        {
            get => dataSourceField.Name;
            set => dataSourceField.Name = value;
        }
        public DataSourceField DataSourceField { get => dataSourceField; }

        public AutomationProperties AutomationProperties { get; set; }
        public PresentationProperties PresentationProperties { get; set; }
        public CommonProperties CommonProperties { get; set; }

        /// <summary>
        /// Replaces by description: the norm field that GetNormFieldByDescription returns for that
        /// description, if any, is removed from NormFieldList, and then normfield is added through
        /// add.
        /// </summary>
        public void UpdateNormfield(NormFieldManager normfields, NormField normfield)
        {
            NormField existingNormfield = normfields.GetNormFieldByDescription(normfield.Description);
            if (existingNormfield != null)
            {
                normfields.NormFieldList.Remove(existingNormfield);
            }

            normfields.add(normfield);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A lazy iterator: the file is loaded only when enumeration starts, and again on every new
        /// enumeration, so a missing file throws on the first MoveNext. Results follow the order of
        /// the requested descriptions, then document order. A description matching two nodes yields
        /// two NormFields, and a description requested twice yields its matches twice.
        /// </summary>
        public static IEnumerable<NormField> GetNormfieldsFromConfigurationXml(params string[] normdescriptions)
        {
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml");
            XmlDocument config = new XmlDocument();
            config.Load(path);
            XmlNodeList normfields = config.SelectNodes("/components/component/setting/NormField");

            foreach (string description in normdescriptions)
            {
                foreach(XmlNode node in normfields)
                {
                    // Nodes without a description attribute give null here, so a null requested
                    // description matches exactly those nodes.
                    if (node.Attributes["description"]?.Value == description)
                    {
                        yield return new NormField(node);
                    }
                }
            }
        }

        public static XmlDocument GetTranslationTableFromConfigurationXml(string tablename)
        {
            // Each call builds a new NormFieldManager from the template file.
            NormFieldManager nfm=new NormFieldManager(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"), 0);
            XmlDocument tt=null;
            // Returns null instead of throwing when the table name is absent.
            if (nfm.TranslationTables.ContainsKey(tablename))
            {
                tt=nfm.TranslationTables[tablename];
            }
            return tt;
        }
    }

    public class OutputGroup : OutputField
    {
        private List<OutputField> fields = new List<OutputField>();

        public OutputGroup() { }
        public OutputGroup(DataSourceField dataSourceField) : base(dataSourceField) { }

        /// <summary>
        /// The setter replaces the list reference; it does not set Parent on the new items.
        /// </summary>
        public virtual List<OutputField> Fields { get => fields; set => fields = value; }

        /// <summary>
        /// Virtual; the base returns an empty array.
        /// </summary>
        public virtual string[] Subfields { get => Array.Empty<string>(); }

        /// <summary>
        /// A linear search by Name with ordinal equality that returns the first match, or null if
        /// none matches. A child whose wrapped field is null makes the search throw.
        /// </summary>
        public OutputField this[string fieldname]
        {
            get
            {
                OutputField of = null;
                foreach (OutputField outputfield in this.Fields)
                {
                    if (outputfield.Name == fieldname)
                    {
                        of = outputfield;
                        break;
                    }
                }
                return of;
            }
        }
    }
}
