using ContSelfAdapt;
using System;

namespace Bob
{
    /// <summary>
    /// Holds Feedback of all FeedbackTypes for a specific granularity of feedback
    /// </summary>
    public class FeedbackEntity
    {
        /// <summary>
        /// Feedback of the three kinds is held per Id; any kind may be null.
        /// </summary>
        public FeedbackEntity()
        {
        }

        public BobStringSetResult snapMatch { get; set; }
        public BobStringSetResult reverseReading { get; set; }
        public BobStringSetResult textBuilder { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Not changed anywhere in these files.
        /// </summary>
        public int UsageCounter { get; set; }

        public int Version { get; set; }

    }
}
