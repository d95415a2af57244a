namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IComponent
	{
		/// <summary>
		/// 
		/// </summary>
		string Name
		{
			// Processor compares this name with the requested pipeline name when selecting by
			// name.
			get;
			set;
		}
	}
}
