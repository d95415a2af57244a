namespace Lorvidex.Services
{
    /// <summary>
    /// Cancel is 0 and so is the default mode.
    /// </summary>
    public enum DatapoolClosingMode
    {
        Cancel = 0,
        Save = 1,
        Reject = 2,
        // a skipped document is left unsaved for the next
        Skip = 3
    }
}
