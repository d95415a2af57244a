/*
 * Hooks run before and after work on each candidate; the post hook reports stopping through its
 * out flag.
 */
using DrabeTix.ArtClient;

namespace DrabeTix.Art.Design
{
    internal interface ICandidatesProviderCallback
    {
        void PreWorkCandidate(DrabeTix.ArtClient.Candidate candidate);
        void PostWorkCandidate(DrabeTix.ArtClient.Candidate candidate, ICandidateProxy candidateProxy, out bool stopped);
    }
}
