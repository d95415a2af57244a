/*
 * Phrase norm that maps recognized phrases to replacement values with the phrase format rule. The
 * list is kept as PhraseValue objects but handed to the rule as an XML string of phrase elements,
 * rebuilt only when the list's content differs from what was last sent. Similarity limits pass
 * straight to the rule, with MatchRate showing the relative one as a whole percentage. Clone
 * deep-copies the values and reapplies all settings through the setters so the clone's new rule is
 * configured.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using DrabeTix.Rules.OcrNorm.OCRFormat;
using System.Xml;
using System.Xml.Schema;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Phrases with replace values")]
    public class Phrase : NormBase
    {
        /// <summary>
        /// Typed view of the base rule, set by the constructor.
        /// </summary>
        private OCRFormat.Phrase phrase { get { return rule as OCRFormat.Phrase; } }
        /// <summary>
        /// Starts empty to match the initial content string below.
        /// </summary>
        private List<PhraseValue> phraseValues = new List<PhraseValue>();
        /// <summary>
        /// Content of the list last sent to the rule, so edits made in place are seen.
        /// </summary>
        private string phraseValuesContent = "0" + Environment.NewLine;

        public Phrase()
        {
            rule = new OCRFormat.Phrase();
        }

        public List<PhraseValue>  PhraseValues
        {
            get { return phraseValues; }
            set
            {
                // Compares content with the list last sent to the rule, not with the held list,
                // which the designer edits in place. Assigning an unchanged list rebuilds no XML
                // and raises no change.
                string content = ListPhraseValueContent(value);
                if(content != phraseValuesContent)
                {
                    // create new xml phrase list
                    XmlDocument xmlDoc=new XmlDocument();
                    XmlNode root=xmlDoc.AppendChild(xmlDoc.CreateElement("phraseList"));
                    foreach(PhraseValue phraseValue in value)
                    {
                        // Entries without a phrase are left out of the XML but stay in the held
                        // list.
                        if (phraseValue.Phrase == "" || phraseValue.Phrase == null)
                            continue;
                        XmlElement xmlElement=xmlDoc.CreateElement("phrase");
                        // Phrase and replacement become attributes, e.g. <phrase phrase="KR"
                        // value="SEK" />.
                        xmlElement.SetAttribute("phrase", phraseValue.Phrase);
                        xmlElement.SetAttribute("value", phraseValue.Value);
                        root.AppendChild(xmlElement); 
                    }
                    // The rule only learns of the list through this string.
                    phrase.PhraseXmlString = xmlDoc.OuterXml;
                    phraseValues = value;
                    phraseValuesContent = content;
                    OnPropertyChanged("PhraseValues");
                }
            }
        }

        private string ListPhraseValueContent(List<PhraseValue> phraseValues)
        {
            StringBuilder sb = new StringBuilder();
            // An empty list gives "0" plus a newline, the field's initial value, so assigning an
            // empty list to a new Phrase sends nothing to the rule.
            sb.AppendLine(phraseValues.Count.ToString());
            foreach (PhraseValue phraseValue in phraseValues)
            {
                // Pairs follow each other with no separator, e.g. (KR,SEK) and (EUR,EUR) add
                // "KR|SEKEUR|EUR" after the count line.
                sb.AppendFormat("{0}|{1}", phraseValue.Phrase, phraseValue.Value);
            }
            return sb.ToString();
        }


        public int AbsSimilarity
        {
            get 
            {
                return phrase.AbsSimilarity;
            }
            set
            {
                phrase.AbsSimilarity=value;
            }
        }


        public int MatchRate
        {
            get
            {
                // Scaled through decimal: 0.29 gives 29 here, while (int)(0.29 * 100) in double
                // arithmetic gives 28.
                return (int)((decimal)phrase.RelSimilarity * 100);
            }
            set
            {
                // Percent to fraction, e.g. 70 becomes 0.7; dividing by 100.0 avoids integer
                // division.
                phrase.RelSimilarity = value / 100.0;
            }
        }
        #region ICloneable Members

        public override object Clone()
        {
            Phrase  myobj=(Phrase)base.Clone();
            // Each entry is copied so editing the clone leaves this list alone.
            List<PhraseValue> values = new List<PhraseValue>();
            foreach (PhraseValue myValue in this.phraseValues)
            {
                values.Add(myValue.Clone());
            }
            // Through the setter so the clone's rule receives the phrase XML; an empty list sends
            // nothing, since its content matches the initial value.
            myobj.PhraseValues = values;
            myobj.AbsSimilarity = this.AbsSimilarity;
            // Copied after AbsSimilarity; each goes to the clone's rule by its own setter.
            myobj.MatchRate = this.MatchRate;
            return myobj;
        }

        #endregion
    }
}
