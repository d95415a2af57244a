using System.Collections.Generic;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// A sample candidate of the inverted index: the kernel's document id and index confidence,
	/// and the confidence that the extraction votes for it.
	/// </summary>
	internal class SampleCandidate : Interface.ISampleCandidate
	{
		private int docId;
		private double invIndexConfidence;
		private double votedConfidence;

		internal SampleCandidate(Kernel.SampleCandidate kernelSampleCandidate)
		{
			this.docId = kernelSampleCandidate.DocId;
			this.invIndexConfidence = kernelSampleCandidate.Confidence;
		}

		public int DocId { get { return docId; } }
		public double InvIndexConfidence { get { return invIndexConfidence; } }
		public double VotedConfidence
		{
			get { return votedConfidence; }
			set { votedConfidence = value; }
		}

		/// <summary>
		/// One candidate per kernel candidate, in the kernel's order (best first).
		/// </summary>
		internal static List<Interface.ISampleCandidate> Convert(Kernel.SampleCandidate[] kernelSampleCandidates)
		{
			List<Interface.ISampleCandidate> candidates = new List<Interface.ISampleCandidate>(kernelSampleCandidates.Length);
			foreach (Kernel.SampleCandidate kernelSampleCandidate in kernelSampleCandidates)
				candidates.Add(new SampleCandidate(kernelSampleCandidate));
			return candidates;
		}
	}

	/// <summary>
	/// Orders sample candidates by descending voted confidence.
	/// </summary>
	internal class SampleCandidateComparerByVotedConf : IComparer<Interface.ISampleCandidate>
	{
		public int Compare(Interface.ISampleCandidate x, Interface.ISampleCandidate y)
		{
			return y.VotedConfidence.CompareTo(x.VotedConfidence);
		}
	}
}
