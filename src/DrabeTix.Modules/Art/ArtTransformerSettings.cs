namespace DrabeTix.Modules.Art
{
    using DrabeTix.Art.Engine;
    using DrabeTix.Data.Xml.Norm;

    /// <summary>
    /// The settings of the ART module as the sitemap stores them: the engine's settings (repository,
    /// thresholds, field settings) and what the module itself adds: whether the training client may
    /// train it, whether the self-learner trains it, and the normalization run on its results.
    /// </summary>
    public class ArtTransformerSettings : ArtEngineSettings
    {
        private bool isTrainable = true;
        private bool trainWithSelfLearner;
        private NormModule normModule;

        /// <summary>The training client lists this module (046's SitemapHandling).</summary>
        public bool IsTrainable
        {
            get { return isTrainable; }
            set { if (value != isTrainable) { isTrainable = value; NotifyPropertyChanged("IsTrainable"); } }
        }

        /// <summary>Documents saved in the training client are learnt by the self-learner.</summary>
        public bool TrainWithSelfLearner
        {
            get { return trainWithSelfLearner; }
            set { if (value != trainWithSelfLearner) { trainWithSelfLearner = value; NotifyPropertyChanged("TrainWithSelfLearner"); } }
        }

        /// <summary>The normalization run on the ART documents; none for no normalization.</summary>
        public NormModule NormModule
        {
            get { return normModule; }
            set { if (value != normModule) { normModule = value; NotifyPropertyChanged("NormModule"); } }
        }
    }
}
