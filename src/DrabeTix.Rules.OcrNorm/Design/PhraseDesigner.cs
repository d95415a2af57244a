/*
 * Edits a Phrase norm through a match rate in a numeric box and a grid of phrase/value pairs.
 * Setting stores the Phrase, shows its rate, and wraps its PhraseValues in a BindingList that the
 * grid binds to. Each list change, and the getter too, copies the grid's rows into a fresh List
 * assigned back to PhraseValues, while rate changes are written back as an int.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Provides the designer for a phrase norm
    /// </summary>
    public partial class PhraseDesigner : UserControl, IOcrNormDesigner
    {
        Phrase phrase;
        BindingList<PhraseValue> bindingListSearchReplace;

        /// <summary>
        /// Constructor
        /// </summary>
        public PhraseDesigner()
        {
            InitializeComponent();
        }
        

        public NormBase Setting
        {
            get
            {
                phrase.PhraseValues = new List<PhraseValue>(bindingSourceReplaceList.DataSource as BindingList<PhraseValue>);

                return phrase;

            }
            set
            {
                // A norm that is not a Phrase becomes null here.
                phrase = value as Phrase;


                // The box keeps its default range of 0 to 100, so a MatchRate outside that range
                // throws. Setting the value also fires the handler, which writes the rate back
                // into the new phrase.
                numericUpDownRelSimilarity.Value = (decimal)phrase.MatchRate;

                if (bindingListSearchReplace != null)
                {
                    bindingListSearchReplace.ListChanged -= new ListChangedEventHandler(bindingListSearchReplace_ListChanged);
                }

                bindingListSearchReplace = new BindingList<PhraseValue>(phrase.PhraseValues);
                bindingListSearchReplace.ListChanged += new ListChangedEventHandler(bindingListSearchReplace_ListChanged);
                bindingSourceReplaceList.DataSource = bindingListSearchReplace;
            }
        }

        private void bindingListSearchReplace_ListChanged(object sender, ListChangedEventArgs e)
        {
            phrase.PhraseValues = new List<PhraseValue>(bindingSourceReplaceList.DataSource as BindingList<PhraseValue>);
        }

        private void numericUpDownRelSimilarity_ValueChanged(object sender, EventArgs e)
        {
            phrase.MatchRate = (int)numericUpDownRelSimilarity.Value;
        }
    }
}
