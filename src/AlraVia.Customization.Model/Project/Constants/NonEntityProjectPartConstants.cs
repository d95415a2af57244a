namespace AlraVia.Customization.Model.Project.Constants
{
	/// <summary>
	/// This class contains public constants for various communication actions between the modellibrary 
	/// and the Maintenance Tool
	/// </summary>
	public class NonEntityProjectPartConstants
	{
		/// <summary>
		/// Identifier of the project class
		/// </summary>
		public const string Project = "Project";
	}
}
