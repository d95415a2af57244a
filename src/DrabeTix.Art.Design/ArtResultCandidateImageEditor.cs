/*
 * Shows art-result candidates in a workbench editor that cannot be closed. It builds an
 * ArtResultCandidateView as its inner control and uses its own icon and context menu entries. On
 * activation it passes the data source's current candidate to that view. Once the inner control
 * exists, it gives an ArtResultColorSchema to the image control's first document data source that
 * supports color schemas.
 */
using System.Drawing;

using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Utility;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Art.Design.Properties;

namespace DrabeTix.Art.Design
{
    internal class ArtResultCandidateImageEditor : CandidateImageEditor
    {
        public ArtResultCandidateImageEditor(ArtPlugin plugin, IWorkbench workbench, string title, bool autoCreateEditor)
            : base(plugin, workbench, title, autoCreateEditor)
        {
            // With canClose false, the base workbench_EditorClosing handler cancels every close
            // request aimed at this editor.
            canClose = false;
        }

        protected override Icon EditorIcon
        {
            get
            {
                return Resources.document_artresult;
            }
        }

        protected override DrabeTix.ArtClient.Design.IImageView CreateInnerControl()
        {
            return new DrabeTix.ArtClient.Design.ArtResultCandidateView(ContextMenuEntries);
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Both checks are needed because the data source may be unassigned or may have no
            // current candidate yet.
            if ((CandidateDataSource != null) && (CandidateDataSource.CurrentCandidate != null))
            {
                ArtResultCandidateControl.SetCurrentCandidate(CandidateDataSource.CurrentCandidate);
            }
        }

        protected override void OnDeactivated()
        {
        }

        protected override void OnInnerControlCreated()
        {
            base.OnInnerControlCreated();

            if (ImageControl == null)
            {
                return;
            }
            // Only the first data source that supports a color schema gets one; the break stops
            // the search there.
            foreach (DrabeTix.Data.Xml.Design.ISupportDocumentDataSource documentDataSource in ImageControl.DocumentDataSources)
            {
                if (documentDataSource is DrabeTix.Data.Xml.Design.ISupportColorSchema)
                {
                    DrabeTix.Data.Xml.Design.ISupportColorSchema supportColorSchema = (DrabeTix.Data.Xml.Design.ISupportColorSchema)documentDataSource;
                    supportColorSchema.ColorSchema = new ArtResultColorSchema();
                    break;
                }
            }
        }

        protected override ContextMenuEntries ContextMenuEntries
        {
            get
            {
                // Adds the art-result entries to the common image editor entries as combined
                // flags.
                return ContextMenuEntries.CommonImageEditorEntries |
                    ContextMenuEntries.ArtResultExtensions;
            }
        }

        private DrabeTix.ArtClient.Design.ArtResultCandidateView ArtResultCandidateControl
        {
            get
            {
                // The cast depends on CreateInnerControl above creating an ArtResultCandidateView;
                // before Create it yields null.
                return (DrabeTix.ArtClient.Design.ArtResultCandidateView)InnerControl;
            }
        }
    }
}
