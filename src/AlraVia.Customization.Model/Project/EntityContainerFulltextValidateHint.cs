using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Class EntityContainerFulltextValidateHint
    /// </summary>
	public class EntityContainerFulltextValidateHint : AlraVia.Cafe.Model.ValidateHint
	{
        /// <summary>
        /// Readonly because the hint is fixed at construction; there is no setter.
        /// </summary>
        private readonly bool fulltextEnabled;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fulltextEnabled"></param>
		public EntityContainerFulltextValidateHint(bool fulltextEnabled)
			: base(null)
		{
            this.fulltextEnabled = fulltextEnabled;
        }

        /// <summary>
        /// Gets whether full text is enabled
        /// </summary>
        public bool FullTextEnabled
        {
            get { return this.fulltextEnabled; }
        }
    }
}
