/*
 * Base of the string norms: each subclass installs an OCR format rule, and Norm resets it,
 * interprets the value and turns a negative status into an OcrNormException carrying the rule's
 * message. Clone creates a fresh instance of the runtime type through its parameterless
 * constructor, so subclasses get a new rule and then copy their own settings. Name and subclass
 * properties raise PropertyChanged through OnPropertyChanged.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using DrabeTix.Rules.OcrNorm.OCRFormat;


namespace DrabeTix.Rules.OcrNorm
{    
    public abstract class NormBase : IOcrNorm, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by each subclass constructor; Norm uses it without a null check, so a subclass must
        /// assign it unless it overrides Norm.
        /// </summary>
        protected IOcrFormatRule rule;
        string name;

        public NormBase()
        {
        }
        protected NormBase(IOcrFormatRule rule)
        {
            this.rule = rule;
        }

        [XmlAttribute()]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Name of the String Rule")]
        public string Name
        {
            get { return name; }
            set 
            {
                // Assigning the same name raises no event.
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        [XmlIgnore()]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Class Description for the Rule")]
        public string Type
        {
            get
            {
                // Full type name plus the assembly's simple name, e.g.
                // "DrabeTix.Rules.OcrNorm.Amount,DrabeTix.Rules.OcrNorm", a form Type.GetType
                // accepts.
                return GetType().FullName + "," + GetType().Assembly.FullName.Split(new char[] { ',' })[0];
            }
            // The setter discards any value, so the property always reports the runtime type.
            set
            {
            }
        }

        #region IOcrNorm Members

        public virtual string Norm(string value)
        {
            // Reset before interpreting, since the rule instance is reused across calls.
            rule.Reset();
            string result;
            result = rule.Interpret(value);
            // Failure is signalled by exception here, which callers such as OcrNormAction catch.
            if (rule.Status < 0)
                throw new OcrNormException(rule.Message);
            else
                return result;
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // Needs a public parameterless constructor on the runtime type; that constructor
            // installs a new rule.
            NormBase myobj = (NormBase)Activator.CreateInstance(this.GetType());
            // Only the name is copied here; event subscribers are not carried over.
            myobj.name = this.name;
            return myobj;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Skips raising when nobody is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
