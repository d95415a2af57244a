namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// interface to specify a loadable content within <code>ProjectObjectInfo</code>
    /// </summary>
    public interface ILoadableProjectObject
    {
        /// <summary>
        /// Loads the detailed information concerning the specified  project object.
        /// <para/>
        /// </summary>
        void Load(LoadLevel loadLevel);
    }
}
