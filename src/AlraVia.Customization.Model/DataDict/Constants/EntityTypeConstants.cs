namespace AlraVia.Customization.Model.DataDict.Constants
{
	/// <summary>
	/// Class of constants with which the strings for the properties
	/// of the entity type <see cref="AlraVia.Customization.Model.DataDict.IEntityType"/> can be defined.
	/// </summary>
	public static class EntityTypeConstants
	{
		/// <summary>
		/// Name for the PrimitiveDescriptors Property
		/// </summary>
		public const string PrimitiveDescriptors = "PrimitiveDescriptors";
		/// <summary>
		/// Name for the RelationDescriptors Property
		/// </summary>
		public const string RelationDescriptors = "RelationDescriptors";
		/// <summary>
		/// Name for the IndexDefinitions Property
		/// </summary>
		public const string IndexDefinitions = "IndexDefinitions";
		/// <summary>
		/// Name for the Filters Property
		/// </summary>
		public const string Filters = "Filters";
	}
}
