namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Customization.Lib.Impl;
    
    /// <summary>
	/// Defines a WritableProjectItem internal, i.e. a project item from which the changes are written 
    /// to the file system.
	/// <para/>
	/// A wirtablePart has always a baseProjectObject and iproject part - used in all derived classes
    /// which want to be writable
    /// therefore its internal only
    /// </summary>
    public interface IWritableProjectItemInternal
    {
        /// <summary>
        /// Writes this project item to the project data directory.
        /// <para/>
        /// Invoked by the IBaseProjectObject aspect (see ProjectObjectInfo)
        /// </summary>
        void Write();
    }
}
