/*
 * Holds a user-editable tree of data source fields for SAP print output, together with file writer
 * settings. Fields is a top-level list whose entries may be DataSourceGroup nodes with their own
 * Fields. The Add methods give each new entry an id from CreateUniqueId and a name that
 * GenerateNewFieldName makes unique within the target list. Lookups and removal search the top
 * level and one level of groups below it. Settings exposes the settings object, and GetUi hands
 * that same object to the editor control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    [Serializable]
    public class SapDataSource : DalmeVia.Common.DataSource,
        DalmeVia.Common.IEditableDataSource
    {
        private SapDataSourceSettings settings = new SapDataSourceSettings();


        public List<DataSourceField> Fields { get; set; } =
            new List<DataSourceField>();


        public SapDataSource()
        {
        }


        /// <summary>
        /// Text and PDF output are switched on, and text files get column headers; image and data
        /// outputs only receive a file specification, so their Enabled flags keep their defaults.
        /// </summary>
        public SapDataSource(string outputPath, string xml, string text,
            string images, string pdf)
        {
            this.settings.CommonSettings.OutputPath = outputPath;

            this.settings.TextSettings.Enabled = true;
            this.settings.TextSettings.FileSpecification = text;
            this.settings.TextSettings.WriteFieldNames =
                DrabeTix.Modules.FileWriter.TextWriterFieldNames
                    .ColumnHeaders;

            this.settings.PdfSettings.Enabled = true;
            this.settings.PdfSettings.FileSpecification = pdf;

            this.settings.ImageSettings.FileSpecification = images;
            this.settings.DataSettings.FileSpecification = xml;
        }


        public override bool CanSupportGroup()
        {
            return false;
        }


        /// <summary>
        /// parent must be a DataSourceGroup, otherwise the cast throws InvalidCastException; the
        /// "NewItem" name is made unique among the parent's direct children only.
        /// </summary>
        public DataSourceField AddField(DataSourceField parent)
        {
            if(parent == null)
                throw new ArgumentNullException(nameof(parent));

            var name = GenerateNewFieldName("NewItem",
                ((DataSourceGroup) parent).Fields);
            var field = new DataSourceField(CreateUniqueId(), name,
                this);
            ((DataSourceGroup) parent).Fields.Add(field);

            return field;
        }


        /// <summary>
        /// The name is checked against top-level entries only, so a nested field may already carry
        /// it.
        /// </summary>
        public DataSourceField AddField()
        {
            var name = GenerateNewFieldName("NewField", Fields);
            var field = new DataSourceField(CreateUniqueId(),
                name, this);
            Fields.Add(field);

            return field;
        }


        /// <summary>
        /// parent must be a DataSourceGroup; with no null check, a null parent fails with
        /// NullReferenceException when Fields is read.
        /// </summary>
        public DataSourceGroup AddGroup(DataSourceField parent)
        {
            var name = GenerateNewFieldName("NewGroup",
                ((DataSourceGroup) parent).Fields);
            var group = new DataSourceGroup(CreateUniqueId(),
                name, this);
            ((DataSourceGroup) parent).Fields.Add(group);

            return group;
        }


        public DataSourceGroup AddGroup()
        {
            var name = GenerateNewFieldName("NewGroup", Fields);
            var group = new DataSourceGroup(CreateUniqueId(), name,
                this);
            Fields.Add(group);

            return group;
        }


        /// <summary>
        /// Creates a top-level DataSourceGroup exactly like AddGroup(), differing only in the base
        /// name.
        /// </summary>
        public DataSourceGroup AddBobFunction()
        {
            var name = GenerateNewFieldName("NewBobFunction",
                Fields);
            var group = new DataSourceGroup(CreateUniqueId(), name,
                this);
            Fields.Add(group);

            return group;
        }


        /// <summary>
        /// The given name is only a base: if it is already taken at top level, the result is name2,
        /// then name3 and so on.
        /// </summary>
        public DataSourceGroup AddBobFunction(string name)
        {
            name = GenerateNewFieldName(name, Fields);
            var group = new DataSourceGroup(CreateUniqueId(), name,
                this);
            Fields.Add(group);

            return group;
        }


        /// <summary>
        /// Keeps a non-empty Id, adds the object as is at top level without making its name unique,
        /// and returns the Id it ends up with.
        /// </summary>
        public string InsertBobFunction(DataSourceField dsg)
        {
            if(string.IsNullOrEmpty(dsg.Id))
            {
                dsg.Id = CreateUniqueId();
            }

            Fields.Add(dsg);

            return dsg.Id;
        }


        /// <summary>
        /// Returns the first top-level group that directly contains field; returns null for
        /// top-level fields, for fields nested deeper and for fields not in the tree.
        /// </summary>
        private DataSourceGroup GetParent(DataSourceField field)
        {
            foreach(var currentField in Fields)
            {
                if(currentField is DataSourceGroup group)
                {
                    foreach(var potentialMatch in group.Fields)
                    {
                        if(potentialMatch == field)
                        {
                            return group;
                        }
                    }
                }
            }

            return null;
        }


        //create a new field name that does not exist in the current list of fields
        public string GenerateNewFieldName(string baseChannelName,
            List<DataSourceField> fields)
        {
            // After each hit the whole list is rescanned, so list order does not matter. Example:
            // with "NewField" and "NewField2" present, pass one gives "NewField2", pass two gives
            // "NewField3", and pass three finds no match and returns "NewField3". Suffixes start
            // at 2, and an unused base, as with an empty list, is returned unchanged.
            bool nameIsUsed = false;
            int counter = 2;
            string channelName = baseChannelName;
            do
            {
                nameIsUsed = false;
                foreach(DataSourceField field in fields)
                {
                    if(field.Name == channelName)
                    {
                        channelName = baseChannelName + counter;
                        nameIsUsed = true;
                        counter++;
                        break;
                    }
                }
            }
            while(nameIsUsed == true);

            return channelName;
        }


        public void RemoveField(DataSourceField field)
        {
            // A field with no parent group is removed from the top level; if it is not there
            // either, List.Remove leaves the list as it was.
            var parent = GetParent(field);
            if(parent != null)
            {
                parent.Fields.Remove(field);
            }
            else
            {
                Fields.Remove(field);
            }
        }


        public override object Settings
        {
            get { return settings; }
            // The as cast stores null for a value that is not a SapDataSourceSettings.
            set { settings = value as SapDataSourceSettings; }
        }


        public override Control GetUi()
        {
            var control =
                new SapDataSourceControl {DataSourceSettings = settings};
            return control;
        }


        /// <summary>
        /// Sets the back-reference on each top-level entry only, not on nested ones, and returns
        /// the list itself rather than a copy.
        /// </summary>
        public override List<DataSourceField> GetFields()
        {
            foreach(var f in Fields)
            {
                f.DataSource = this;
            }

            return Fields;
        }


        public override DataSourceField GetField(string name)
        {
            return GetField(name, false);
        }


        public DataSourceField GetFieldById(string id)
        {
            // Only top-level entries are searched.
            foreach(var field in Fields)
            {
                if(field.Id == id)
                    return field;
            }

            return null;
        }


        /// <summary>
        /// Returns the first match in list order, checking each top-level field before its own
        /// subfields. With the flag false, a subfield matches on parent name plus subfield name, so
        /// group "Header" with subfield "Date" is found as "HeaderDate"; with the flag true, "Date"
        /// alone matches.
        /// </summary>
        public DataSourceField GetField(string name,
            bool subfieldNamesContainParentName)
        {
            foreach(var field in Fields)
            {
                if(field.Name == name)
                    return field;

                if(field is DataSourceGroup)
                {
                    foreach(var subfield in
                        ((DataSourceGroup) field).Fields)
                    {
                        if(name ==
                           (subfieldNamesContainParentName
                               ? subfield.Name
                               : field.Name + subfield.Name))
                        {
                            return subfield;
                        }
                    }
                }
            }

            return null;
        }


        public override string GetLocation()
        {
            // The path is cut at its first "<", so "C:\out\<x>\f" yields "C:\out\"; a path without
            // "<" is returned whole.
            var location = settings.CommonSettings.OutputPath;
            if(location.Contains("<"))
            {
                location = location.Substring(0,
                    location.IndexOf("<"));
            }

            return location;
        }

        public override void OpenLocation()
        {
        }


        public override Mode GetSupportedMode()
        {
            return Mode.Fields;
        }


        public override DataSourceType Type =>
            DataSourceType.SapModernPrint;


        public override string ToString()
        {
            return Properties.Resources.Sap;
        }
    }
}
