/*
 * Holds a versioned list of feedback entities and dumps them to the finest trace level. PrintDiag
 * does nothing unless finest tracing is enabled.
 */
using DrabeTix.Diagnostics.Tracing;
using System.Collections.Generic;

namespace Bob
{
    public class EntityModel
    {
        public int Version { get; set; }

        public List<FeedbackEntity> Entities { get; set; }

        public EntityModel()
        {
            Entities = new List<FeedbackEntity>();
        }

        public void PrintDiag(ITrace trace, string headerString)
        {
            if (!trace.IsFinestEnabled) return;

            int counter = 0;
            trace.WriteFinest(headerString);
            foreach (FeedbackEntity feedbackEntity in Entities)
            {
                // Entities are numbered from 1 in list order. Each one's three string-set results
                // are printed below it, and only when they are non-null.
                trace.WriteFinest(string.Format("FeedbackEntity {0}, ID={1}, UsageCounter={2}:", ++counter, feedbackEntity.Id, feedbackEntity.UsageCounter));
                if (feedbackEntity.snapMatch != null) feedbackEntity.snapMatch.PrintDiag(trace, "snapMatch Entity:");
                if (feedbackEntity.reverseReading != null) feedbackEntity.reverseReading.PrintDiag(trace, "reverseReading Entity:");
                if (feedbackEntity.textBuilder != null) feedbackEntity.textBuilder.PrintDiag(trace, "textBuilder Entity:");
            }
            // The blank line closes the block so consecutive dumps stay apart in the trace.
            trace.WriteFinest("");
        }
    }
}
