/*
 * Groups the fixed settings, variable settings and connection settings into one unit that can be
 * cloned and merged. Merge folds another instance into this one and reports whether any part
 * changed, which Model uses to decide whether to raise its event.
 */
using System;
using DrabeTix.Art.Repository;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
    public class RetrievalSettings: ICloneable
    {
        #region Member
        internal static string fixedSettingsRootNodeName = "FixedSettings";
        internal static string variableSettingsRootNodeName = "VariableSettings";

        internal static String classAttributeName = "class";
        internal static String showAttributeName = "show";
        internal static String fromAttributeName = "from";
        internal static String tillAttributeName = "till";
        internal static String equalToAttributeName = "equalTo";
        #endregion // Member

        #region Constructor
        /// <summary>
        /// Every part starts as a new empty instance, so none of the three fields is null.
        /// </summary>
        public RetrievalSettings()
        { }
        #endregion // Constructor

        #region Properties
        private FixedSettings fixedSettings = new FixedSettings();

        public FixedSettings FixedSettings
        {
            get { return fixedSettings; }
            set 
            {
                // Null is rejected so that Clone and Merge can use the part without checking it.
                if (value == null) throw new ArgumentNullException("value"); 
                fixedSettings = value; 
            }
        }

        private VariableSettings variableSettings = new VariableSettings();
        public VariableSettings VariableSettings
        {
            get { return variableSettings; }
            set 
            {
                if (value == null) throw new ArgumentNullException("value"); 
                variableSettings = value; 
            }
        }

        private Settings settings = new Settings();
        /// <summary>
        /// There is no setter; the connection settings are replaced only through Merge.
        /// </summary>
        public Settings Settings 
        { 
            get{ return this.settings;} 
        }
        #endregion // Properties

        #region ICloneable
        /// <summary>
        /// Each part is built with its own Clone instead of being copied by reference.
        /// </summary>
        public object Clone()
        {
            RetrievalSettings result = new RetrievalSettings();
            result.fixedSettings = (FixedSettings)this.fixedSettings.Clone();
            result.variableSettings = (VariableSettings)this.variableSettings.Clone();
            result.settings = (Settings)this.settings.Clone();
            return result;
        }
        #endregion // ICloneable

        #region Methods
        /// <summary>
        /// All three merges run even after an earlier one has reported a change. Fixed and variable
        /// settings merge through their own Merge, while differing connection settings are taken
        /// over as the same object that newSettings holds.
        /// </summary>
        public bool Merge(RetrievalSettings newSettings)
        {
            if(newSettings==null) throw new ArgumentNullException("newSettings");

            bool changed=false;
            if( this.fixedSettings.Merge( newSettings.fixedSettings ) )
                changed=true;
            if( this.variableSettings.Merge( newSettings.variableSettings ) )
                changed=true;

            if (this.settings.CompareTo(newSettings.settings) != 0)
            {
                this.settings = newSettings.settings;
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Only the computer and database names are checked; the instance name is not. An empty
        /// string counts as missing, so a ComputerName of "" gives false.
        /// </summary>
        public bool RepositoryInfoAvailable()
        {
            return
            (
                this.Settings.ComputerName != null && this.Settings.ComputerName.Length>0
            )
            &&
            (
                this.Settings.DatabaseName != null && this.Settings.DatabaseName.Length > 0
            );
        }
        #endregion // Methods
    }
}
