namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Customization.Model.DataDict;

    /// <summary>
	/// Defines an ProjectItem with an attribute Entity; Such an ProjectItem would be an Entity
    /// which is not assigned to a project
    /// </summary>
    public interface IEntityProjectItemInternal
    {
        /// <summary>
        /// Gets and sets the entity of the ProjectItem
        /// </summary>
        IEntity Entity { get; set; }
    }
}
