namespace DrabeTix.Modules.Art
{
    using DrabeTix.Collections;
    using DrabeTix.Data.Xml;

    /// <summary>
    /// The voter module's settings as the sitemap stores them: the voting of each listed field, the
    /// voting of all other fields, and whether the extraction and ART documents stay in the result.
    /// </summary>
    public class VoterTransformerSettings : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool keepIntermediateResults;
        private VoterItem defaultVoterItem = new VoterItem();
        private NotifyList<VoterItem> voterItems = new NotifyList<VoterItem>();

        public VoterTransformerSettings()
        {
            voterItems.Changed += voterItems_Changed;
        }

        /// <summary>Keeps the extraction and ART documents under the voted document.</summary>
        public bool KeepIntermediateResults
        {
            get { return keepIntermediateResults; }
            set { if (value != keepIntermediateResults) { keepIntermediateResults = value; NotifyPropertyChanged("KeepIntermediateResults"); } }
        }

        /// <summary>The voting of the fields that no item of <see cref="VoterItems"/> names.</summary>
        public VoterItem DefaultVoterItem
        {
            get { return defaultVoterItem; }
            set { if (value != defaultVoterItem) { defaultVoterItem = value; NotifyPropertyChanged("DefaultVoterItem"); } }
        }

        public NotifyList<VoterItem> VoterItems
        {
            get { return voterItems; }
            set { if (value != voterItems) { voterItems = value; NotifyPropertyChanged("VoterItems"); } }
        }

        /// <summary>The first item that names the field, else the default item.</summary>
        public VoterItem FindVoterItem(IField field)
        {
            foreach (VoterItem item in voterItems)
            {
                if (item.IsFor(field.Name))
                    return item;
            }
            return defaultVoterItem;
        }

        private void voterItems_Changed(object sender, ListChangedEventArgs<VoterItem> e)
        {
            NotifyPropertyChanged("VoterItems");
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }
    }
}
