/*
 * Groups several string sets, one per region or alternative reading, as a list result. Sets come
 * from a serialized list, named by index, or from a datapool field whose own children and whose
 * alternatives' children each form one set.
 */
using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bob
{
    /// <summary>
    /// Object set for results in for multiple regions. 
    /// </summary>
    public partial class BobStringSetsResult : BobListResult
    {
        public BobStringSetsResult()
        {
        }

        public BobStringSetsResult(string name, BobStringSetResult[] elements)
            : base(name)
        {
            Elements = elements;
        }

        public BobStringSetsResult(string name)
            : this(name, new BobStringSetResult[0])
        {
        }

        public BobStringSetsResult(StringSetsSerializationResult result)
            : base(result)
        {
            // The loop runs over the Elements array left by the base constructor, rebuilding each
            // slot from the serialized item at the same index and naming it "0", "1" and so on.
            for (var i = 0; i < Elements.Length; i++)
            {
                Elements[i] = new BobStringSetResult(result.Items[i]) { Name = i.ToString() };
            }
        }

        /// <summary>
        /// Create from Fields. Each field becomes BobStringSetResult
        /// </summary>
        public BobStringSetsResult(IField datapoolField) : base(datapoolField)
        {
            this.Confidence = (int)datapoolField.Confidence;

            List<BobStringSetResult> sets = new List<BobStringSetResult>();

            // The main field's children form the first set; any field without children, main or
            // alternative, adds no set, so the result can be empty.
            if (datapoolField.Fields.Count > 0)
            {
                sets.Add(new BobStringSetResult(datapoolField, true));
            }

            foreach (IField field in datapoolField.Alternatives)
            {
                if (field.Fields.Count > 0)
                {
                    // The initializer runs after the constructor, so the alternative's own
                    // confidence replaces the last child's confidence set there.
                    var bssr = new BobStringSetResult(field, true) { Confidence = (int)field.Confidence };
                    sets.Add(bssr);
                }
            }

            this.Elements = sets.ToArray();
        }

        public void PrintDiag(DrabeTix.Diagnostics.Tracing.ITrace trace, string headerString)
        {
            if (!trace.IsFinestEnabled) return;
            int iStringSet = 0;
            trace.WriteFinest(headerString);
            foreach (BobStringSetResult stringSet in this.Elements)
            {
                // Sets are numbered from 1 in the headers.
                stringSet.PrintDiag(trace, string.Format("StringSet {0}: conf={1}", ++iStringSet, stringSet.Confidence));
            }
        }

        public override SerializationResult ToSerializationResult()
        {
            return new StringSetsSerializationResult(this);
        }
    }
}
