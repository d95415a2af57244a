using System.Windows.Forms;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.ArtClient.Utility;

// Written from its callers (the client manager, the candidate views and adapters, the design's
// command handlers): the list of candidates the client works on, the binding source that holds the
// current one, and the session and ART provider their results come from.
namespace DrabeTix.ArtClient
{
	/// <summary>
	/// Gives the ART result of a candidate.
	/// </summary>
	public interface IArtProvider
	{
		ArtResult Provide(ICandidateProxy candidateProxy);
	}

	/// <summary>
	/// An ancestor of the candidate proxies that names the ART provider they take their results from.
	/// </summary>
	public interface IBindingProxyArtProvider
	{
		IArtProvider ArtProvider { get; set; }
	}

	/// <summary>
	/// A consumer of the candidate source, handed it by the CandidateDataSourceDispatcher.
	/// </summary>
	public interface ISupportCandidateDataSource
	{
		CandidateDataSource CandidateDataSource { get; set; }
	}

	/// <summary>
	/// The candidates of a candidate source; each one added takes the list as its parent.
	/// </summary>
	public class CandidateBindingViewProxyList : BindingProxyList<CandidateBindingViewProxy>
	{
		public CandidateBindingViewProxyList(object parent)
			: base(parent)
		{
		}

		public CandidateBindingViewProxy Add(DataSchema schema, ICandidateProxy proxy)
		{
			CandidateBindingViewProxy candidate = new CandidateBindingViewProxy(schema, proxy);
			Add(candidate);
			return candidate;
		}

		public override void Attach(DataSchema schema, object dataObject, object data)
		{
		}

		public override void Detach()
		{
			foreach (CandidateBindingViewProxy candidate in this)
				candidate.Detach();
		}
	}

	/// <summary>
	/// The candidates of the client and the current one.
	/// </summary>
	public class CandidateDataSource : ISupportSession, IBindingProxyArtProvider
	{
		/// <summary>
		/// Where the candidates were read from.
		/// </summary>
		public enum Sources
		{
			None,
			SinglePagesFromRepository,
			SinglePagesFromTrainingFolder
		}

		private CandidateBindingViewProxyList candidates;
		private BindingSource candidateBindingSource = new BindingSource();
		private ISession session;
		private IArtProvider artProvider;
		private Sources source = Sources.None;

		public CandidateDataSource()
		{
			candidates = new CandidateBindingViewProxyList(this);
			candidateBindingSource.DataSource = candidates;
		}

		public CandidateBindingViewProxyList Candidates
		{
			get { return candidates; }
		}

		public BindingSource CandidateBindingSource
		{
			get { return candidateBindingSource; }
		}

		public CandidateBindingViewProxy CurrentCandidate
		{
			get { return candidateBindingSource.Current as CandidateBindingViewProxy; }
		}

		public Sources Source
		{
			get { return source; }
			set { source = value; }
		}

		/// <summary>
		/// The confidence a candidate's ART result needs to count as trained: the ART module's
		/// threshold of the session.
		/// </summary>
		public long ConfidenceThreshold
		{
			get { return session == null || session.ArtTransformerSettings == null ? 0 : session.ArtTransformerSettings.ConfidenceThreshold; }
		}

		public ISession Session
		{
			get { return session; }
			set { session = value; }
		}

		/// <summary>
		/// The provider set, else the repository of the session; setting null goes back to the
		/// repository.
		/// </summary>
		public IArtProvider ArtProvider
		{
			get
			{
				if (artProvider == null && session != null)
					return session.Repository;
				return artProvider;
			}
			set { artProvider = value; }
		}
	}
}
