/*
 * Holds the options of a candidate collector as bindable properties, where each setter stores the
 * new value and raises PropertyChanged with the property name only when the value differs. Edits
 * inside the value list, the field list and the bound value-list field are also reported as
 * PropertyChanged for the matching property, so one event stream covers both replacement and
 * content changes. Where possible the collection folder is kept relative to a base path, and it is
 * turned back into an absolute path on request.
 */
namespace DrabeTix.Modules.Art
{
    using System;
    using System.IO;

    using DrabeTix.Collections;
    using DrabeTix.Data.Xml.Schema.Design;

    public class CandidatesCollectorTransformerSettings : System.ComponentModel.INotifyPropertyChanged
    {
        #region PropertyChanged Handling

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion PropertyChanged Handling

        public CandidatesCollectorTransformerSettings()
        {
            // Field initializers have already run, so all three objects exist; these subscriptions
            // attach to those initial instances.
            this.fieldList.Changed += fieldList_Changed;
            this.valueList.Changed += valueList_Changed;
            this.bindedInValueListField.Changed += bindedInValueListField_Changed;
        }

        private SchemaProxy bindedInValueListField = new SchemaProxy();

        public SchemaProxy BindedInValueListField
        {
            get { return bindedInValueListField; }
            // The comparison is by reference, so assigning the same proxy again raises nothing.
            set { if (value != this.bindedInValueListField) { this.bindedInValueListField = value; NotifyPropertyChanged("BindedInValueListField"); } }
        }

        private int maxCandidatesCount = 500;

        public int MaxCandidatesCount
        {
            get { return maxCandidatesCount; }
            set { if (this.maxCandidatesCount != value) { this.maxCandidatesCount = value; NotifyPropertyChanged("MaxCandidatesCount"); } }
        }

        /// <summary>
        /// A leading ".\" marks the path as relative to a base path supplied by the caller;
        /// GetAbsoluteCollectionFolder resolves it.
        /// </summary>
        private string collectionFolder = @".\MyDocumentsToTrain";

        public string CollectionFolder
        {
            get { return collectionFolder; }
            set
            {
                if (this.collectionFolder != value)
                {
                    this.collectionFolder = value; NotifyPropertyChanged("CollectionFolder");
                }
            }
        }

        private bool always;

        public bool Always
        {
            get { return always; }
            set
            {
                if (value != this.always)
                {
                    this.always = value;
                    NotifyPropertyChanged("Always");
                }
            }
        }

        /// <summary>
        /// Unlike the other flags, this one starts as true.
        /// </summary>
        private bool noSampleFound = true;

        public bool NoSampleFound
        {
            get { return noSampleFound; }
            set
            {
                if (value != this.noSampleFound)
                {
                    this.noSampleFound = value;
                    NotifyPropertyChanged("NoSampleFound");
                }
            }
        }

        private bool numberOfFields;

        public bool NumberOfFields
        {
            get { return numberOfFields; }
            set
            {
                if (value != this.numberOfFields)
                {
                    this.numberOfFields = value;
                    NotifyPropertyChanged("NumberOfFields");
                }
            }
        }

        /// <summary>
        /// Starts at 1; no range is enforced, so any int is stored.
        /// </summary>
        private int number = 1;

        public int Number
        {
            get { return number; }
            set
            {
                if (value != this.number)
                {
                    this.number = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        private bool exceptSampleFound;

        public bool ExceptSampleFound
        {
            get { return exceptSampleFound; }
            set
            {
                if (value != this.exceptSampleFound)
                {
                    this.exceptSampleFound = value;
                    NotifyPropertyChanged("ExceptSampleFound");
                }
            }
        }

        private bool exceptInValueList;

        public bool ExceptInValueList
        {
            get { return exceptInValueList; }
            set
            {
                if (value != this.exceptInValueList)
                {
                    this.exceptInValueList = value;
                    NotifyPropertyChanged("ExceptInValueList");
                }
            }
        }

        private NotifyList<string> valueList = new NotifyList<string>();

        public NotifyList<string> ValueList
        {
            get { return valueList; }
            set { if (value != this.valueList) { this.valueList = value; NotifyPropertyChanged("ValueList"); } }
        }

        private NotifyList<CollectFieldItem> fieldList = new NotifyList<CollectFieldItem>();

        public NotifyList<CollectFieldItem> FieldList
        {
            get { return fieldList; }
            set { if (value != this.fieldList) { this.fieldList = value; NotifyPropertyChanged("FieldList"); } }
        }

        /// <summary>
        /// Edits inside the proxy are reported as the property itself changing.
        /// </summary>
        private void bindedInValueListField_Changed(object sender, SchemaProxyChangedEventArgs e)
        {
            NotifyPropertyChanged("BindedInValueListField");
        }

        /// <summary>
        /// Any add, remove or other change inside the list is reported as the whole ValueList
        /// property changing, so bound views refresh the list.
        /// </summary>
        private void valueList_Changed(object sender, ListChangedEventArgs<string> e)
        {
            NotifyPropertyChanged("ValueList");
        }

        private void fieldList_Changed(object sender, ListChangedEventArgs<CollectFieldItem> e)
        {
            NotifyPropertyChanged("FieldList");
        }

        /// <summary>
        /// Only a folder starting with ".\" is resolved against basePath, and any other value is
        /// returned as stored. For example, basePath "C:\Proj" with ".\MyDocumentsToTrain" combines
        /// to "C:\Proj\.\MyDocumentsToTrain", which GetFullPath normalizes to
        /// "C:\Proj\MyDocumentsToTrain".
        /// </summary>
        public string GetAbsoluteCollectionFolder(string basePath)
        {
            if (collectionFolder.StartsWith(@".\"))
            {
                return Path.GetFullPath(Path.Combine(basePath, collectionFolder));
            }
            else
            {
                return collectionFolder;
            }
        }

        /// <summary>
        /// This is the inverse of GetAbsoluteCollectionFolder. It stores absolutePath relative to
        /// basePath when it starts with basePath as text, and unchanged otherwise; both assignments
        /// go through the property, so PropertyChanged fires.
        /// </summary>
        public void SetCollectionFolder(string absolutePath, string basePath)
        {
            if (absolutePath.StartsWith(basePath))
            {
                string relativeFolder = absolutePath.Substring(basePath.Length);
                // For example, base "C:\Proj" and absolute "C:\Proj\Docs" leave "\Docs", which
                // becomes ".\Docs". Equal paths leave an empty remainder, which is stored as ".\"
                // so it still resolves to the base.
                if (relativeFolder.Length == 0)
                    relativeFolder = @".\";
                else if (relativeFolder[0] == '\\')
                    relativeFolder = "." + relativeFolder;
                this.CollectionFolder = relativeFolder;
            }
            else
            {
                this.CollectionFolder = absolutePath;
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached; the name passed must match the property name
        /// for bindings to update.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
    }
}
