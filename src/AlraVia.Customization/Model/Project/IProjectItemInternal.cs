namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines internal methods for ProjectItems.
	/// <para/>
	/// MUST be implemented by all project items
    /// </summary>
    public interface IProjectItemInternal
    {
        #region Implementation of IProjectItem Internal

        /// <summary>
        /// Retrieves whether this item has been modified or not
        /// </summary>
        bool IsModified { get;set;}

        #endregion


    }
}
