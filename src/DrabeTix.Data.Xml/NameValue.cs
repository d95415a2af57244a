/*
 * Two identical structs, each pairing a public name string with a value string, filled either
 * through the two-argument constructor or by assigning the fields directly.
 */
namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for NameValue.
	/// </summary>
	public struct NameValue
	{
		public NameValue(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}

		#region member Name
		public string Name;
		#endregion member Name

		#region member Value
		public string Value;
		#endregion member Value
	}

	public struct CopyOfNameValue
	{
		public CopyOfNameValue(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}

		#region member Name
		public string Name;
		#endregion member Name

		#region member Value
		public string Value;
		#endregion member Value
	}
}
