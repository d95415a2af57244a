/*
 * Keeps three per-field switches and reports each change through INotifyPropertyChanged so that
 * bound views can follow them. Every setter returns early when the value is unchanged, so an event
 * fires only on a real change.
 */
using System.ComponentModel;

namespace DrabeTix.Art.Engine.Interface
{
    public class FieldSetting : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Enhancement is on by default, while pinning and the same-character-count flag start off.
        /// </summary>
        private bool keyBasedEnhancement = true;
        private bool isPinned = false;
        private bool sameCharacterCountOnSample; 
 
        #endregion

        #region Properties

        public bool IsPinned
        {
            get { return isPinned; }
            set
            {
                if (isPinned == value)
                    return;
                isPinned = value;
                OnPropertyChanged("IsPinned");
            }
        }

        public bool KeyBasedEnhancement
        {
            get { return keyBasedEnhancement; }
            set
            {
                if (keyBasedEnhancement == value)
                    return;
                keyBasedEnhancement = value;
                OnPropertyChanged("KeyBasedEnhancement");
            }
        }

        public bool SameCharacterCountOnSample
        {
            get { return sameCharacterCountOnSample; }
            set
            {
                if (sameCharacterCountOnSample == value)
                    return;

                this.sameCharacterCountOnSample = value;
                OnPropertyChanged("SameCharacterCountOnSample");
            }
        } 

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, and the null check skips the call when there
        /// are no subscribers. Subclasses may override it.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        } 
        #endregion

        /// <summary>
        /// Copies all three values onto the target. IsPinned is written straight to the target's
        /// field, so the target raises no event for it. The other two go through their setters and
        /// notify only if they change.
        /// </summary>
        public void CopyTo(FieldSetting setting)
	    {
            setting.KeyBasedEnhancement = this.KeyBasedEnhancement;
            setting.isPinned = this.IsPinned;
            setting.SameCharacterCountOnSample = this.SameCharacterCountOnSample;  
	    }
    }
}
