using System.Xml;
using DrabeTix.Data.Xml;

// Written from their callers: a candidate (an image document read from disc or from the training
// folder, with the data the sitemap made of it) and the proxy that the design wraps around it.
namespace DrabeTix.ArtClient
{
	/// <summary>
	/// One candidate document: its id, the file it was read from and its sitemap data.
	/// </summary>
	public class Candidate
	{
		private DataPool data;
		private string id;
		private string originalFile;

		public Candidate(DataPool data, string id, string originalFile)
		{
			this.data = data;
			this.id = id;
			this.originalFile = originalFile;
		}

		public DataPool Data
		{
			get { return data; }
		}

		public string Id
		{
			get { return id; }
		}

		public string OriginalFile
		{
			get { return originalFile; }
		}
	}

	/// <summary>
	/// A candidate as the client sees it: its sitemap result, whether that is valid, and the
	/// fulltext of its images.
	/// </summary>
	public interface ICandidateProxy
	{
		Candidate Candidate { get; }
		DataPool SitemapData { get; }
		bool IsValid { get; }
		string StateMessage { get; }
		string GetFullTextFileName(ImageSource image);
		XmlDocument GetFullText(ImageSource image);
	}

	/// <summary>
	/// A document of the repository as a list shows it.
	/// </summary>
	public interface IDocumentInfo
	{
		int DocumentId { get; }
		string Name { get; }
		string DocumentType { get; }
	}
}

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// A document asked of the repository is not there.
	/// </summary>
	public class ArtRepositoryException : System.Exception
	{
		public ArtRepositoryException(string message)
			: base(message)
		{
		}
	}
}

namespace DrabeTix.ArtClient.Utility
{
	/// <summary>
	/// What the ART repository made of a candidate: the document data, the sample it was matched
	/// with and the confidence of that match.
	/// </summary>
	public class ArtResult
	{
		private DataPool data;
		private long sampleId;
		private long confidence;
		private bool isValid;
		private string stateMessage;
		private string originalFile;

		public ArtResult(DataPool data, long sampleId, long confidence, bool isValid, string stateMessage, string originalFile)
		{
			this.data = data;
			this.sampleId = sampleId;
			this.confidence = confidence;
			this.isValid = isValid;
			this.stateMessage = stateMessage;
			this.originalFile = originalFile;
		}

		public DataPool Data
		{
			get { return data; }
		}

		public long SampleId
		{
			get { return sampleId; }
		}

		public long Confidence
		{
			get { return confidence; }
		}

		public bool IsValid
		{
			get { return isValid; }
		}

		public string StateMessage
		{
			get { return stateMessage; }
		}

		public string OriginalFile
		{
			get { return originalFile; }
		}
	}
}
