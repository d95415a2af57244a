/*
 * Edits a sample document and always auto-creates, because it passes true to the base. It builds a
 * SampleView from the stored session and document info, and gives a SampleColorSchema to the first
 * data source that supports one. It offers the pixel area, line, delete and save-as context menu
 * entries. Registration with the EventBroker lets its subscribed handler close the editor when a
 * deleted-samples event lists its document id. It reports the data source's modified state through
 * ISupportModified and raises ModifiedChanged after each document modification.
 */
using System;

using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Events;
using DrabeTix.ArtClient.Utility;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;

namespace DrabeTix.Art.Design
{
    internal class SampleImageEditor : ImageControlEditor, ISupportModified
    {
        private ISession session;
        private IDocumentInfo documentInfo;

        public SampleImageEditor(ArtPlugin plugin, IWorkbench workbench, string title, ISession session, IDocumentInfo documentInfo)
            : base(plugin, workbench, title, true)
        {
            this.session = session;
            this.documentInfo = documentInfo;
            // Registers the instance so that OnSampleDeleted is called for its subscribed topic.
            EventBroker.Instance.Register(this);
        }

        public Int32 DocumentId
        {
            get
            {
                // Before Create, the cast yields null and -1 is returned instead of a document id.
                if (SampleControl == null)
                {
                    return -1;
                }
                return SampleControl.DocumentId;
            }
        }

        private DrabeTix.ArtClient.Design.SampleView SampleControl
        {
            get
            {
                return (DrabeTix.ArtClient.Design.SampleView)InnerControl;
            }
        }

        protected override DrabeTix.ArtClient.Design.IImageView CreateInnerControl()
        {
            return new DrabeTix.ArtClient.Design.SampleView(session, documentInfo, ContextMenuEntries);
        }


        [EventSubscription("topic://Module/Art/Client/Sample/Deleted")]
        protected void OnSampleDeleted(object sender, SamplesDataEventArgs args)
        {
            foreach (var doc in args.Documents)
            {
                // The first matching document closes the editor and ends the loop; Close does
                // nothing if the editor was never created.
                if (doc.DocumentId == DocumentId)
                {
                    Close();
                    return;
                }
            }
        }

        protected override void OnInnerControlCreated()
        {
            base.OnInnerControlCreated();

            if (ImageControl == null)
            {
                return;
            }
            // As in the art-result editor, only the first data source that supports a color schema
            // gets one.
            foreach (DrabeTix.Data.Xml.Design.ISupportDocumentDataSource documentDataSource in ImageControl.DocumentDataSources)
            {
                if (documentDataSource is DrabeTix.Data.Xml.Design.ISupportColorSchema)
                {
                    DrabeTix.Data.Xml.Design.ISupportColorSchema supportColorSchema = (DrabeTix.Data.Xml.Design.ISupportColorSchema)documentDataSource;
                    supportColorSchema.ColorSchema = new SampleColorSchema();
                    break;
                }
            }
        }

        protected override ContextMenuEntries ContextMenuEntries
        {
            get
            {
                return ContextMenuEntries.CommonImageEditorEntries |
                    ContextMenuEntries.PixelAreaEntries |
                    ContextMenuEntries.PixelDrawLineEntries |
                    ContextMenuEntries.PixelDeleteEntries |
                    ContextMenuEntries.PixelSaveAsTraining |
                    ContextMenuEntries.PixelSaveAsValidation |
                    ContextMenuEntries.PixelSaveAsModifiedRes;
            }
        }

        #region ISupportModified Members

        public bool Modified
        {
            get
            {
                // Unlike the base Title, which treats a data source without ISupportModified as
                // modified, this reports false in that case.
                if (DocumentDataSource is ISupportModified)
                {
                    ISupportModified supportModified = (ISupportModified)DocumentDataSource;
                    return supportModified.Modified;
                }
                return false;
            }
            // Ignores the value, because the modified state belongs to the data source.
            set
            {
            }
        }

        public event EventHandler<EventArgs> ModifiedChanged;

        #endregion

        protected override void OnDocumentModified()
        {
            // The base renames the tab first, so subscribers see the updated title.
            base.OnDocumentModified();
            // The null check skips raising the event when there are no subscribers.
            if (ModifiedChanged != null)
                ModifiedChanged(this, EventArgs.Empty);
        }
    }
}
