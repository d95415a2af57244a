using DrabeTix.ArtClient;
using DrabeTix.Data.Xml.Design;

// Written from its callers (the save commands of the samples and of the training candidates):
// the base of a save command, which works on the document data source handed to it and, for a
// training candidate, on the candidates' data source.
namespace DrabeTix.Art.Design.Commands
{
	internal abstract class SaveDocumentHandler : ISaveDocumentHandler, ISupportDocumentDataSource, ISupportCandidateDataSource
	{
		private IDocumentDataSource documentDataSource;
		private CandidateDataSource candidateDataSource;

		public abstract void Run();

		public abstract bool Available { get; }

		public abstract void UpdateUI();

		public IDocumentDataSource DocumentDataSource
		{
			get { return documentDataSource; }
			set { documentDataSource = value; }
		}

		public CandidateDataSource CandidateDataSource
		{
			get { return candidateDataSource; }
			set { candidateDataSource = value; }
		}
	}
}
