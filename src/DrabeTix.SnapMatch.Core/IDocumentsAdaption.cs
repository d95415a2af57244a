using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for adaptiong of all trained documents.
	/// </summary>
	public interface IDocumentsAdaption
	{
		/// <summary>
		/// Clear all stored documents.
		/// </summary>
		void Clear();

		/// <summary>
		/// Add a new document representing a sample of known data
		/// to be used for training.
		/// </summary>
		/// <param name="content">document i.e. known data.</param>
		void AddDocument(string content);

		/// <summary>
		/// Load classifier from stream.
		/// </summary>
		/// <param name="stream">Input stream where the classifier is read from.</param>
		void Load(Stream stream);

		/// <summary>
		/// Save classifier to stream.		
		/// </summary>
		/// <param name="stream">Output stream to the classifier is saved to.</param>
		void Save(Stream stream);

		/// <summary>
		/// Returns informations of the structured document.
		/// </summary>
		/// <param name="stream">Stream for requested information.</param>
		/// <returns>Requested information.</returns>
		string GetHtmlInformation(Stream stream);

		/// <summary>
		/// Returns informations of the plain document.
		/// </summary>
		/// <param name="stream">Stream for requested information.</param>
		/// <returns>Requested information.</returns>
		string GetTextInformation(Stream stream);

		/// <summary>
		/// Write all stop features to the given stream.
		/// </summary>
		/// <param name="output">Details</param>
		void WriteStopFeatures(StringWriter output);
	}
}
