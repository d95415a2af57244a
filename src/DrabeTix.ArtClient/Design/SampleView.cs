using System;
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.ArtClient.Adapters.InfoLineAdapter;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Runtime;

using BELRAVEL.Data.Xml.Document;

namespace DrabeTix.ArtClient.Design {

    /// <summary>
    /// Image view for a sample document.
    /// </summary>
    public class SampleView : ImageView {

        private InfoAdapter infoAdapter;
        /// <summary>
        /// the doc representation of the .info file
        /// </summary>
        private ArtDocument artDocument;
        private IContainer components;


        /// <summary>
        /// Initializes a new instance of the <see cref="SampleView"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="info">The info.</param>
        public SampleView(ISession session, IDocumentInfo info)
            : this(session, info, ContextMenuEntries.None) {
        }

        /// <summary>
        /// Stays -1 until the constructor copies it from info.
        /// </summary>
        private int documentId = -1;
        /// <summary>
        /// Order matters: the art document must exist before its ImageCount and DataPool are read,
        /// and DocumentDataSource must be set before infoAdapter.SetData reads it back.
        /// </summary>
        public SampleView(ISession session, IDocumentInfo info, ContextMenuEntries contextMenuEntries) {
            this.InitializeComponent();

            this.artDocument = new ArtDocument(session, info);

            // Stub with one empty page per image, so the browser's page structure matches the
            // images; 3 images give 3 pages.
            IDocument document = CreateEmptyBELRAVELDocument(this.artDocument.ImageCount);
            var dataSource = new DocumentBindingViewProxy(session.Schema, DataPoolUtil.GetFirstDocument(this.artDocument.DataPool));

            // The schema is passed only when the session has one.
            DocumentDataSource documentDataSource = session.Schema != null
                ? new DocumentDataSource(dataSource, document, session.Schema)
                : new DocumentDataSource(dataSource, document);
            // Set before the source is assigned to the view, so the image control receives it
            // already configured.
            documentDataSource.BELRAVELExpander = new BELRAVELDocumentExpander(this.artDocument);
            DocumentDataSource = documentDataSource;

            this.documentId = info.DocumentId;

            this.infoAdapter = new Sample(this.ImageInfoControl.InfoControl.Browser, contextMenuEntries, this.artDocument, this.artDocument.GetDocumentInfo());
            this.infoAdapter.SetData(null, DocumentDataSource);

            this.Disposed += new EventHandler(SampleControl_Disposed);
        }

        /// <summary>
        /// Event handler, when the Control is disposed and needs to be cleaned up.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void SampleControl_Disposed(object sender, EventArgs e) {
            // Guards against clearing twice; the field is nulled right after.
            if (this.infoAdapter!=null) {
                this.infoAdapter.Clear();
            }
            this.infoAdapter = null;
        }

        public int DocumentId {
            get { return this.documentId; }
        }

        /// <summary>
        /// this routine creates an empty document with the correct page structure
        /// this is for setting the datasource for the browser during expand operation
        /// by pge.
        /// <remarks>
        /// IMPORTANT! Do no remove this method or else the image browser will not work! 
        /// Even though it may not seem to be used, it does indeed create a very important page structure and document stub needed
        /// by the ImageBrowser.
        /// </remarks>
        /// </summary>
        /// <param name="pageCount">Number of pages the document shall hold.</param>
        /// <returns></returns>
        private static IDocument CreateEmptyBELRAVELDocument(int pageCount) {
            BELRAVEL.Data.Xml.Document.Document document = new BELRAVEL.Data.Xml.Document.Document();
            // A count of zero or less yields a document with no pages.
            for (int i = 0; i<pageCount; i++) {
                Pages pages = (Pages)(object)document.Pages;
                Page page = pages.Create();
                pages.Append(page);
            }
            return document;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

    }
}
