using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// A named normalization step.
    /// </summary>
    public interface INormAction
    {
        string Name { get; set; }
        NormResult Normalize(string value);
    }

    /// <summary>
    /// Base of all norm actions: a named, described step that normalizes a string. An action made
    /// with a normalization joins that normalization's Actions, where sequences can share it.
    /// </summary>
    public abstract class NormAction : INormAction, ICloneable, INotifyPropertyChanged
    {
        protected NormalizationBase norm;
        private string name;
        private string description;
        private string errorMessage;
        private Guid guid = Guid.NewGuid();

        protected NormAction()
        {
            name = GetType().Name;
        }

        /// <summary>
        /// Inserts the action into the Actions of the given normalization (none when it is null).
        /// </summary>
        protected NormAction(NormalizationBase norm, string name)
        {
            this.norm = norm;
            this.name = name;
            if (norm != null)
                norm.Actions.Add(this);
        }

        [XmlAttribute]
        public string Name { get { return name; } set { if (name != value) { name = value; OnPropertyChanged("Name"); } } }

        [XmlAttribute]
        public string Id { get { return guid.ToString(); } set { guid = new Guid(value); } }

        public string Description { get { return description; } set { if (description != value) { description = value; OnPropertyChanged("Description"); } } }

        /// <summary>
        /// The message a failed result of this action carries; null keeps the message the step gave.
        /// </summary>
        public string ErrorMessage { get { return errorMessage; } set { if (errorMessage != value) { errorMessage = value; OnPropertyChanged("ErrorMessage"); } } }

        [XmlIgnore]
        public NormalizationBase Normalization { get { return norm; } set { norm = value; } }

        public abstract NormResult Normalize(string value);

        /// <summary>
        /// A failed result takes this action's ErrorMessage where one is set.
        /// </summary>
        protected NormResult CheckErrorMessage(NormResult result)
        {
            if (!result.Succeeded && !string.IsNullOrEmpty(errorMessage))
                result.Message = errorMessage;
            return result;
        }

        /// <summary>
        /// A new instance of the same type (a public parameterless constructor is needed) with the
        /// name, description, error message and normalization; subclasses copy their own settings.
        /// </summary>
        public virtual object Clone()
        {
            NormAction clone = (NormAction)Activator.CreateInstance(GetType());
            clone.name = name;
            clone.description = description;
            clone.errorMessage = errorMessage;
            clone.norm = norm;
            return clone;
        }

        public override string ToString()
        {
            return name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Actions by position or by name (null when no action has the name).
    /// </summary>
    public class NormActionList : BindingList<NormAction>
    {
        public NormAction this[string name]
        {
            get
            {
                foreach (NormAction action in this)
                {
                    if (action.Name == name)
                        return action;
                }
                return null;
            }
        }

        /// <summary>
        /// The first of baseName + start, baseName + (start + 1), ... that no action bears; a
        /// negative start offers baseName itself first, then baseName + 1 on.
        /// </summary>
        public string GetUniqueName(string baseName, int start)
        {
            if (start < 0)
            {
                if (this[baseName] == null)
                    return baseName;
                start = 1;
            }
            for (int i = start; ; i++)
            {
                if (this[baseName + i] == null)
                    return baseName + i;
            }
        }
    }
}
