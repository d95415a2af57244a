using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.ArtClient;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Art.Design
{
	/// <summary>
	/// Turns candidates into proxies through a SitemapProvider, letting a callback observe each one
	/// and stop the run early.
	/// </summary>
	internal class CandidatesProvider
	{
		private SitemapProvider provider;

		/// <summary>
		/// Konstruktor der CandidatesProvider-Klasse des Trainings Client Design
		/// </summary>
		/// <param name="provider">Der SitemapProvider</param>
		public CandidatesProvider(SitemapProvider provider)
		{
			if(provider==null)
			{
				throw new ArgumentNullException("provider");
			}

			this.provider = provider;
		}

		/// <summary>
		/// Erzeugt CandidateProxy's
		/// </summary>
		public List<ICandidateProxy> CreateCandidateProxies(List<Candidate> candidates, ICandidatesProviderCallback providerCallback)
		{
			if(this.provider==null)
			{
				throw new ArgumentNullException("provider");
			}

			if(candidates==null)
			{
				throw new ArgumentNullException("candidates");
			}

			List<ICandidateProxy> result = new List<ICandidateProxy>();
			// Each proxy is added to the result before PostWorkCandidate runs, so a proxy whose
			// callback requests a stop is still returned.
			foreach(Candidate candidate in candidates)
			{
				if (providerCallback != null)
				{
					providerCallback.PreWorkCandidate(candidate);
				}

				CandidateProxy proxy = CreateCandidateProxy(candidate);
				result.Add(proxy);

				// With no callback, breakup stays false and every candidate is processed.
				bool breakup= false;
				if (providerCallback != null)
				{
					providerCallback.PostWorkCandidate(candidate, proxy, out breakup);
				}

				if (breakup)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Erzeugt ein CandidateProxy-Object
		/// </summary>
		public CandidateProxy CreateCandidateProxy(Candidate candidate)
		{			
			// The proxy owns a temporary folder, so the caller must dispose it. The candidate runs
			// through the sitemap's processor; a failing run gives an invalid proxy on its own data.
			try
			{
				return new CandidateProxy(candidate, new DataPool(this.provider.Processor.run(candidate.Data.XmlDocument)), true, string.Empty);
			}
			catch (Exception ex)
			{
				return new CandidateProxy(candidate, candidate.Data, false, ex.Message);
			}
		}
	}
}
