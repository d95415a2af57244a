// Written from its callers (the self-learner Learner and its SampleOptimizer): what the self-learner
// is told besides the engine's settings. The self-learner module's settings (DrabeTix.Modules) derive
// from it.
namespace DrabeTix.Art.Engine
{
    public class LearnerParameters
    {
        /// <summary>The ART module whose repository is learned; learn-result annotations name it.</summary>
        public string ArtModuleName { get; set; }

        /// <summary>Repository size at which unused samples are cleaned up; 0 for no limit.</summary>
        public int MaxSampleCount { get; set; }

        /// <summary>Days since its last usage (or creation) before an unconfirmed sample may be cleaned up.</summary>
        public int MinimumSampleAge { get; set; }

        /// <summary>Learned documents are checked against the trial extraction and may replace worse samples.</summary>
        public bool UsesFullDynamics { get; set; }
    }
}
