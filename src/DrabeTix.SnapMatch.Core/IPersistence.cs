using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for classifier persistence.
	/// </summary>
	public interface IPersistence
	{
		/// <summary>
		/// Load match parameters, classifier from stream.
		/// </summary>
		/// <param name="stream">Stream to read classifier from.</param>
		/// <returns><see href="CoreParameters"> Core Parameters.</see></returns>
		CoreParameters Load(Stream stream);

        /// <summary>
        /// Load match parameters in classifier from stream, no need to read featurespace
        /// </summary>
        /// <param name="stream">Stream to read classifier from.</param>
        /// <returns><see href="CoreParameters"> Core Parameters.</see></returns>
        CoreParameters LoadParameters(Stream stream);

        /// <summary>
        /// Returns info of stored data in classifier.
        /// </summary>
        /// <returns>Summary information about number of records, features.</returns>
        string GetClassifierSummaryInfo();

		/// <summary>
		/// Save match parameters, classifier to stream.
		/// </summary>
		/// <param name="stream">Stream to write classifier to.</param>
		void Save(Stream stream);
	}
}
