/*
 * Renders the selected candidate of a candidate data source into a WebBrowser from an embedded
 * HTML template, replacing {Head}, {Detail} and {HeadBackgroundColor} with a status header, a
 * detail table and the candidate's state color. Once both a browser and a source are set, Init
 * hooks the browser's load completion and the binding source's position and list changes, which
 * all call Refresh. Each page carries a fresh GUID, and only the load holding the latest one wires
 * the showsample, editcandidate and showtrainedsample links, whose clicks open a sample or run the
 * train command, then raise CommandProcessed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Events;
using DrabeTix.ArtClient.Properties;
using DrabeTix.Ide;
using DrabeTix.Data.Xml;
using DrabeTix.Modules.Art;

namespace DrabeTix.ArtClient.Design
{
    /// <summary>
    /// Adapter for a candidate infolist
    /// Usage:
    /// Set browser and setup the CandidateDataSource-Property with a valid DataSource
    /// </summary>
    public class CandidateInfoAdapter : ISupportCandidateDataSource
    {
        #region events
        /// <summary>
        /// Raised after any of the three link handlers finishes, whether or not a candidate was
        /// selected.
        /// </summary>
        public event EventHandler CommandProcessed;
        #endregion

        CandidateDataSource dataSource;
        /// <summary>
        /// GUID embedded in the latest generated page; webBrowser_DocumentCompleted redraws on
        /// loads that do not contain it.
        /// </summary>
        private Guid nextGuid;
        private WebBrowser webBrowser;
        private static string templateDocument;
        /// <summary>
        /// Passed into SampleDataEventArgs when a sample is opened; null until assigned.
        /// </summary>
        private ISession session;

        /// <summary>
        /// loads the template document
        /// </summary>
        static CandidateInfoAdapter()
        {
            templateDocument = string.Empty;
            // The resource name must match the embedded file exactly, or the type initialiser
            // throws. It is looked up in the assembly that declares this type.
            Stream stream = typeof(CandidateInfoAdapter).Assembly.GetManifestResourceStream("DrabeTix.ArtClient.Adapters.CandidateInfoAdapter.CandidateInfoAdapter.html");
            if (stream == null)
                throw new System.Resources.MissingManifestResourceException();

            using (StreamReader reader = new StreamReader(stream))
            {
                templateDocument = reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Creates an adapter with no browser; nothing is drawn until Browser and
        /// CandidateDataSource are both set, in either order.
        /// </summary>
        public CandidateInfoAdapter()
        {
        }

        #region public properties

        public ISession Session
        {
            get { return session; }
            set { session = value; }
        }
        
        public CandidateInfoAdapter(WebBrowser browser)
        {
            webBrowser = browser;
        }
        #endregion

        #region public interface
        /// <summary>
        /// gets sets the associated WebBrowser control 
        /// </summary>
        public WebBrowser Browser
        {
            get { return webBrowser; }
            // Term then Init rebinds the binding-source handlers without hooking them twice, and
            // Init redraws into the assigned browser. When the source was set before any browser,
            // this is where handlers are first hooked and the first page is drawn.
            set
            {
                webBrowser = value;
                if (webBrowser != null && dataSource != null)
                {
                    // deattach and reattach from datasource after web browser changes
                    Term();
                    Init();
                }
            }
        }

        /// <summary>
        /// Header HTML used when no candidate is selected.
        /// </summary>
        string emptyHead = "&nbsp;";
        /// <summary>
        /// gets sets the empty head text (no candidate)
        /// </summary>
        public string EmptyHead
        {
            get { return emptyHead; }
            set { emptyHead = value; }
        }

        /// <summary>
        /// Detail HTML used when no candidate is selected; empty by default.
        /// </summary>
        string emptyDetail = string.Empty;
        /// <summary>
        /// gets sets the empty detail text (no candidate)
        /// </summary>
        public string EmptyDetail
        {
            get { return emptyDetail; }
            set { emptyDetail = value; }
        }
        #endregion

        #region initialisation
        /// <summary>
        /// initialisation of webbrowser control and delegates
        /// </summary>
        private void Init()
        {
            // Both callers assign dataSource before calling Init, so it is used without a check;
            // with no browser nothing is hooked, matching Term's early return.
            if (webBrowser == null) return;
            // add delegates 
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
            dataSource.CandidateBindingSource.PositionChanged += CandidateBindingSource_PositionChanged;
            dataSource.CandidateBindingSource.ListChanged += CandidateBindingSource_ListChanged;
            // generate the content
            Refresh();
            webBrowser.IsWebBrowserContextMenuEnabled = false;
        }

        /// <summary>
        /// removing all delegates from webbrowser control and source
        /// </summary>
        private void Term()
        {
            if (webBrowser == null) return;
            // removing delegates
            webBrowser.DocumentCompleted -= webBrowser_DocumentCompleted;
            dataSource.CandidateBindingSource.PositionChanged -= CandidateBindingSource_PositionChanged;
            dataSource.CandidateBindingSource.ListChanged -= CandidateBindingSource_ListChanged;
        }
        #endregion

        #region webbrowser eventhandlers
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Any completed load without the latest GUID counts as outdated and triggers Refresh,
            // which assigns a new page with a new GUID; links are wired only on the load that
            // carries it.
            if (!webBrowser.DocumentText.Contains(nextGuid.ToString()))
            {
                Refresh();
                return;
            }
            // add delegates to webbrowser elements
            HtmlElement showSample = webBrowser.Document.GetElementById("showsample");
            if (showSample != null)
                showSample.AttachEventHandler("onclick", new EventHandler(OnShowSample));

            // add delegates to webbrowser elements
            HtmlElement editcandidate = webBrowser.Document.GetElementById("editcandidate");
            if (editcandidate != null)
                editcandidate.AttachEventHandler("onclick", new EventHandler(OnEditCandidate));

            // add delegates to webbrowser elements
            HtmlElement showTrainedSample = webBrowser.Document.GetElementById("showtrainedsample");
            if (showTrainedSample != null)
                showTrainedSample.AttachEventHandler("onclick", new EventHandler(OnShowTrainedSample));
        }
        #endregion

        #region event handlers
        private void OnShowSample(object sender, EventArgs args)
        {
            if (CurrentCandidate != null)
            {
                Events.Sample.Open.Fire(new SampleDataEventArgs(session, CurrentCandidate.SampleDocumentId));
            }
            if (CommandProcessed != null) CommandProcessed.Invoke(this, EventArgs.Empty);
        }

        private void OnEditCandidate(object sender, EventArgs args)
        {
            // Nothing about the candidate is passed; only the command URI is handed to the shared
            // CommandBroker.
            if (CurrentCandidate != null)
            {
                // Obtain the Candidate.Editor to do all this work
                CommandBroker.Instance.RunCommand("command://Plugin/Art/Client/Candidate/Train");
            }
            if (CommandProcessed != null) CommandProcessed.Invoke(this, EventArgs.Empty);
        }

        private void OnShowTrainedSample(object sender, EventArgs args)
        {
            if (CurrentCandidate != null)
            {
                // Opens the trained document's id, where OnShowSample opens SampleDocumentId.
                Events.Sample.Open.Fire(new SampleDataEventArgs(session, CurrentCandidate.TrainedArtDocumentId));
            }
            if (CommandProcessed != null) CommandProcessed.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region candidate update section
        /// <summary>
        /// updating webbrowser content
        /// </summary>
        private void Refresh()
        {
            if (webBrowser == null) return;

            // Fallback values kept when CurrentCandidate is null, either with no source or with a
            // current item that is not a CandidateBindingViewProxy.
            string infoHead = EmptyHead;
            string infoDetail = EmptyDetail;
            Color stateColor = Colors.StateBackColor;
            CandidateBindingViewProxy candidateProxy = CurrentCandidate;

            if (candidateProxy != null)
            {
                stateColor = candidateProxy.StateColor;
                infoHead = GetInfoHeadText(candidateProxy);
                infoDetail = GetInfoDetailText(candidateProxy);
            }
            string document = templateDocument;

            // generate a guid for a save webbrowser finish handling
            nextGuid = Guid.NewGuid();

            // The GUID sits in an HTML comment before the header, invisible on the page but
            // present in WebBrowser.DocumentText after loading.
            document = document.Replace("{Head}", string.Format("<!-- {0} -->{1}", nextGuid.ToString(), infoHead));
            document = document.Replace("{Detail}", infoDetail);
            // Color.Name yields a known color's name or an eight-digit ARGB hex string, used as
            // the header background.
            document = document.Replace("{HeadBackgroundColor}", stateColor.Name);
            webBrowser.DocumentText = document;
        }

        #region webbrowser generat info stuff
        // Create a StateMessage from CandidateBindingViewProxy, if no one is 
        // available, take the CandidateBindingViewProxy.ArtResult().StateMessage 
        private string GetStateMessage(CandidateBindingViewProxy proxy)
        {
            if (!string.IsNullOrEmpty(proxy.Proxy.StateMessage))
                return proxy.Proxy.StateMessage;
            // Only reached when the proxy's own message is null or empty; with no ArtResult
            // either, the result is an empty string.
            if (proxy.ArtResult != null)
                return proxy.ArtResult.StateMessage;
            return string.Empty;
        }

        private bool HasError(CandidateBindingViewProxy proxy)
        {
            // A candidate counts as an error when any state message exists or no ArtResult is
            // attached; an ArtResult with both messages empty gives false.
            return (!string.IsNullOrEmpty(GetStateMessage(proxy)) || proxy.ArtResult == null);
        }

        private string GetInfoHeadText(CandidateBindingViewProxy proxy)
        {
            // The shown number is 1-based and stays 0 for an empty list: Position 2 of Count 5
            // passes 3 and 5 to Resources.CandidateXOfY.
            int selectedCandidate = 0;
            if (dataSource.CandidateBindingSource.Count > 0)
                selectedCandidate = dataSource.CandidateBindingSource.Position + 1;

            string imagename = null;
            // Icon precedence: error first, then warning for insufficient confidence, else
            // checked.
            if (HasError(proxy))
                imagename = "error_big.png";
            else
            {
                if (!CurrentCandidate.ConfidenceOk)
                    imagename = "warning_big.png";
                else
                    imagename = "checked_big.png";
            }

            string candidateText = string.Format(Resources.CandidateXOfY, selectedCandidate, dataSource.CandidateBindingSource.Count);
            return string.Format("<table><tr><td><img src='{0}'></td><td style='vertical-align:middle;'><span class='title'>{1}</span></td></tr></table>",
                GetImagePath(imagename),
                candidateText);
        }

        private string GetInfoDetailText(CandidateBindingViewProxy proxy)
        {
            StringBuilder builder = new StringBuilder();

            // Counts rows so GetOddEvenClass alternates the even and odd classes, starting with
            // even.
            int evenoddcounter = 0;

            // append some hint to edit the current candidate
            builder.Append(GetEditCandidateText());

            builder.Append("<div style='width:100%;'>");
            builder.Append("<table class='details' cellpadding='5px'>");
            // Without an error, six label and value rows are written; the candidate id and state
            // message are HTML-encoded.
            if (!HasError(proxy))
            {
                builder.AppendFormat("<tr class='{2}'><td class='first'>{0}</td><td class='last'>{1}</td></tr>", Resources.Confidence, proxy.Confidence, GetOddEvenClass(ref evenoddcounter)); 
                builder.AppendFormat("<tr class='{2}'><td class='first'>{0}</td><td class='last'>{1}</td></tr>", Resources.Sample, GetSampleIdText(proxy), GetOddEvenClass(ref evenoddcounter));
                builder.AppendFormat("<tr class='{2}'><td class='first'>{0}</td><td class='last'>{1}</td></tr>", Resources.Valid, proxy.Proxy.IsValid.ToString(), GetOddEvenClass(ref evenoddcounter));
                builder.AppendFormat("<tr class='{2}'><td class='first'>{0}</td><td class='last'>{1}</td></tr>", Resources.CandidateId, System.Net.WebUtility.HtmlEncode(proxy.CandidateId), GetOddEvenClass(ref evenoddcounter));
                builder.AppendFormat("<tr class='{2}'><td>{0}</td><td>{1}</td></tr>", Resources.StateMessage, System.Net.WebUtility.HtmlEncode(GetStateMessage(proxy)), GetOddEvenClass(ref evenoddcounter));
                builder.AppendFormat("<tr class='{2}'><td>{0}</td><td>{1}</td></tr>", Resources.Trained, GetTrainedText(proxy), GetOddEvenClass(ref evenoddcounter));
            }
            else
            {
                // In the error case the table holds a single row with the encoded message, and no
                // row at all when the message is empty, which happens when the only error is a
                // missing ArtResult.
                string info = GetStateMessage(proxy);

                if (!string.IsNullOrEmpty(info))
                {
                    info = System.Net.WebUtility.HtmlEncode(info);
                    // try to get image source and append it to the info
                    if (CurrentCandidate.ArtResult != null && !string.IsNullOrEmpty(proxy.CandidateId))
                    {
                        DataPool pool = proxy.OriginalDataPool;
                        if (pool != null)
                        {
                            DocumentCollection documents = pool.RootNode.Documents;
                            if (documents.Count > 0)
                            {
                                Document document = documents[0];
                                SourceCollection sources = document.Sources;
                                if (sources.Count > 0)
                                {
                                    ImageSource source = (ImageSource)sources[0];
                                    string ext = Path.GetExtension(source.Url);
                                    string name = source.Id;
                                    string imagename = name + ext;
                                    info = System.Net.WebUtility.HtmlEncode(imagename) + ":<br>" + info;
                                }
                            }
                        }
                    }
                    
                    builder.AppendFormat("<tr class='{1}'><td class='last'>{0}</td></tr>", info, GetOddEvenClass(ref evenoddcounter));
                }
            }
            builder.Append("</table>");
            builder.Append("</div>");

            return builder.ToString();
        }

        private string GetTrainedText(CandidateBindingViewProxy proxy)
        {
            // A trained id of zero or less means not trained; otherwise the id and a
            // showtrainedsample link are written, whose onclick returns false so the browser does
            // not navigate, and OnShowTrainedSample handles the click once
            // webBrowser_DocumentCompleted attaches it.
            if (proxy.TrainedArtDocumentId <= 0)
                return Resources.no;
            return string.Format("{0}: {1}<div style='margin:0;padding:0;'/>(<a href='' onclick='return false;' id='showtrainedsample'>{2}</a>)", 
                Resources.yes, 
                proxy.TrainedArtDocumentId, 
                Resources.ShowSample);
        }

        private string GetOddEvenClass(ref int counter)
        {
            // Post-increment reads the old value: counter 0 gives even, 1 odd, 2 even, and each
            // call advances the caller's counter.
            return ((counter++ % 2) != 0) ? "odd" : "even";
        }

        private string GetEditCandidateText()
        {
            // Three hint variants: sufficient confidence with a result offers the train link;
            // otherwise a candidate without error, so with a result and low confidence, gets the
            // low-confidence notice with an edit link; every other case gets the error notice
            // without a link.
            if (CurrentCandidate.ConfidenceOk && CurrentCandidate.ArtResult != null)
            {
                StringBuilder hintbuilder = new StringBuilder();
                hintbuilder.Append("<div class='hint'><span style='width:100%;' class='confidenceedithint'>");
                hintbuilder.AppendFormat("<table><tr><td><img src='{0}'></td>", GetImagePath("information.png"));
                hintbuilder.Append("<td style='vertical-align:middle;'>");
                hintbuilder.AppendFormat("<span class='confidenceedithint'><a href='' onclick='return false;' id='editcandidate'>{0}</a>",
                    Resources.ForTrainCandidateClickHere);
                hintbuilder.Append("</span></td></tr></table></span></div>");
                return hintbuilder.ToString();
            }
            if (!HasError(CurrentCandidate) && CurrentCandidate.ArtResult != null)
            {
                StringBuilder hintbuilder = new StringBuilder();
                hintbuilder.Append("<div class='hint'><span style='width:100%;' class='confidenceedithint'>");
                hintbuilder.AppendFormat("<table><tr><td><img src='{0}'></td>", GetImagePath("information.png"));
                hintbuilder.Append("<td style='vertical-align:middle;'>");
                hintbuilder.AppendFormat("<span class='confidenceedithint'>{0} (<a href='' onclick='return false;' id='editcandidate'>{1})</a>.",
                    Resources.CandidateHasLowConfidence,
                    Resources.ClickHereToEdit);
                hintbuilder.Append("</span></td></tr></table></span></div>");
                return hintbuilder.ToString();
            }
            else
            {
                StringBuilder hintbuilder = new StringBuilder();
                hintbuilder.Append("<div class='hint'><span style='width:100%;' class='confidenceedithint'>");
                hintbuilder.AppendFormat("<table><tr><td><img src='{0}'></td>", GetImagePath("error.png"));
                hintbuilder.Append("<td style='vertical-align:middle;'>");
                // Original file name, HTML-encoded, in parentheses with a trailing space, or
                // empty; it fills {0} of whichever error resource is chosen next, depending on
                // whether a state message exists.
                string orgfileinfo = CurrentCandidate.ArtResult != null && !string.IsNullOrEmpty(CurrentCandidate.ArtResult.OriginalFile) ? string.Format("({0}) ",System.Net.WebUtility.HtmlEncode(CurrentCandidate.ArtResult.OriginalFile)) : string.Empty;
                if (!string.IsNullOrEmpty(GetStateMessage(CurrentCandidate)))
                    hintbuilder.AppendFormat("<span class='confidenceedithint'>{0}", 
                        string.Format(Resources.CandidateHasError, orgfileinfo));
                else
                    hintbuilder.AppendFormat("<span class='confidenceedithint'>{0}", 
                        string.Format(Resources.CandidateHasNoSpecifiedError, orgfileinfo));
                hintbuilder.Append("</span></td></tr></table></span></div>");
                return hintbuilder.ToString();
            }
        }

        /// <summary>
        /// returns the filename of the resource as absolute path
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetImagePath(string name)
        {
            string result = null;
            string assemblyLocation = typeof(CandidateInfoAdapter).Assembly.Location;
            result = string.Format("res://{0}/images/{1}", assemblyLocation, name);
            return result;
        }

        private string GetSampleIdText(CandidateBindingViewProxy proxy)
        {
            // Ids of zero or less show (None); otherwise the id with a showsample link whose
            // onclick returns false, leaving the click to OnShowSample.
            if (proxy.SampleDocumentId <= 0)
                return "(None)";
            return string.Format("{0} (<a href='' onclick='return false;' id='showsample'>{1}</a>)", proxy.SampleDocumentId, Resources.ShowSample);
        }
        #endregion
        private CandidateBindingViewProxy CurrentCandidate
        {
            get
            {
                // Null with no source, or when the current item is not a CandidateBindingViewProxy
                // because of the as-cast; Refresh then shows the empty texts.
                if (dataSource == null) return null;
                object current = dataSource.CandidateBindingSource.Current;
                return current as CandidateBindingViewProxy;
            }
        }
        #endregion

        #region candidate BindingSource event handlers
        private void CandidateBindingSource_PositionChanged(object sender, EventArgs e)
        {
            // there exists a new candidate to show
            Refresh();
        }
 
        private void CandidateBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions, deletions, moves, whole-item changes and changes to the result or
            // trained-id properties redraw; Reset and other property edits do not.
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemDeleted ||
                e.ListChangedType == ListChangedType.ItemMoved ||
                (e.ListChangedType == ListChangedType.ItemChanged &&
                 (e.PropertyDescriptor == null ||
                  e.PropertyDescriptor.Name == CandidateBindingViewProxy.ArtResultPropertyName ||
                  e.PropertyDescriptor.Name == CandidateBindingViewProxy.TrainedArtDocumentIdPropertyName)))
                Refresh();
        }
        #endregion

        /// <summary>
        /// gets sets the current data source
        /// </summary>
        public CandidateDataSource CandidateDataSource
        {
            get { return dataSource; }
            // Term and Init are skipped for null sources; assigning null unhooks without
            // redrawing, so the last page stays visible, and a source set before any browser is
            // hooked later through Browser.
            set
            {
                // first remove source 
                if (dataSource != null) Term();

                dataSource = value;

                // add new source
                if (dataSource != null) Init();
            }
        }
    }
}
