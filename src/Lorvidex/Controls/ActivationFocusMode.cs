namespace Lorvidex.Controls
{
    /// <summary>
    /// When a view of a flow panel takes the focus; default(ActivationFocusMode) is None.
    /// </summary>
    public enum ActivationFocusMode
    {
        None=0,
        AllwaysOnActivate=1,
    }
}
