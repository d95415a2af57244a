/*
 * Keeps a private working copy of retrieval settings, merges settings handed in by callers into
 * it, and reloads the list of variable field names when the connection settings differ, raising
 * SettingsChanged whenever anything changed. SetRetrievalSettings compares the connection settings
 * before merging, merges a clone, and only then refreshes field names. InternalRefreshFieldNames
 * fetches the names for the current document type, sorts them through SortFieldNames with the
 * sort-name dictionary, and hands them with the display-name dictionary to the variable settings,
 * whose answer decides whether the event fires.
 */
using DrabeTix.Art.Repository.Gui.Internal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
    public class Model
    {
        /// <summary>
        /// With this constructor both dictionaries stay null, so SortFieldNames returns its input
        /// unsorted.
        /// </summary>
        public Model()
        {
        }

        public Model(Dictionary<string, string> fieldNameDictionary)
        {
            this.fieldNameDictionary = fieldNameDictionary;
            // The sort dictionary starts as a copy of the display names, so later edits to the
            // caller's dictionary do not change the sort order.
            this.fieldSortNameDictionary = new Dictionary<string, string>(fieldNameDictionary);
        }

        public Model(Dictionary<string, string> fieldNameDictionary, Dictionary<string, string> fieldSortNameDictionary)
        {
            this.fieldNameDictionary = fieldNameDictionary;
            this.fieldSortNameDictionary = fieldSortNameDictionary;
        }

        public Dictionary<string, string> FieldNameDictionary { get { return fieldNameDictionary; } }
        Dictionary<string, string> fieldNameDictionary;
        Dictionary<string, string> fieldSortNameDictionary;

        public event EventHandler SettingsChanged;

        private RetrievalSettings retrievalSettings = new RetrievalSettings();
        public RetrievalSettings RetrievalSettings
        {
            // A clone is returned so edits to it cannot reach the model; changes must come back
            // through the setter to be merged and to raise SettingsChanged.
            get { return (RetrievalSettings)this.retrievalSettings.Clone(); }
            // Assigning through the property always clears the document type to an empty string.
            set { this.SetRetrievalSettings(value, ""); }
        }

        private string documentType = "";
        public string DocumentType { get { return this.documentType; } }

        public void SetRetrievalSettings( RetrievalSettings value, string documentType )
        {
            if (value == null) throw new ArgumentNullException("value");

            // The document type is stored before the refresh so that the fetch below uses it.
            this.documentType = documentType;

            bool changed=false;
            // The comparison must run before Merge, because Merge overwrites differing Settings
            // and the two would then match.
            bool settingsChanged = (this.retrievalSettings.Settings.CompareTo(value.Settings) != 0);
            // The incoming value is cloned so the model never holds objects the caller can still
            // change.
            if( this.retrievalSettings.Merge( (RetrievalSettings)value.Clone()) )
                changed = true;

            // Field names are fetched again only when the connection settings differed; a new
            // document type alone with the same settings does not trigger a fetch.
            if (settingsChanged && this.InternalRefreshFieldNames())
                changed = true;

            if (changed)
                this.OnSettingsChanged(EventArgs.Empty);
        }

        public bool RefreshFieldNames()
        {
            bool changed = this.InternalRefreshFieldNames();
            if (changed)
                this.OnSettingsChanged(EventArgs.Empty);
            return changed;
        }

        protected virtual void OnSettingsChanged(EventArgs e)
        {
            if (this.SettingsChanged != null)
                this.SettingsChanged(this, e);
        }

        private bool InternalRefreshFieldNames()
        {
            StringCollection fieldNames = null;
            // If any of the three names is null, no repository call is made and an empty list is
            // used; empty strings are not null and still lead to a fetch.
            if (this.retrievalSettings.Settings.ComputerName == null || this.retrievalSettings.Settings.InstanceName == null || this.retrievalSettings.Settings.DatabaseName == null)
            {
                fieldNames = new StringCollection();
            }
            else
            {
                // The previous cursor is restored in finally, so a failing fetch does not leave
                // the wait cursor showing.
                Cursor oldCursor = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (String.IsNullOrEmpty(this.documentType))
                        fieldNames = Tasks.GetVariableFieldNames(retrievalSettings.Settings);
                    else
                        fieldNames = Tasks.GetVariableFieldNames(retrievalSettings.Settings, this.documentType);
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
            fieldNames = this.SortFieldNames( fieldNames);
            // Whether the event fires depends on what the variable settings report for this sorted
            // list.
            return retrievalSettings.VariableSettings.RefreshFieldNames( fieldNames, this.fieldNameDictionary );
        }

        public StringCollection SortFieldNames(StringCollection fieldNames)
        {
            // Without a sort dictionary the same collection instance is returned, not a copy.
            if (this.fieldSortNameDictionary == null) return fieldNames;

            string[] tmp = new string[fieldNames.Count];
            fieldNames.CopyTo(tmp, 0);

            List<string> tmplist = new List<string>(tmp);
            // Keys missing from the dictionary sort by the key itself: with g1 mapped to "Title"
            // and g2 unmapped, "Title" is compared with "g2"; List.Sort does not keep the order of
            // equal sort names.
            tmplist.Sort(new Comparison<string>(delegate(string fieldGuid1, string fieldGuid2)
            {
                string fieldSortName1 = fieldGuid1;
                if (this.fieldSortNameDictionary.ContainsKey(fieldGuid1)) fieldSortName1 = this.fieldSortNameDictionary[fieldGuid1];

                string fieldSortName2 = fieldGuid2;
                if (this.fieldSortNameDictionary.ContainsKey(fieldGuid2)) fieldSortName2 = this.fieldSortNameDictionary[fieldGuid2];

                return fieldSortName1.CompareTo(fieldSortName2);
            }));

            StringCollection result = new StringCollection();
            result.AddRange(tmplist.ToArray());

            return result;
        }
    }
}
