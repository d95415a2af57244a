namespace Lorvidex.Controls
{
    /// <summary>
    /// The only member is 1, so default(ActivationFocusMode), which is 0, matches no named value.
    /// </summary>
    public enum ActivationFocusMode
    {
        AllwaysOnActivate=1,
    }
}
