/*
 * Lists three analysis modes: samples, candidates, or samples and candidates together.
 */
namespace DrabeTix.Act.Engine
{
    public enum AnalyzeMode
    {
        Samples,
        Candidates,
        SamplesAndCandidates
    }
}
