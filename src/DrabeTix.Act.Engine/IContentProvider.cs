/*
 * Contract for getting classification input from documents, from page XML with zone rectangles, or
 * from a single image source, with a page limit on the multi-page overloads. It also covers
 * reading raw fulltext bytes and streams and an image source's orientation.
 */
using System.Drawing;
using DrabeTix.Act.Core;
using DrabeTix.Data.Xml;
using System.IO;
using System.Xml;

namespace DrabeTix.Act.Engine
{
    public interface IContentProvider
    {
        ClassificationInput ContentFromFulltext(Document doc, int stopReadingAfterPage);
        ClassificationInput ContentFromFulltext(XmlDocument[] pages, System.Drawing.Rectangle[] zones, int stopReadingAfterPage);
        string ContentFromFulltext(ImageSource imageSource);

        byte[] GetFulltextData(Stream fulltext, int fulltextType);
        int GetImageSourceOrientation(ImageSource source);

        Stream GetFulltextStream(ImageSource imageSource);
    }
}
