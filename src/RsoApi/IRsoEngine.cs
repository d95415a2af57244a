using System.Collections.Generic;
using RecoStar;

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public interface IRsoEngine
	{
		#region Public Methods

		/// <summary>
		/// </summary>
		/// <param name="inputImage"></param>
		/// <param name="taskDescription"></param>
		/// <returns>PTagWorkItem</returns>
		PTagWorkItem Work(PImageWorkItem inputImage, RsoFieldDescription taskDescription);

		/// <summary>
		/// </summary>
		/// <returns>PImageWorkItem or null if not successful</returns>
		PImageWorkItem WorkImaging(PImageWorkItem inputImage, RsoFieldDescription fieldDescription);

		/// <summary>
		/// </summary>
		void LoadLicense();

		/// <summary>
		/// </summary>
		/// <param name="country"></param>
		/// <param name="font"></param>
		/// <param name="syntax"></param>
		/// <returns></returns>
		string GetCharacterSet(string country, TextFont font, TextSyntax syntax);

		/// <summary>
		/// Returns available Form Operators (Countries)
		/// </summary>
		/// <returns></returns>
		List<string> GetCountryList();

		/// <summary>
		/// Has the image been processed with eText?
		/// </summary>
		/// <returns></returns>
		bool HasEText(PImageWorkItem image);

		/// <summary>
		/// Has the image been processed with BD?
		/// </summary>
		/// <returns></returns>
		bool HasBD(PImageWorkItem image);

		#endregion Public Methods
	}
}
