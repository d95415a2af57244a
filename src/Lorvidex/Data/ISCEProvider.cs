// ISCEProvider stands in no folder; written from its caller, the business image: the container's
// maker of a page's BELRAVEL document from the extraction result and the page image.
namespace Lorvidex.Data
{
    using System.Xml;
    using BELRAVEL.Data.Xml.Document;

    public interface ISCEProvider
    {
        IDocument CreateDocument(XmlDocument extractionResult, byte[] image);
    }
}
