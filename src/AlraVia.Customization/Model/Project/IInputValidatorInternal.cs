namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// An <code>InputValidatorInternal</code> represents an ADC input validitation script.
    /// </summary>
    public interface IInputValidatorInternal
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the body.
        /// </summary>
        string Body { get; set; }
    }
}
