/*
 * Fills the shared info-line template for a sample document with a fixed sample icon, a fixed band
 * color, the page counter from the document source, and a line of text formatted from the document
 * info, which stays empty until a document source and an ArtDocument are both present.
 */
using System.Text;
using System.Windows.Forms;

using DrabeTix.ArtClient.Properties;
using DrabeTix.Modules.Art;

namespace DrabeTix.ArtClient.Adapters.InfoLineAdapter
{
    public class Sample : InfoAdapter
    {
        private ArtDocument artDocument;
        private IDocumentInfo documentInfo;

        public Sample(WebBrowser browser, ContextMenuEntries menuEntries, ArtDocument artDocument, IDocumentInfo documentInfo)
            : base(browser, menuEntries)
        {
            this.artDocument = artDocument;
            this.documentInfo = documentInfo;
        }

        protected override string DocumentText
        {
            get
            {
                // Replace returns new strings, so each read starts from the unfilled markers and
                // the shared template itself is never altered.
                string document = TemplateDocument;
                document = document.Replace(ImageMarker, Image);
                document = document.Replace(TextMarker, Text);
                document = document.Replace(BandColorMarker, "rgb(240,240,255)");
                document = document.Replace(InfoMarker, Info);

                return document;
            }
        }

        #region text and image helpers
        string Image
        {
            get
            {
                return string.Format("<img src='{0}'>", GetImagePath("sample.png"));
            }
        }

        string Info
        {
            get
            {
                return GetPageInfo();
            }
        }

        string Text
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Resources.TextSample receives the document name as {0}, its id as {1} and the
                // document source's type as {2}.
                if (DocumentDataSource != null && artDocument != null)
                {
                    builder.AppendFormat(Resources.TextSample,
                        documentInfo.Name,
                        documentInfo.DocumentId,
                        DocumentDataSource.DocumentType);
                }
                return builder.ToString();
            }
        }
        #endregion
    }
}
