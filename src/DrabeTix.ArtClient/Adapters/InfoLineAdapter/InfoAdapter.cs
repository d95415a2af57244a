/*
 * Base for panels that render a candidate and document summary into a WebBrowser from one shared
 * HTML template, loaded once from an embedded resource, whose {Text}, {Image}, {Info} and
 * {BandColor} markers subclasses replace in DocumentText. SetData or the source properties first
 * call Term to unhook handlers from the old sources, then Init hooks the browser and the new
 * sources, and Refresh assigns freshly generated DocumentText. Position, list and image-activation
 * changes call Refresh again. Each completed load lets OnDocumentCompleted wire click handlers on
 * page elements, which Navigating detaches before the next page replaces it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using DrabeTix.ArtClient.Events;
using static DrabeTix.ArtClient.Events.Candidate;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.ArtClient.Adapters.InfoLineAdapter
{
    public abstract class InfoAdapter : ISupportCandidateDataSource, ISupportDocumentDataSource
    {
        /// <summary>
        /// Placeholders searched in TemplateDocument; subclasses replace each with generated HTML,
        /// and a marker missing from the template leaves the document unchanged because
        /// string.Replace finds nothing.
        /// </summary>
        protected const string TextMarker = "{Text}";
        protected const string ImageMarker = "{Image}";
        protected const string InfoMarker = "{Info}";
        protected const string BandColorMarker = "{BandColor}";

        private WebBrowser webBrowser;
        private bool browserInitialised = false;
        private CandidateDataSource candidateDataSource = null;
        private IDocumentDataSource documentDataSource = null;

        private ContextMenuEntries menuEntries;
        private static string templateDocument;

        /// <summary>
        /// Runs once before the type is first used; a missing resource makes its exception surface
        /// as a TypeInitializationException, after which the type cannot be used in that
        /// application domain.
        /// </summary>
        static InfoAdapter()
        {
            templateDocument = string.Empty;

            // The resource is looked up in the assembly that declares this type.
            Stream stream = typeof(InfoAdapter).Assembly.GetManifestResourceStream("DrabeTix.ArtClient.Adapters.InfoLineAdapter.InfoAdapter.html");
            if (stream == null)
                throw new System.Resources.MissingManifestResourceException();

            // Disposing the reader also closes the resource stream.
            using (StreamReader reader = new StreamReader(stream))
            {
                templateDocument = reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Either argument may be null; with no browser, Init and Refresh return early, so SetData
        /// and the CandidateDataSource setter hook no handlers at all.
        /// </summary>
        public InfoAdapter(WebBrowser webBrowser, ContextMenuEntries menuEntries)
        {
            this.webBrowser = webBrowser;
            this.menuEntries = menuEntries;
        }
 
        /// <summary>
        /// sets the DataSource for this adapter. Previous assigned data source will deactivated first, e.g. the
        /// event handlers will be removed.
        /// </summary>
        /// <param name="candidateDataSource">the new datasource for this adapter</param>
        public void SetData(CandidateDataSource candidateDataSource, IDocumentDataSource documentDataSource)
        {
            // Term runs while the old sources are still stored, so it unhooks from them rather
            // than from the new ones; reversing these lines would leave the old sources calling
            // Refresh.
            Term();
            this.candidateDataSource = candidateDataSource;
            this.documentDataSource = documentDataSource;
            // Init must follow both assignments so it hooks the new sources, and Refresh then
            // draws them at once instead of waiting for the first change event.
            Init();
            Refresh();
        }

        /// <summary>
        /// removed event handlers from current data source.
        /// </summary>
        public void Clear()
        {
            // Nothing is redrawn here, so the browser keeps showing the last generated page until
            // a source is set again.
            Term();
            candidateDataSource = null;
            documentDataSource = null;
        }

        #region properties
        protected static string TemplateDocument
        {
            [DebuggerStepThrough]
            get { return templateDocument; }
        }

        protected WebBrowser WebBrowser
        {
            [DebuggerStepThrough]
            get { return webBrowser; }
        }

        protected ContextMenuEntries MenuEntries
        {
            [DebuggerStepThrough]
            get { return menuEntries; }
        }

        /// <summary>
        /// gets the currently selected candidate
        /// </summary>
        protected CandidateBindingViewProxy CurrentCandidate
        {
            get
            {
                // Null when there is no candidate source, and also when the current item is not a
                // CandidateBindingViewProxy, because of the as-cast.
                if (CandidateDataSource == null) return null;
                object current = CandidateDataSource.CandidateBindingSource.Current;
                return current as CandidateBindingViewProxy;
            }
        }
        #endregion

        protected void Refresh()
        {
            // Without a browser there is nothing to draw; otherwise assigning DocumentText starts
            // a navigation that raises Navigating, which detaches the old page's click handler,
            // and later DocumentCompleted.
            if (WebBrowser == null) return;
            // generate the content
            WebBrowser.DocumentText = DocumentText;            
        }

        protected string GetPageInfo()
        {
            // Position is zero-based and shown plus one: Position 0 of Count 3 gives "1/3", and an
            // empty image list, where BindingSource reports Position -1, gives "0/0". With no
            // document source the result is empty, which Training.Info treats as nothing to show.
            if (DocumentDataSource == null) return string.Empty;
            return string.Format("{0}/{1}", DocumentDataSource.ImageBindingSource.Position + 1, DocumentDataSource.ImageBindingSource.Count);
        }

        protected string GetImagePath(string name)
        {
            string result = null;
            string assemblyLocation = typeof(InfoAdapter).Assembly.Location;
            result = string.Format("res://{0}/images/{1}", assemblyLocation, name);
            return result;
        }

        #region virtual methods
        /// <summary>
        /// override the OnInit method to handle additional initialisation
        /// </summary>
        protected virtual void OnInit()
        {
            // Runs at the end of each Init that finds a browser, so each SetData or
            // CandidateDataSource assignment installs a new CandidateMenu in place of the
            // browser's own context menu.
            if (WebBrowser != null)
            {
                WebBrowser.IsWebBrowserContextMenuEnabled = false;
                WebBrowser.ContextMenuStrip = new Design.CandidateMenu(true, this.MenuEntries);
            }
        }

        /// <summary>
        /// override the OnTerm method to handle additional termination
        /// </summary>
        protected virtual void OnTerm()
        {
        }

        protected abstract string DocumentText { get; }

        /// <summary>
        /// Only reached from webBrowser_DocumentCompleted, which is hooked only while WebBrowser is
        /// set, so WebBrowser.Document is used without a null check; Training calls this base first
        /// so the showdetails link is wired as well as its own.
        /// </summary>
        protected virtual void OnDocumentCompleted()
        {
            // add delegates to webbrowser elements
            HtmlElement showDetails = WebBrowser.Document.GetElementById("showdetails");
            if (showDetails != null)
                showDetails.AttachEventHandler("onclick", new EventHandler(OnShowDetails));
        }
        #endregion

        #region initialisation
        private void Init()
        {
            // Without a browser nothing is hooked, not even the data sources, and OnInit is
            // skipped.
            if (WebBrowser == null) return;

            // add delegate to document image changes
            if (DocumentDataSource != null)
                DocumentDataSource.ImageActivated += documentDataSource_ImageActivated;

            if (WebBrowser != null)
            {
                WebBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
                webBrowser.Navigating += webBrowser_Navigating;
            }

            // add delegates for source changes
            if (CandidateDataSource != null)
            {
                CandidateDataSource.CandidateBindingSource.PositionChanged += CandidateBindingSource_PositionChanged;
                CandidateDataSource.CandidateBindingSource.ListChanged += CandidateBindingSource_ListChanged;
            }
            // call initialisation delegate
            OnInit();
        }

        /// <summary>
        /// Mirror of Init, but it checks each member separately instead of returning early, so
        /// OnTerm also runs when there is no browser.
        /// </summary>
        private void Term()
        {
            // remove delegate to document image changes
            if (DocumentDataSource != null)
                DocumentDataSource.ImageActivated -= documentDataSource_ImageActivated;

            // remove delegates from webbrowser element
            if (WebBrowser != null)
            {
                WebBrowser.DocumentCompleted -= webBrowser_DocumentCompleted;
                webBrowser.Navigating -= webBrowser_Navigating;
            }

            // remove delegates for source changes
            if (CandidateDataSource != null)
            {
                CandidateDataSource.CandidateBindingSource.PositionChanged -= CandidateBindingSource_PositionChanged;
                CandidateDataSource.CandidateBindingSource.ListChanged -= CandidateBindingSource_ListChanged;
            }
            // call term delegate
            OnTerm();
        }
        #endregion

        #region webbrowser eventhandlers
        /// <summary>
        /// Detaches the showdetails click handler from the page about to be replaced, before the
        /// browser discards its document.
        /// </summary>
        void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (WebBrowser != null && WebBrowser.Document != null)
            {
                // remove delegates from webbrowser elements
                HtmlElement showDetails = WebBrowser.Document.GetElementById("showdetails");
                if (showDetails != null)
                    showDetails.DetachEventHandler("onclick", new EventHandler(OnShowDetails));
            }
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The first completed load this adapter sees only sets the flag and regenerates the
            // content; later loads go to OnDocumentCompleted. The flag is never reset, so this
            // happens once per adapter.
            if (!browserInitialised)
            {
                browserInitialised = true;
                Refresh();
                return;
            }
            OnDocumentCompleted();
        }
        #endregion

        #region data source event handlers
        private void CandidateBindingSource_PositionChanged(object sender, EventArgs e)
        {
            // there exists a new candidate to show
            Refresh();
        }

        /// <summary>
        /// Only changes that alter position or count, the whole item, or the result and trained-id
        /// fields shown in the panel, cause a redraw. Edits to other properties do not repaint.
        /// </summary>
        private void CandidateBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Reset and the PropertyDescriptor change types are not listed, so they cause no
            // redraw.
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemDeleted ||
                e.ListChangedType == ListChangedType.ItemMoved ||
                (e.ListChangedType == ListChangedType.ItemChanged &&
                 (e.PropertyDescriptor == null ||
                  e.PropertyDescriptor.Name == CandidateBindingViewProxy.ArtResultPropertyName ||
                  e.PropertyDescriptor.Name == CandidateBindingViewProxy.TrainedArtDocumentIdPropertyName)))
                Refresh();
        }

        void documentDataSource_ImageActivated(object sender, EventArgs e)
        {
            // the page info has changed -> refresh
            Refresh();
        }
        #endregion

        #region event handlers
        private void OnShowDetails(object sender, EventArgs args)
        {
            // Raises the ShowDetails event imported from Candidate only while a candidate is
            // selected; clicks with no candidate are ignored.
            if (CurrentCandidate != null)
            {
                ShowDetails.Fire(new CandidateDataEventArgs(CandidateDataSource, CandidateDataSource.CurrentCandidate));
            }
        }
        #endregion

        #region public interface
        /// <summary>
        /// gets sets the current data source
        /// </summary>
        public CandidateDataSource CandidateDataSource
        {
            get { return candidateDataSource; }
            // Same sequence as SetData for the candidate source alone; when a browser is set, Term
            // and Init also unhook and rehook the current document source, so its ImageActivated
            // handler stays attached once.
            set 
            {
                // first remove source 
                Term();

                candidateDataSource = value;
                
                // add new source
                Init();

                // refresh the content
                Refresh();
            }
        }

        public IDocumentDataSource DocumentDataSource
        {
            get { return documentDataSource; }
            // Unlike the candidate setter, this swaps only the ImageActivated handler and
            // subscribes even without a browser; Refresh then redraws, when a browser exists, so
            // the page counter reflects the new source.
            set 
            {
                // first remove source 
                if (documentDataSource != null)
                    documentDataSource.ImageActivated -= documentDataSource_ImageActivated;

                documentDataSource = value;

                // add new source 
                if (documentDataSource != null)
                    documentDataSource.ImageActivated += documentDataSource_ImageActivated;

                Refresh();
            }
        }
        #endregion
    }
}
