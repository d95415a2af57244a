namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Navigation steps through the training resources.
    /// </summary>
    public enum Move
    {
        /// <summary>
        /// Geht zum ersten Resource.
        /// </summary>
        First,
        /// <summary>
        /// Geht einen Resource zurück.
        /// </summary>
        Previous,
        /// <summary>
        /// Geht zum nächsten Resource.
        /// </summary>
        Next,
        /// <summary>
        /// Geht zum letzten Resource.
        /// </summary>
        Last
    }
}
