/*
 * Carries a candidate together with the proxy built for it to handlers of CandidateReady; both
 * values are set once at construction and exposed read-only.
 */
using DrabeTix.ArtClient;
using System;
namespace DrabeTix.Art.Design;
/// <summary>
/// Summary description for CandidateReadyEventArgs.
/// </summary>
internal class CandidateReadyEventArgs : EventArgs
{
	private Candidate candidate;
	private ICandidateProxy candidateProxy;
	
	public CandidateReadyEventArgs(Candidate candidate, ICandidateProxy candidateProxy)
	{
		this.candidate = candidate;
		this.candidateProxy = candidateProxy;
	}

		public Candidate Candidate
	{
		get { return candidate; }
	}

	public ICandidateProxy CandidateProxy
	{
		get { return candidateProxy; }
	}
}
