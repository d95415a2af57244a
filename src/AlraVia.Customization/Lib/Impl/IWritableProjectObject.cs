namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// marker interface to specify a writable content within <code>ProjectObjectInfo</code>
    /// </summary>
    public interface IWritableProjectObject
    {
        /// <summary>
        /// Writes the project object
        /// </summary>
        void Write();
    }
}
