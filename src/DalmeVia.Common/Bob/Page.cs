/*
 * Represents one page whose extraction result XML is loaded lazily from the file path set by
 * SetDseFulltext. DseFulltext and USEPage return null while no path is set. Otherwise they build
 * their object on first access and keep it only when the page number is below MaxPages, so pages
 * from 100 upwards are loaded from disk again on every access. USEPage builds its OCR page from
 * DseFulltext, so that load happens first.
 */
using System.Drawing;
using System.Xml;
using FENVABEX;
using DrabeTix.Act.Core;

namespace Bob
{
    public class Page
    {
        private XmlDocument storedDseFullText;
        private DrabeTixOcrPage storedUsePage;

        private const int MaxPages = 100;

        public Page(int pageNumber)
        {
            this.PageNumber = pageNumber;
        }

        public XmlDocument DseFulltext
        {
            get
            {
                if (string.IsNullOrEmpty(this.FileName))
                {
                    return null;
                }

                if (this.storedDseFullText == null)
                {
                    var dseFullText = new XmlDocument();
                    dseFullText.Load(this.FileName);

                    // Caching stops at MaxPages, so higher page numbers are reloaded each time
                    // they are read.
                    if (PageNumber < MaxPages)
                    {
                        this.storedDseFullText = dseFullText;
                    }

                    return dseFullText;
                }

                return this.storedDseFullText;
            }
        }

        public string FileName { get; private set; }

        public DrabeTixOcrPage USEPage
        {
            get
            {
                if (this.storedUsePage == null)
                {
                    if (string.IsNullOrEmpty(this.FileName))
                    {
                        return null;
                    }

                    // Built from DseFulltext, which itself loads or reuses the page XML.
                    var usePage = new DrabeTixOcrPage(this.DseFulltext, this.FileName, Rectangle.Empty, true);

                    if (PageNumber < MaxPages)
                    {
                        this.storedUsePage = usePage;
                    }

                    return usePage;
                }

                return this.storedUsePage;
            }
        }

        public int PageNumber { get; private set; }

        public string PlainText { get; private set; }

        public void SetDseFulltext(string dseResultPath)
        {
            // Setting a new path does not clear objects already cached, so a page that was read
            // before keeps returning the earlier document.
            this.FileName = dseResultPath;
        }

        public void SetPlainText(string text)
        {
            this.PlainText = text;
        }
    }
}
