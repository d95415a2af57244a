namespace AlraVia.Customization.Model.DataDict
{
    using AlraVia.Cafe.Model;

    /// <summary>
    /// Defines a type internal with localized display information.
    /// </summary>
    public interface ITypeInternal : IEntityInternal
    {

        #region Properties
        /// <summary>
        /// Short display name
        /// </summary>
        LocalizedString ShortDisplayNameEx { get; set; }

        /// <summary>
        /// Long display name
        /// </summary>
        LocalizedString LongDisplayNameEx { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        LocalizedString DescriptionEx { get; set; }
        #endregion // Properties
    } // interface ITypeInternal
} // namespace AlraVia.Customization.Model.DataDict
