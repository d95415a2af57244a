namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Threshold outcome; Reject marks the result field Modified.
    /// </summary>
    public enum State
    {
        Wrong,
        Reject,
        RejectCorrect,
        Correct,
        // The states below are read by the design's views and the training; the thresholds
        // give only the four above, and Invalid marks "no state yet".
        Empty,
        None,
        Substitution,
        UnknownReference,
        Unknown,
        Invalid,
        False,
        Warning,
        Unrecognized,
        AutoTrained,
        Good,
        Medium
    }
}
