/*
 * Gives the image-control editor a candidate data source by passing the CandidateDataSource
 * property through to the inner control, cast to CandidateView. It keeps no state of its own;
 * subclasses choose the concrete view in CreateInnerControl.
 */
using DrabeTix.ArtClient;
using DrabeTix.Ide.Plugins.Workbench;

namespace DrabeTix.Art.Design
{
    internal abstract class CandidateImageEditor : ImageControlEditor, ISupportCandidateDataSource
    {
        public CandidateImageEditor(ArtPlugin plugin, IWorkbench workbench, string title, bool autoCreateEditor)
            : base(plugin, workbench, title, autoCreateEditor)
        {
        }

        public CandidateDataSource CandidateDataSource
        {
            get
            {
                // Before Create builds the inner control, CandidateControl is null and both
                // accessors dereference it.
                return CandidateControl.CandidateDataSource;
            }
            set
            {
                CandidateControl.CandidateDataSource = value;
            }
        }

        protected DrabeTix.ArtClient.Design.CandidateView CandidateControl
        {
            get
            {
                return (DrabeTix.ArtClient.Design.CandidateView)InnerControl;
            }
        }
    }
}
