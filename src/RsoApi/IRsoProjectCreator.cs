using RecoStar;

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public interface IRsoProjectCreator
	{
		#region Public Methods

		/// <summary>
		/// Creates a complete project including all read fields
		/// </summary>
		PProject CreateProject(RsoFieldDescription fieldDescription);

		/// <summary>
		/// Applies unicode props and zone to read fields
		/// </summary>
		void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project);

		#endregion Public Methods
	}
}
