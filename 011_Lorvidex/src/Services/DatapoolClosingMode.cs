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
        // the business application's names: a confirmed document is saved; a skipped one is left
        // unsaved for the next
        Confirm = Save,
        Skip = 3
    }
}
