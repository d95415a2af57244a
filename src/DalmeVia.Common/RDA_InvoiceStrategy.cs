/*
 * An invoice document-type strategy that keeps a country and a supervised-learning flag, and hands
 * out a settings panel that edits them. Until GetUi creates the panel, both values live only in
 * this object. Once the panel exists, it becomes the source of truth: the getters copy the panel's
 * values back before returning them, and the setters write to both. The three private helpers add
 * a data-source field, group or child field, and then give the name and practice id to each output
 * field in the channel bound to the new item's Id.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

using DrabeTix.Data;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime.Link.Windows;

using DalmeVia.Common.Templates;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace DalmeVia.Common
{
    [Serializable]
    public class RDA_InvoiceStrategy : DalmeVia.Common.BaseDocumentTypeStrategy
    {
        Country country = new Country();

        public RDA_InvoiceStrategy()
        {
            // The first list entry is the default that is kept when no entry matches the current
            // culture.
            country = DalmeVia.Common.Country.CountryList[0];

            // The loop has no break, so if several entries share the culture name, the last one
            // wins.
            foreach (Country c in DalmeVia.Common.Country.CountryList)
            {
                // CurrentCulture.ToString() gives the culture name, for example "de-DE", so an
                // entry matches when its Windows value is that exact string.
                if (c.Windows == System.Globalization.CultureInfo.CurrentCulture.ToString())
                    country = c;
            }
        }

        private InvoiceStrategyControl control;

        public override Country Country
        {
            get
            {
                if (control != null)
                {
                    // The field is refreshed from the panel so that it still holds the user's last
                    // choice.
                    this.country = control.Country;
                }
                return this.country;
            }
            set
            {
                this.country = value;
                if (control != null)
                {
                    control.Country = country;
                }
            }
        }

        public override bool SupervisedLearning
        {
            get
            {
                if (control != null)
                {
                    // The base value is refreshed from the panel in the same way as Country, so
                    // base code reading the flag sees the panel's state.
                    base.SupervisedLearning = control.SupervisedLearning;
                }
                return base.SupervisedLearning;
            }
            set
            {
                base.SupervisedLearning = value;
                if (control != null)
                {
                    control.SupervisedLearning = value;
                }
            }
        }

        /// <summary>
        /// The panel is created once and reused, so all later property reads and writes go through
        /// it. The stored country and SupervisedLearning values are pushed in here when the panel
        /// is created.
        /// </summary>
        public override Control GetUi()
        {
            if (control == null)
            {
                control = new InvoiceStrategyControl();
                control.Country = country;
                control.SupervisedLearning = base.SupervisedLearning;
            }
            return control;
        }

        public override string Name
        {
            get { return DalmeVia.Common.Properties.Resources.Invoice; }
        }

        private void AddSubField(OutputChannel channel, IEditableDataSource ds, string name, string practiceId, string parentName)
        {
            // The data source is cast to the concrete DataSource type to look the parent up by
            // name. When no field has that name, nothing is added.
            DataSourceField parent = ((DataSource)ds).GetField(parentName);
            if (parent == null)
                return;

            // The new field is created as a child of the parent, and its Id is what links it to
            // the output fields searched below.
            DataSourceField dsField = ds.AddField(parent);
            dsField.Name = name;
            string id = dsField.Id;

            // Each output field is checked against the new Id. A label and practice id are written
            // to every match, not just the first.
            foreach (OutputField of in channel.OutputFields)
            {
                if (of.DataSourceField.Id == id)
                {
                    of.PresentationProperties.Label = name;
                    of.AutomationProperties.PracticeId = practiceId;
                }

                // Child fields can sit inside an OutputGroup, so the group's own fields are
                // searched one level deep as well.
                if (of is OutputGroup)
                {
                    foreach (OutputField of2 in ((OutputGroup)of).Fields)
                    {
                        if (of2.DataSourceField.Id == id)
                        {
                            of2.PresentationProperties.Label = name;
                            of2.AutomationProperties.PracticeId = practiceId;
                        }
                    }
                }
            }
        }

        private void AddGroup(OutputChannel channel, IEditableDataSource ds, string name, string practiceId)
        {
            DataSourceField dsGroup = (DataSourceField)ds.AddGroup();
            dsGroup.Name = name;
            string id = dsGroup.Id;

            // Unlike AddSubField, only top-level output fields are searched here.
            foreach (OutputField of in channel.OutputFields)
            {
                if (of.DataSourceField.Id == id)
                {
                    of.PresentationProperties.Label = name;
                    of.AutomationProperties.PracticeId = practiceId;
                }
            }
        }

        private void AddField(OutputChannel channel, IEditableDataSource ds, string name, string practiceId)
        {
            DataSourceField dsField = ds.AddField();
            dsField.Name = name;
            string id = dsField.Id;

            // Only top-level output fields are searched, so a matching field nested inside a group
            // keeps its label.
            foreach (OutputField of in channel.OutputFields)
            {
                if (of.DataSourceField.Id == id)
                {
                    of.PresentationProperties.Label = name;
                    of.AutomationProperties.PracticeId = practiceId;
                }
            }
        }
    }
}
