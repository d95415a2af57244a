namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Class QualifierParameter
    /// </summary>
	public class QualifierParameter
	{
		/// <summary>
		/// Both values are set only in the constructor and exposed read-only, so an instance never
		/// changes once it is made.
		/// </summary>
		private string identifier;
		private string propertyTypeName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="propertyTypeName"></param>
		public QualifierParameter(string identifier, string propertyTypeName)
		{
			this.identifier = identifier;
			this.propertyTypeName = propertyTypeName;
		}

        /// <summary>
        /// Gets the identifier
        /// </summary>
		public string Identifier
		{
			get { return this.identifier; }
		}

        /// <summary>
        /// Gets the property type name
        /// </summary>
		public string PropertyTypeName
		{
			get { return this.propertyTypeName; }
		}
	} 
}
