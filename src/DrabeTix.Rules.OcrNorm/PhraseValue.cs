/*
 * Phrase and replacement value pair, serialized as XML attributes and raising PropertyChanged when
 * either changes. CompareTo orders by the phrase with the default string comparison, while the
 * lists here sort and search with the case-insensitive PhraseValueComparer.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DrabeTix.Rules.OcrNorm
{
    public class PhraseValue: IComparable<PhraseValue>, INotifyPropertyChanged
    {
        private string phrase;
        private string value;


        /// <summary>
        /// Sets the fields directly, so construction raises no event.
        /// </summary>
        public PhraseValue(string phrase, string value)
        {
            this.phrase = phrase;
            this.value = value;
        }

        /// <summary>
        /// Parameterless constructor as XML serialization requires; both strings stay null.
        /// </summary>
        public PhraseValue()
            : base()
        {
        }

        [XmlAttribute]
        public string Phrase
        {
            get { return phrase; }
            set
            {
                // Same text raises no event.
                if (phrase!=value)
                {
                    phrase = value;
                    OnPropertyChanged("Phrase");
                }
            }
        }

        [XmlAttribute]
        public string Value
        {
            get { return this.value; }
            set {
                // Compares with the field, since the parameter shadows its name.
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        #region ICloneable Members

        internal PhraseValue Clone()
        {
            // New object with the same strings; event subscribers are not copied.
            PhraseValue myobj = new PhraseValue(phrase, value);
            return myobj;
        }


        public int CompareTo(PhraseValue other)
        {
            // Throws if this entry's phrase is null.
            return phrase.CompareTo(other.phrase);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
