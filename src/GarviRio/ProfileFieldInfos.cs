using System.Collections.Generic;

namespace GarviRio
{
	/// <summary>
	/// Summary description for ProfileFieldInfos.
	/// </summary>
	public class ProfileFieldInfo
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; } = string.Empty;
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		public string Type { get; set; } = string.Empty;
        public bool IsStructure { get; set; } = false;
        public bool IsCustom { get; set; } = false;
		/// <summary>
		/// Gets or sets the external name.
		/// </summary>
		/// <value>
		/// The external name.
		/// </value>
		public string ExternalName { get; set; } = string.Empty;
        public ProfileFieldInfo(string name, string type, bool isStructure, bool isCustom, string externalName)
		{
			Name = name;
			Type = type;
            IsStructure = isStructure;
            IsCustom = isCustom;
			ExternalName = externalName;
		} // constructor
	} // class ProfileFieldInfo

	/// <summary>
	/// Represents a part of a database table schema.
	/// </summary>
	public class ProfileFieldInfos : List<ProfileFieldInfo>
	{
        public char Delimiter { get; set; } = ProfileHelper.ItemSeparatorSymbol;

        /// <summary>
		/// Initializes a new instance of the <see cref="ProfileFieldInfos"/> class.
		/// </summary>
		/// <param name="delimiter">The delimiter.</param>
		public ProfileFieldInfos(char delimiter)
		{
			Delimiter = delimiter;
		} // constructor

		/// <summary>
		/// Append the specified profile fields to the database table schema.
		/// </summary>
		/// <param name="fields">The fields.</param>
		public void Add(GarviRio.ProfileField[] fields)
		{
			foreach (GarviRio.ProfileField field in fields)
			{
				Add(field, string.Empty, string.Empty, string.Empty);
			}
		} // Add

		/// <summary>
		/// Recursive method to add fields to database table schema.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="namePrefix">The name prefix.</param>
		/// <param name="typePrefix">The type prefix.</param>
		/// <param name="externalNamePrefix">The external name prefix.</param>
		private void Add(ProfileField field, 
            string namePrefix, 
            string typePrefix, 
            string externalNamePrefix)
		{
			// Flattens nested fields into one row each. For a list "Addr" of type address with
			// subfield "City" of type text, the rows are "Addr"/"address" and
			// "Addr°City"/"address°text".
			string name = namePrefix + field.Name;
			string type = field.Type.Type.ToString();
			string dbtype = typePrefix + type;
            bool isStructure = field is ProfileListField;

			// A field's own external name replaces the whole inherited prefix, not just its last
			// segment.
			string externalName = field.ExternalName.Length > 0 
				? field.ExternalName 
				: externalNamePrefix + field.Name;

            ProfileFieldInfo info = new ProfileFieldInfo(name, dbtype, isStructure, field.Custom, externalName);
			base.Add(info);

			if (isStructure)
			{
				ProfileListField list = field as ProfileListField;
				namePrefix = namePrefix + field.Name + Delimiter.ToString();
				typePrefix = typePrefix + type + Delimiter.ToString();
				// Children of a field with an external name are prefixed by that name instead of
				// the internal path.
				externalNamePrefix = field.ExternalName.Length > 0 
					? field.ExternalName + Delimiter.ToString()
					: externalNamePrefix + field.Name + Delimiter.ToString();

				foreach (ProfileField subfield in list.SubFields)
				{
					Add(subfield, namePrefix, typePrefix, externalNamePrefix);
				}
			}
		} // Add
	} // class ProfileFieldInfos
} // namespace GarviRio
