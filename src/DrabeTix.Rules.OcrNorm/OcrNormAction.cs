/*
 * Norm action that runs a sequence of string norms and reports failure through the action's error
 * message. It keeps the sequence's name equal to its own: each constructor subscribes to its own
 * PropertyChanged and copies Name over on every change. Property changes inside the sequence are
 * re-raised as this action's own. An OcrNormException from any norm in the sequence yields the
 * original value with the error message.
 */
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Rules.OcrNorm.OCRFormat;
using System.Xml.Serialization;
using System.ComponentModel;

namespace DrabeTix.Rules.OcrNorm
{
    [NormActionDescriptor("DrabeTix.Rules.OcrNorm.Xml.OcrNormActionDescriptor,DrabeTix.Rules.OcrNorm"),NormMenuAllowAttribute(Hide=true)]
    public class OcrNormAction : NormAction
    {
        StringRuleSequence stringRuleSequence;

        public StringRuleSequence StringRuleSequence
        {
            get { return stringRuleSequence; }
            set
            {
                // A null assignment is ignored, so once constructed the action always has a
                // sequence.
                if (value == null)
                    return;
                if (stringRuleSequence != null)
                {
                    // Detach from the old sequence so it no longer forwards changes here.
                    stringRuleSequence.PropertyChanged -= new PropertyChangedEventHandler(stringRuleSequence_PropertyChanged);
                }
                stringRuleSequence = value;
                stringRuleSequence.PropertyChanged += new PropertyChangedEventHandler(stringRuleSequence_PropertyChanged);
            }
        }

        void stringRuleSequence_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raised under the same property name.
            OnPropertyChanged(e.PropertyName);
        }

        public OcrNormAction()
            : base()
        {
            // Subscribed before the sequence exists so every later Name change is mirrored.
            this.PropertyChanged+=new PropertyChangedEventHandler(OcrNormAction_PropertyChanged);
            this.StringRuleSequence = new StringRuleSequence();
            // Copies the name the base constructor left in Name.
            stringRuleSequence.Name = this.Name;
        }

        public OcrNormAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
            this.PropertyChanged += new PropertyChangedEventHandler(OcrNormAction_PropertyChanged);
            this.StringRuleSequence = new StringRuleSequence();
            stringRuleSequence.Name = name;
        }

        void OcrNormAction_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                // Keeps the sequence's name equal to the action's.
                stringRuleSequence.Name = Name;
            }
        }

        public override NormResult Normalize(string value)
        {
            try
            {
                // Success returns directly, without CheckErrorMessage.
                return new NormResult(stringRuleSequence.Norm(value));
            }
            catch (OcrNormException)
            {
                // Any norm failing in the sequence drops all partial results and returns the
                // input.
                return CheckErrorMessage(new NormResult(value, ErrorMessage));
            }
        }

        public override object Clone()
        {
            OcrNormAction normAction = (OcrNormAction)base.Clone();
            // Through the property, so the clone subscribes to its own copied sequence.
            normAction.StringRuleSequence = stringRuleSequence.Clone() as StringRuleSequence;
            return normAction;
        }

    }
}
