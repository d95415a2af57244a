/*
 * Fills the shared info-line template with the selected candidate's training state: an icon and
 * message chosen from its sample id, confidence and validity, a band in its state color, and
 * candidate and page counters. Each generated page carries a fresh GUID in an HTML comment;
 * OnDocumentCompleted compares the loaded text with the latest GUID, redraws when an older load
 * finishes, and wires showsample only on the current page.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DrabeTix.ArtClient.Events;
using DrabeTix.ArtClient.Properties;

namespace DrabeTix.ArtClient.Adapters.InfoLineAdapter
{
    public class Training : InfoAdapter
    {
        /// <summary>
        /// GUID of the most recently generated page; every read of DocumentText replaces it, so any
        /// read, not only Refresh, makes earlier pages count as outdated.
        /// </summary>
        private Guid nextGuid;

        public Training(WebBrowser browser, ContextMenuEntries menuEntries)
            : base(browser, menuEntries)
        {
        }

        protected override string DocumentText
        {
            get
            {
                // load document 
                string document = TemplateDocument;

                // add a guid to the document for a save detection of finished update operations
                nextGuid = Guid.NewGuid();

                // replace markers
                document = document.Replace(ImageMarker, Image);
                // The GUID sits inside an HTML comment, so it is invisible on the page yet present
                // in WebBrowser.DocumentText when the load completes.
                document = document.Replace(TextMarker, string.Format("<!-- {0} -->{1}", nextGuid.ToString(), Text));
                document = document.Replace(BandColorMarker, BandColor);
                document = document.Replace(InfoMarker, Info);
                return document;
            }
        }

        protected override void OnDocumentCompleted()
        {
            base.OnDocumentCompleted();
            // A completed load without the latest GUID is treated as outdated: Refresh assigns yet
            // another page, and the handler waits for the load that carries the newest GUID. The
            // base handler has already run, so showdetails is wired even on such a load.
            if (!WebBrowser.DocumentText.Contains(nextGuid.ToString()))
            {
                Refresh();
                return;
            }

            // add delegates to webbrowser elements
            HtmlElement showSample = WebBrowser.Document.GetElementById("showsample");
            if (showSample != null)
                showSample.AttachEventHandler("onclick", new EventHandler(OnShowSample));
        } 

        #region event handlers
        private void OnShowSample(object sender, EventArgs args)
        {
            if (CurrentCandidate != null)
            {
                Events.Sample.Open.Fire(new SampleDataEventArgs(CandidateDataSource.Session, CurrentCandidate.SampleDocumentId));
            }
        }
        #endregion

        #region text and image helpers
        private string BandColor
        {
            get
            {
                // White when no candidate is selected; Color.Name gives a known color's name such
                // as White, or an eight-digit ARGB hex string for other colors, and that text
                // replaces {BandColor}.
                Color color = Color.White;
                if (CurrentCandidate != null)
                    color = CurrentCandidate.StateColor;

                return color.Name;
            }
        }

        private string Image
        {
            get
            {
                CandidateBindingViewProxy candidate = CurrentCandidate;
                if (candidate == null) return "<span width='100%'>&nbsp;</span>";
                StringBuilder builder = new StringBuilder();
                string template = "<img src='{0}'>";
                string result = string.Empty;

                if (DocumentDataSource != null)
                {
                    // Decision order, shared with Text: a sample with acceptable confidence gets
                    // checked.png, a sample with low confidence gets warning.png, no sample but a
                    // valid proxy and valid ArtResult also gets warning.png, and anything else, or
                    // no document source, gets error_infoline.png.
                    if (CurrentCandidate.SampleDocumentId > 0 && CurrentCandidate.ConfidenceOk)
                        result = "checked.png";
                    else
                        if (CurrentCandidate.SampleDocumentId > 0 && !CurrentCandidate.ConfidenceOk)
                            result = "warning.png"; 
                        else
                            if (CurrentCandidate.Proxy.IsValid &&
                                CurrentCandidate.SampleDocumentId <= 0 &&
                                CurrentCandidate.ArtResult != null &&
                                CurrentCandidate.ArtResult.IsValid)
                                result = "warning.png";
                            else
                                result = "error_infoline.png";
                }
                else
                    result = "error_infoline.png";

                if (!string.IsNullOrEmpty(result))
                    builder.AppendFormat(template, GetImagePath(result));

                return builder.ToString();
            }
        }

        private string Info
        {
            get
            {
                // Both counters must be available, else a non-breaking space keeps the cell
                // filled; candidate Position 1 of Count 4 with page Position 0 of Count 2 shows
                // 2/4 and 1/2 next to their icons.
                string candidatepos = CandidatePosInfo;
                if (string.IsNullOrEmpty(candidatepos)) return "&nbsp;";

                string documentpos = GetPageInfo();
                if (string.IsNullOrEmpty(documentpos)) return "&nbsp;";

                return string.Format("<img src='{0}' title='{1}' style='vertical-align:middle;'>&nbsp;{2} | <img src='{3}' title='{4}' style='vertical-align:middle;'>&nbsp;{5}",
                    GetImagePath("candidate.png"),
                    string.Format("{0} {1}", Properties.Resources.Candidate, candidatepos),
                    candidatepos, 
                    GetImagePath("page.png"),
                    string.Format("{0} {1}", Properties.Resources.Page, documentpos),
                    documentpos);
            }
        }

        private string Text
        {
            get
            {
               CandidateBindingViewProxy candidate = CurrentCandidate;
               if (candidate == null) return "<span width='100%'>&nbsp;</span>";

                StringBuilder builder = new StringBuilder();

                if (DocumentDataSource != null)
                {
                    // Same branch order as Image, so icon and message agree; every branch appends
                    // text, after which the ShowDetails resource follows whenever the builder is
                    // not empty.
                    if (CurrentCandidate.SampleDocumentId > 0 && CurrentCandidate.ConfidenceOk)
                        builder.Append(Resources.TextTrainingSampleOK);
                    else 
                        if (CurrentCandidate.SampleDocumentId > 0 && !CurrentCandidate.ConfidenceOk)
                            builder.Append(Resources.TextTrainingSampleNotOK);
                        else
                            if (CurrentCandidate.Proxy.IsValid && 
                                CurrentCandidate.SampleDocumentId <= 0 && 
                                CurrentCandidate.ArtResult != null && 
                                CurrentCandidate.ArtResult.IsValid)
                                builder.Append(Resources.TextTrainingNoSample);
                            else
                                builder.Append(Error);
                }
                else
                    builder.Append(Error);

                if (builder.Length > 0)
                    builder.AppendFormat("&nbsp;&nbsp;{0}", Resources.ShowDetails);

                return builder.ToString();
            }
        }

        private string CandidatePosInfo
        {
            get
            {
                // Empty when nothing is selected, which makes Info show a blank cell; otherwise
                // the 1-based position over the count.
                if (CurrentCandidate == null) return string.Empty;
                return string.Format("{0}/{1}",
                    CandidateDataSource.CandidateBindingSource.Position + 1,
                    CandidateDataSource.CandidateBindingSource.Count);
            }
        }

        string Error
        {
            get
            {
                return Resources.TextTrainingError;
            }
        }
        #endregion
    }
}
