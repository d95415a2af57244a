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
        Correct
    }
}
