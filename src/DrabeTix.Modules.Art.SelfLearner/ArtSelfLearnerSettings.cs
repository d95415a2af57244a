using DrabeTix.Art.Engine;

// Written from its callers (046's TrainSaveHandler, the self-learner module): the settings of the
// self-learner module as the sitemap stores them: the learner's parameters, among them the ART module
// (by its name in the sitemap) whose repository the documents are learned into.
namespace DrabeTix.Modules.Art.SelfLearner
{
    public class ArtSelfLearnerSettings : LearnerParameters
    {
    }
}
