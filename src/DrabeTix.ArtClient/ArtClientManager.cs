/*
 * Creates one document dispatcher, one candidate data source and one candidate dispatcher, and
 * wires the dispatcher to that data source in the constructor. It exposes them for binding, and
 * passes the session straight through to the candidate data source.
 */
using System.Windows.Forms;

namespace DrabeTix.ArtClient
{
	public class ArtClientManager : ISupportSession
	{
		private DrabeTix.Data.Xml.Design.DocumentDataSourceDispatcher activeDocumentConsumer = new DrabeTix.Data.Xml.Design.DocumentDataSourceDispatcher();
		private CandidateDataSource candidates = new CandidateDataSource();
		private CandidateDataSourceDispatcher candidatesDispatcher = new CandidateDataSourceDispatcher();

		public ArtClientManager()
		{
			// The dispatcher and the CandidateDataSource property therefore always refer to the
			// same instance.
			candidatesDispatcher.CandidateDataSource = candidates;
		}

		public DrabeTix.Data.Xml.Design.DocumentDataSourceDispatcher ActiveDocumentConsumer
		{
			get
			{
				return this.activeDocumentConsumer;
			}
		}

		public CandidateDataSource CandidateDataSource
		{
			get
			{
				return candidates;
			}
		}

		public CandidateBindingViewProxyList Candidates
		{
			get
			{
				return candidates.Candidates;
			}
		}

		public BindingSource CandidatesBinding
		{
			get
			{
				return candidates.CandidateBindingSource;
			}
		}

		public CandidateDataSourceDispatcher CandidatesDispatcher
		{
			get
			{
				return candidatesDispatcher;
			}
		}

		#region ISupportSession Members

		/// <summary>
		/// Has no storage of its own: reads and writes go to the candidate data source's Session.
		/// </summary>
		public ISession Session
		{
			get
			{
				return candidates.Session;
			}
			set
			{
				candidates.Session = value;
			}
		}

		#endregion
	}
}
