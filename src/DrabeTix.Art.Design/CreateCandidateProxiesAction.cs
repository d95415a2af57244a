/*
 * Runs a CandidatesProvider over a list of candidates as a progress-dialog action and collects one
 * proxy per candidate. Start gives the provider the candidate list and this object as its
 * callback. PreWorkCandidate shows the candidate's image path, its position in the list and a
 * preview image. PostWorkCandidate raises CandidateReady and appends the proxy. The constructor
 * picks a singular or plural caption from the list size and enables the image and Cancel button.
 */
using DrabeTix.ArtClient;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Design;
using System;
using System.Collections.Generic;
namespace DrabeTix.Art.Design;
internal class CreateCandidateProxiesAction : ProgressAction, ICandidatesProviderCallback
{
	public event EventHandler<CandidateReadyEventArgs> CandidateReady;
	public CreateCandidateProxiesAction(CandidatesProvider candidatesProvider, List<Candidate> candidates, IProgressDialog progressDialog) : base(progressDialog)
	{
		this.candidatesProvider= candidatesProvider;
		this.candidates = candidates;
		candidateProxies = new List<ICandidateProxy>();
		if (ProgressDialog != null)
		{
			if (this.candidates.Count > 1)
				ProgressDialog.Caption = Properties.Resources.ReadingCandidates;
			else
				ProgressDialog.Caption = Properties.Resources.ReadingCandidate;
			ProgressDialog.ShowImage = true;
			ProgressDialog.CanCancel = true;
		}
	}

	public List<ICandidateProxy> CandidateProxies
	{
		get { return candidateProxies; }
	}

	#region Worker thread
	public override void Start()
	{
		// The provider's return value replaces the list built up by PostWorkCandidate, so
		// afterwards CandidateProxies holds exactly what the provider returned.
		candidateProxies = candidatesProvider.CreateCandidateProxies(candidates, this);
	}
	#endregion

	#region ICandidatesProviderCallback Members
	public void PreWorkCandidate(Candidate candidate)
	{
		// IndexOf is zero-based, hence the +1 below: the third of five candidates gives index 2
		// and passes 3 and 5 to the CandidateXOfY format.
		int candidateIndex = candidates.IndexOf(candidate);
		string imageFile = GetImageFile(candidate);
		ProgressDialog.Line1 = imageFile;
		ProgressDialog.Line2 = string.Format(Properties.Resources.CandidateXOfY, candidateIndex+1, candidates.Count);
		ProgressDialog.Line3 = Properties.Resources.Reading;

		BELRAVEL.Imaging.Image image = null;
		// Any exception while loading the preview is swallowed and the dialog receives null, so an
		// unreadable image does not stop the work.
		try
		{
			image = new BELRAVEL.Imaging.Image(imageFile);
		}
		catch {}
		ProgressDialog.Image = image;
	}
	public void PostWorkCandidate(Candidate candidate, ICandidateProxy candidateProxy, out bool stopped)
	{
		// The cancel state goes back to the provider through stopped, but the event is still
		// raised and the proxy still added for this candidate.
		stopped = Stopped;
		if (CandidateReady != null)
			CandidateReady(this, new CandidateReadyEventArgs(candidate, candidateProxy));
		candidateProxies.Add(candidateProxy);
	}

	/// <summary>
	/// Looks for an ImageSource first in the root node's first source, then in the first source of
	/// the root node's first document, and returns its Url; returns an empty string when there is
	/// no data pool, no root node or no such source.
	/// </summary>
	string GetImageFile(Candidate candidate)
	{
		DataPool dataPool = candidate.Data;
		string imageFile = string.Empty;
		if (dataPool != null && dataPool.RootNode != null)
		{
			ImageSource imageSource = null;
			if (dataPool.RootNode.Sources.Count > 0)
				imageSource = dataPool.RootNode.Sources[0] as ImageSource;
			if (imageSource == null)
			{
				if (dataPool.RootNode.Documents.Count > 0 && dataPool.RootNode.Documents[0].Sources.Count > 0)
					imageSource = dataPool.RootNode.Documents[0].Sources[0] as ImageSource;
			}
			if (imageSource != null)
				imageFile = imageSource.Url;
		}
		return imageFile;
	}
	#endregion

	private List<Candidate> candidates;
	private CandidatesProvider candidatesProvider;
	private List<ICandidateProxy> candidateProxies;
}
